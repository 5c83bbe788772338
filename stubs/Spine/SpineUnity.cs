// Stand-in for spine-unity: the skeleton components (global namespace, as the game uses them without
// a using) and their data assets. SkeletonAnimation advances its AnimationState each frame; nothing
// is drawn. A skeleton without data answers every animation name with a blank animation (1 s, no
// events); a host gives bones and animations with events through SkeletonDataAsset.GetSkeletonData.
using UnityEngine;

namespace Spine.Unity {
	/// <summary>A component that plays its skeleton through an AnimationState.</summary>
	public interface IAnimationStateComponent {
	}
}

/// <summary>An atlas: its materials (one blank material unless given).</summary>
public class AtlasAsset : ScriptableObject {
	public Material[] materials;
}

/// <summary>The skeleton data of a skeleton component, with its atlases.</summary>
public class SkeletonDataAsset : ScriptableObject {
	public AtlasAsset[] atlasAssets;
	private Spine.SkeletonData skeletonData;

	/// <summary>A data asset with no bones and no animations, and one atlas with one blank material.</summary>
	public static SkeletonDataAsset CreateBlank (string name) {
		var atlas = ScriptableObject.CreateInstance<AtlasAsset>();
		atlas.materials = new Material[] { new Material(Shader.Find("Spine/Skeleton")) };
		var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		asset.atlasAssets = new AtlasAsset[] { atlas };
		asset.skeletonData = new Spine.SkeletonData();
		asset.name = name;
		return asset;
	}

	/// <summary>The data (made empty on first use). A host adds bones and animations to it.</summary>
	public Spine.SkeletonData GetSkeletonData (bool quiet) {
		if (skeletonData == null) skeletonData = new Spine.SkeletonData();
		return skeletonData;
	}
}

/// <summary>Holds a skeleton built from its data asset (a blank asset until one is given).</summary>
public class SkeletonRenderer : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	[System.NonSerialized] public Spine.Skeleton skeleton;

	public SkeletonRenderer () {
		// Built at once so that the skeleton is never null, even before Awake.
		Initialize(false);
	}

	public virtual void Awake () {
		Initialize(false);
	}

	/// <summary>Builds the skeleton from the data asset when it has none yet or the asset's data
	/// changed (as after Instantiate); overwrite rebuilds in any case. A missing asset is replaced by
	/// a blank one.</summary>
	public virtual void Initialize (bool overwrite) {
		if ((object)skeletonDataAsset == null) skeletonDataAsset = SkeletonDataAsset.CreateBlank("");
		Spine.SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
		if (!overwrite && skeleton != null && skeleton.Data == data) return;
		skeleton = new Spine.Skeleton(data);
	}
}

/// <summary>A skeleton that plays animations: its state advances each frame by Time.deltaTime.</summary>
public class SkeletonAnimation : SkeletonRenderer, Spine.Unity.IAnimationStateComponent {
	[System.NonSerialized] public Spine.AnimationState state;
	[SerializeField] private string _animationName;

	/// <summary>The animation playing on track 0 (null when none). Setting it plays that animation on
	/// track 0, looping; null or empty clears the track.</summary>
	public string AnimationName {
		get {
			Spine.TrackEntry entry = state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set {
			if (value == AnimationName) return;
			_animationName = value;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, true);
		}
	}

	public override void Initialize (bool overwrite) {
		Spine.Skeleton before = skeleton;
		base.Initialize(overwrite);
		if (state != null && skeleton == before) return;
		state = new Spine.AnimationState(skeleton.Data);
		if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, true);
	}

	public virtual void Update () {
		state.Update(Time.deltaTime);
		state.Apply(skeleton);
	}
}

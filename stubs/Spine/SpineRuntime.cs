// Stand-in for the Spine runtime (spine-csharp, the pre-3.5 API): skeleton data, bones, animations
// with events and timelines, and an AnimationState that plays them on tracks. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace Spine {
	/// <summary>A growable list whose backing array is public (Items) and valid up to Count.</summary>
	public class ExposedList<T> {
		public T[] Items = new T[4];
		public int Count;

		public void Add (T item) {
			if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
			Items[Count++] = item;
		}
	}

	public interface Timeline {
		/// <summary>Sets the skeleton's values for the time; lastTime..time bounds any events fired.</summary>
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}

	/// <summary>A timeline whose segments between keyframes follow a linear, stepped or bezier curve.</summary>
	public abstract class CurveTimeline : Timeline {
		protected const int LINEAR = 0, STEPPED = 1, BEZIER = 2;

		private readonly int[] types;      // per segment (segment i runs from key i to key i + 1)
		private readonly float[] controls; // cx1, cy1, cx2, cy2 per segment

		public CurveTimeline (int frameCount) {
			if (frameCount < 1) frameCount = 1;
			types = new int[frameCount];
			controls = new float[frameCount * 4];
		}

		public abstract void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

		public void SetStepped (int frameIndex) {
			types[frameIndex] = STEPPED;
		}

		/// <summary>Bezier from (0,0) to (1,1) with control points (cx1,cy1) and (cx2,cy2); cx values in [0,1].</summary>
		public void SetCurve (int frameIndex, float cx1, float cy1, float cx2, float cy2) {
			types[frameIndex] = BEZIER;
			int i = frameIndex * 4;
			controls[i] = cx1;
			controls[i + 1] = cy1;
			controls[i + 2] = cx2;
			controls[i + 3] = cy2;
		}

		/// <summary>Maps the linear fraction of a segment (0..1) through that segment's curve.</summary>
		public float GetCurvePercent (int frameIndex, float percent) {
			if (percent < 0) percent = 0;
			if (percent > 1) percent = 1;
			switch (types[frameIndex]) {
			case LINEAR:
				return percent;
			case STEPPED:
				return percent >= 1 ? 1 : 0;
			}
			int i = frameIndex * 4;
			float cx1 = controls[i], cy1 = controls[i + 1], cx2 = controls[i + 2], cy2 = controls[i + 3];
			// x(t) rises from 0 to 1 as t does (control x in [0,1]), so bisect for x(t) = percent.
			float lo = 0, hi = 1, t = percent;
			for (int n = 0; n < 30; n++) {
				t = (lo + hi) * 0.5f;
				if (Bezier(t, cx1, cx2) < percent) lo = t; else hi = t;
			}
			return Bezier((lo + hi) * 0.5f, cy1, cy2);
		}

		// One coordinate of the cubic bezier with end points 0 and 1.
		private static float Bezier (float t, float c1, float c2) {
			float u = 1 - t;
			return 3 * u * u * t * c1 + 3 * u * t * t * c2 + t * t * t;
		}
	}

	public class EventData {
		internal string name;

		internal EventData (string name) {
			if (name == null) throw new ArgumentNullException("name");
			this.name = name;
		}

		public override string ToString () {
			return name;
		}
	}

	public class Event {
		public EventData Data { get; private set; }
		internal float Time { get; private set; }

		internal Event (float time, EventData data) {
			if (data == null) throw new ArgumentNullException("data");
			Time = time;
			Data = data;
		}

		public override string ToString () {
			return Data.name;
		}
	}

	public class Animation {
		internal string name;
		internal float duration;
		internal ExposedList<Timeline> timelines = new ExposedList<Timeline>();
		internal List<Event> events = new List<Event>(); // kept sorted by time

		internal Animation (string name, float duration) {
			if (name == null) throw new ArgumentNullException("name");
			this.name = name;
			this.duration = duration;
		}

		public string Name { get { return name; } }
		/// <summary>Applied in order by Apply (and so on each frame of a SkeletonAnimation playing this).</summary>
		public ExposedList<Timeline> Timelines { get { return timelines; } }
		public List<Event> Events { get { return events; } }

		/// <summary>Adds an event named eventName at the time (seconds); returns this animation.</summary>
		public Animation AddEvent (float time, string eventName) {
			return AddEvent(new Event(time, new EventData(eventName)));
		}

		internal Animation AddEvent (Event e) {
			int i = events.Count;
			while (i > 0 && events[i - 1].Time > e.Time) i--;
			events.Insert(i, e);
			return this;
		}

		/// <summary>Applies every timeline at the time (wrapped into the duration when looping).</summary>
		internal void Apply (Skeleton skeleton, float lastTime, float time, bool loop, ExposedList<Event> firedEvents) {
			if (skeleton == null) throw new ArgumentNullException("skeleton");
			if (loop && duration > 0) {
				time %= duration;
				if (lastTime > 0) lastTime %= duration;
			}
			for (int i = 0; i < timelines.Count; i++)
				timelines.Items[i].Apply(skeleton, lastTime, time, firedEvents, 1);
		}

		/// <summary>Index (a multiple of step) of the first frame whose time is above target; values hold
		/// frames of step floats each, the time first. Gives the last frame when none is above.</summary>
		internal static int binarySearch (float[] values, float target, int step) {
			int low = 0, high = values.Length / step - 1;
			while (low < high) {
				int mid = (low + high) >> 1;
				if (values[mid * step] > target) high = mid; else low = mid + 1;
			}
			return low * step;
		}

		public override string ToString () {
			return name;
		}
	}

	public class BoneData {
		internal string name;
		internal float x, y, rotation, scaleX = 1, scaleY = 1;

		internal BoneData (string name) {
			if (name == null) throw new ArgumentNullException("name");
			this.name = name;
		}

		public override string ToString () {
			return name;
		}
	}

	public class Bone {
		internal BoneData data;
		internal float x, y, rotation, scaleX, scaleY;

		internal Bone (BoneData data) {
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
			x = data.x;
			y = data.y;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}

		public float Rotation { get { return rotation; } set { rotation = value; } }
		public float ScaleX { get { return scaleX; } set { scaleX = value; } }

		public override string ToString () {
			return data.name;
		}
	}

	/// <summary>The setup data of a skeleton: bones and animations, found by name.</summary>
	public class SkeletonData {
		internal ExposedList<BoneData> bones = new ExposedList<BoneData>();
		internal ExposedList<Animation> animations = new ExposedList<Animation>();

		internal BoneData FindBone (string boneName) {
			for (int i = 0; i < bones.Count; i++)
				if (bones.Items[i].name == boneName) return bones.Items[i];
			return null;
		}

		public Animation FindAnimation (string animationName) {
			for (int i = 0; i < animations.Count; i++)
				if (animations.Items[i].name == animationName) return animations.Items[i];
			return null;
		}

		/// <summary>Adds (or replaces) a bone in its setup pose and returns it.</summary>
		public BoneData AddBone (string boneName, float x = 0, float y = 0, float rotation = 0, float scaleX = 1, float scaleY = 1) {
			BoneData bone = FindBone(boneName);
			if (bone == null) {
				bone = new BoneData(boneName);
				bones.Add(bone);
			}
			bone.x = x;
			bone.y = y;
			bone.rotation = rotation;
			bone.scaleX = scaleX;
			bone.scaleY = scaleY;
			return bone;
		}

		/// <summary>Adds (or replaces) an animation of the duration and returns it; add events to it.</summary>
		public Animation AddAnimation (string animationName, float duration) {
			Animation animation = new Animation(animationName, duration);
			for (int i = 0; i < animations.Count; i++) {
				if (animations.Items[i].name == animationName) {
					animations.Items[i] = animation;
					return animation;
				}
			}
			animations.Add(animation);
			return animation;
		}
	}

	/// <summary>The pose of one skeleton instance: a bone for each bone of its data.</summary>
	public class Skeleton {
		internal SkeletonData data;
		internal ExposedList<Bone> bones = new ExposedList<Bone>();
		internal bool flipX;

		internal Skeleton (SkeletonData data) {
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
			SyncBones();
		}

		internal SkeletonData Data { get { return data; } }
		public bool FlipX { get { return flipX; } set { flipX = value; } }

		// Makes a bone for each bone data not yet posed (a host may add bones to the data later).
		private void SyncBones () {
			for (int i = bones.Count; i < data.bones.Count; i++) {
				bones.Add(new Bone(data.bones.Items[i]));
			}
		}

		/// <summary>The bone of that name, or null.</summary>
		public Bone FindBone (string boneName) {
			if (boneName == null) throw new ArgumentNullException("boneName");
			SyncBones();
			for (int i = 0; i < bones.Count; i++)
				if (bones.Items[i].data.name == boneName) return bones.Items[i];
			return null;
		}
	}
}

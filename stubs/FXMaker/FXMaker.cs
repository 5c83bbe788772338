// Stand-in for FXMaker's effect base and manager: effect behaviours hear speed and activation changes
// made through NsEffectManager over an object tree.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the effect scripts; the manager calls these over an effect's object tree.</summary>
public class NcEffectBehaviour : MonoBehaviour {
	public virtual void OnUpdateEffectSpeed (float fSpeedRate, bool bRuntime) {
	}

	public virtual void OnSetActiveRecursively (bool bActive) {
	}
}

public class NsEffectManager {
	/// <summary>Tells every effect behaviour in the tree (inactive ones too) its new speed rate.</summary>
	public static void AdjustSpeedRuntime (GameObject target, float fSpeedRate) {
		if (target == null) return;
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnUpdateEffectSpeed(fSpeedRate, true);
	}

	/// <summary>Tells every effect behaviour in the tree, then sets the object and each descendant
	/// active or inactive.</summary>
	public static void SetActiveRecursively (GameObject target, bool bActive) {
		if (target == null) return;
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnSetActiveRecursively(bActive);
		var objects = new List<GameObject>();
		Collect(target.transform, objects);
		foreach (GameObject go in objects) {
			if (go != null) go.SetActive(bActive);
		}
	}

	private static void Collect (Transform t, List<GameObject> objects) {
		objects.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), objects);
	}
}

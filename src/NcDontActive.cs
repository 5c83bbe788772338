/*
 * Keeps its GameObject inactive by deactivating it on Awake and whenever it is enabled.
 */
using UnityEngine;

// Activeにしません

public class NcDontActive : NcEffectBehaviour
{
	void Awake () {
		gameObject.active = false;
	}
	
	void OnEnable () {
		gameObject.active = false;
	}
}

/*
 * Starts a Utils.DelayFunction coroutine with m_During that destroys this GameObject.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    public float m_During = 1.0f;
	// Use this for initialization
	void Start () {
        StartCoroutine(Utils.DelayFunction(m_During, delegate()
        {
            // Removes the whole GameObject, not just this component.
            Destroy(this.gameObject);
        }));
	}
	
}

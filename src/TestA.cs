/*
 * Logs fixed a1 to a3 values and then Mathf rounding results to the Unity console once, when the
 * object starts.
 */
using UnityEngine;

public class TestA : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log ("a1=" + 4);
		Debug.Log ("a2=" + 7);
		Debug.Log ("a3=" + 1);

		Debug.Log ("a1=" + 0);
		Debug.Log ("a2=" + 0);
		Debug.Log ("a3=" + 0);

		// Both ceilings log 1 and both floors log 0.
		Debug.Log ("ceiltoint 0.9=" + Mathf.CeilToInt (0.9f));
		Debug.Log ("ceiltoint 0.3=" + Mathf.CeilToInt (0.3f));
		Debug.Log ("floortoint 0.9=" + Mathf.FloorToInt (0.9f));
		Debug.Log ("floortoint 0.3=" + Mathf.FloorToInt (0.3f));

	}

}

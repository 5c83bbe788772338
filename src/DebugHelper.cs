/*
 * Attaches a MonoBehaviour component whose per-frame Update callback performs no work.
 */
using UnityEngine;

public class DebugHelper : MonoBehaviour
{
	private void Update()
	{
	}
}

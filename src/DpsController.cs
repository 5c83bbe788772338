/*
 * Holds the m_DpsNumber text reference and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class DpsController : MonoBehaviour
{
	public Text m_DpsNumber;
}

using UnityEngine;

/// <summary>
/// The notice shown on the logo screen. LogoView moves on to the loading scene only when its
/// m_Illegal points at one of these.
/// </summary>
public class IllegalTips : MonoBehaviour
{
}

using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Pulses the Image alpha toward m_Fade and back until the object is disabled.
/// </summary>
public class BlinkEffect : MonoBehaviour
{
	private Image _Image;
	private Tweener _Tween;
	
	public float m_During = 0.8f;//闪烁周期
	public float m_Fade = 0.2f;//透明度

	void Awake ()
	{
		_Image = gameObject.GetComponent<Image> ();
	}

	void OnEnable ()
	{
		_Tween = _Image.DOFade (m_Fade, m_During).SetLoops (-1, LoopType.Yoyo).SetEase(Ease.Linear);
	}
	
	void OnDisable ()
	{
		// The component removes itself on disable, so the blink runs only once per attach; its
		// endless tween is killed with it.
		_Tween.Kill ();
		Destroy (this);
	}
}

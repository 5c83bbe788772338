using UnityEngine;
using DG.Tweening;

/// <summary>
/// Bobs the object vertically until StopTweenEffect fires or it is disabled.
/// </summary>
public class PingPangEffect : MonoBehaviour
{
    private Tweener _Tween;

    public float m_During = 0.5f; //持续时间
    public float m_Height = 20; //上下高度

    void Awake()
    {
        Singleton<DelegetManager>.Instance.StopTweenEffect += StopTween;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.StopTweenEffect -= StopTween;
    }
	void OnEnable ()
    {
        // From(true) treats m_Height as an offset from the current Y, so the object swings between
        // start+m_Height and start.
        _Tween = transform.DOLocalMoveY(m_Height, m_During).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).From(true);//这里只用到Y轴偏移
	}

    private void StopTween()
    {
        if (_Tween != null)
        {
            _Tween.Kill(false);
        }
    }

    void OnDisable ()
    {
		// Removing itself on disable means re-enabling the object does not restart the bob, so
		// the endless tween is killed here.
		StopTween();
		Destroy(this);		
	}
}

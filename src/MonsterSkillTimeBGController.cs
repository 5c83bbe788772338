/*
 * Animates two border strips while a monster skill charges. Both fade out and back in forever in
 * 0.5 s legs, and each frame their texture scrolls vertically because the uvRect y offset is set
 * to the total elapsed seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MonsterSkillTimeBGController : MonoBehaviour
{
    public RawImage m_LeftBorder;
    public RawImage m_RightBorder;

    private float _TimeDelta = 0;

    void Start()
    {
        m_LeftBorder.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        m_RightBorder.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    void Update()
    {
        _TimeDelta += Time.deltaTime;
        m_LeftBorder.uvRect = new Rect(0, _TimeDelta, 1, 1);
        m_RightBorder.uvRect = new Rect(0, _TimeDelta, 1, 1);
    }
}

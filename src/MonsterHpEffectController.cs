/*
 * Shows one floating number over a monster for a hit, a heal, a buff or a crit, then destroys its
 * own GameObject. Each Set*Data call hides the images it does not use, writes the amount through
 * Utils.FormatGold into the red or green text, and builds a DOTween sequence that rises, pulses
 * and fades. The completion callback of the number's sequence destroys the whole object, so
 * callers never clean it up. The buff and crit paths first animate their badge image and build the
 * red number's sequence 0.1 seconds later in a coroutine, so the number trails the badge.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MonsterHpEffectController : MonoBehaviour
{

    /// <summary>
    /// Badge image that only SetCritData turns on.
    /// </summary>
    public Image m_CritEffect;

    /// <summary>
    /// Badge image that only SetBuffData turns on.
    /// </summary>
    public Image m_BuffEffect;

    public Text m_GreenNumber;//绿色数字特效_英雄生命回复
    public Text m_RedNumber;//红色数字特效_猴子导弹每次击中怪物掉血

    public void SetInjuredData(int number, Vector3 moveRect)
    {
       
        var offset = new Vector3(0, 80, 0);

        m_CritEffect.gameObject.SetActive(false);
        m_BuffEffect.gameObject.SetActive(false);
        m_GreenNumber.gameObject.SetActive(false);

        m_RedNumber.text = Utils.FormatGold(number.ToString());
        moveRect += offset;
        Sequence s = DOTween.Sequence();
        // With SetRelative(true) the offset is a delta from the current local position, so the
        // text rises 80 units over 0.2 s from wherever it was placed.
        s.Insert(0, m_RedNumber.transform.DOLocalMove(offset, 0.2f, false).SetEase(Ease.OutQuad).SetRelative(true));
        // Scaling to 1.2 over 0.1 s with two Yoyo loops grows and then shrinks back, so this tween
        // also ends at 0.2 s, together with the rise.
        s.Insert(0, m_RedNumber.transform.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        // Append starts the fade after the longest inserted tween ends, so the fade runs from 0.2
        // s to 0.4 s.
        s.Append(m_RedNumber.DOFade(0, 0.2f).SetEase(Ease.Linear));
        s.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void SetTreatmentData(int number, Vector3 moveRect)
    {
        var offset = new Vector3(0, 80, 0);

        m_CritEffect.gameObject.SetActive(false);
        m_BuffEffect.gameObject.SetActive(false);
        m_RedNumber.gameObject.SetActive(false);

        m_GreenNumber.text = Utils.FormatGold(number.ToString());
        moveRect += offset;
        Sequence s = DOTween.Sequence();
        // Same shape as the injury path, but each step lasts 1.5 times longer: a 0.3 s rise, a
        // 0.15 s pulse looped twice and a 0.3 s fade, 0.6 s in all.
        s.Insert(0, m_GreenNumber.transform.DOLocalMove(offset, 0.3f, false).SetEase(Ease.OutQuad).SetRelative(true));
        s.Insert(0, m_GreenNumber.transform.DOScale(Vector3.one * 1.2f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        s.Append(m_GreenNumber.DOFade(0, 0.3f).SetEase(Ease.Linear));
        s.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void SetBuffData(int number, Vector3 moveRect)
    {
        var offset = new Vector3(0, 80, 0);

        m_CritEffect.gameObject.SetActive(false);
        m_BuffEffect.gameObject.SetActive(true);
        m_GreenNumber.gameObject.SetActive(false);

        // The badge starts at zero scale so the DOScale below can grow it to full size.
        m_BuffEffect.transform.localScale = Vector3.zero;
        m_RedNumber.text = Utils.FormatGold(number.ToString());
        moveRect += offset;

        Sequence s = DOTween.Sequence();
        int roll = Random.Range(0, 100);
        int offsetX = 25;
        // The int overload of Random.Range returns 0 to 99, so rolls 51 to 99 (49 in 100) send the
        // badge 25 left, and rolls 0 to 50 (51 in 100) send it 25 right.
        if (roll > 50)
        {
            offsetX = -25;
        }
        s.Insert(0, m_BuffEffect.transform.DOLocalMove(new Vector3(offsetX, 80, 0), 0.2f, false).SetEase(Ease.OutQuad).SetRelative(true));
        s.Insert(0, m_BuffEffect.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear));
        s.Append(m_BuffEffect.DOFade(0, 0.2f).SetEase(Ease.Linear));
        // The sequence that destroys the object is the one built inside this delay, not s. The
        // badge fade ends at 0.4 s, and the number's fade ends at 0.1 + 0.4 = 0.5 s.
        StartCoroutine(Utils.DelayFunction(0.1f, () =>
        {
            Sequence s1 = DOTween.Sequence();
            s1.Insert(0, m_RedNumber.transform.DOLocalMove(offset, 0.2f, false).SetEase(Ease.OutQuad).SetRelative(true));
            s1.Insert(0, m_RedNumber.transform.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            s1.Append(m_RedNumber.DOFade(0, 0.2f).SetEase(Ease.Linear));
            s1.OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }));
    }

    public void SetCritData(int number, Vector3 moveRect)
    {
        // A crit rises 100 units instead of 80, for both the badge and the number.
        var offset = new Vector3(0, 100, 0);

        m_CritEffect.gameObject.SetActive(true);
        m_BuffEffect.gameObject.SetActive(false);
        m_GreenNumber.gameObject.SetActive(false);

        m_CritEffect.transform.localScale = Vector3.zero;
        // Unlike the buff path, the red number starts at zero scale. The DOScale below has no Yoyo
        // loop, so the number grows to 1.2 and stays that size while it fades.
        m_RedNumber.transform.localScale = Vector3.zero;
        m_RedNumber.text = Utils.FormatGold(number.ToString());
        moveRect += offset;

        Sequence s = DOTween.Sequence();
        int roll = Random.Range(0, 100);
        int offsetX = 25;
        if (roll > 50)
        {
            offsetX = -25;
        }
        s.Insert(0, m_CritEffect.transform.DOLocalMove(new Vector3(offsetX, 100, 0), 0.2f, false).SetEase(Ease.OutQuad).SetRelative(true));
        s.Insert(0, m_CritEffect.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear));
        s.Append(m_CritEffect.DOFade(0, 0.2f).SetEase(Ease.Linear));
        StartCoroutine(Utils.DelayFunction(0.1f, () =>
        {
            Sequence s1 = DOTween.Sequence();
            s1.Insert(0, m_RedNumber.transform.DOLocalMove(offset, 0.2f, false).SetEase(Ease.OutQuad).SetRelative(true));
            s1.Insert(0, m_RedNumber.transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.Linear));
            s1.Append(m_RedNumber.DOFade(0, 0.2f).SetEase(Ease.Linear));
            s1.OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }));
    }
}

/*
 * Drives an experience slider plus a second bar image whose width shows another value. SetExp and
 * SetDoubleExp set values at once, while GrowthAnimation starts a coroutine that steps the slider
 * up through num full wraps and stops at exp.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ExpBarController : MonoBehaviour
{
    public Transform m_DownImage;
    public Transform m_UpImage;
    public float m_Growth = 3;
    float m_GrowthInterval;

    Slider _Slider;
    float m_DownWidth = 400;

    void Awake()
    {
        _Slider = gameObject.GetComponent<Slider>();
        m_DownImage.gameObject.SetActive(false);
        // Seconds between growth steps; the default 3 gives 0.03 s per 0.01 step.
        m_GrowthInterval = m_Growth / 100;
    }

    public void SetExp(float exp)
    {
        _Slider.value = exp;
        m_DownImage.gameObject.SetActive(false);
    }

    public void SetDoubleExp(float upExp, float downExp)
    {
        if(downExp > 1){
            downExp = 1;
        }

        _Slider.value = upExp;

        if(!m_DownImage.gameObject.activeInHierarchy){
            m_DownImage.gameObject.SetActive(true);
        }

        RectTransform rect = m_DownImage as RectTransform;
        // Width scales from a 400 base, so downExp 0.5 gives 200; values above 1 are capped,
        // negatives are not.
        rect.sizeDelta = new Vector2(m_DownWidth * downExp, rect.sizeDelta.y);
    }

    public void ShowExp(bool flag)
    {
        gameObject.SetActive(flag);
    }

    public void GrowthAnimation(float exp, int num)
    {
        StartCoroutine(Growth(exp, num));
    }

    IEnumerator Growth(float exp, int num)
    {
        int index = 0;

        while(index <= num)
        {
            _Slider.value += 0.01f;

            if(index == 0 && _Slider.value >= exp)
            {
                m_DownImage.gameObject.SetActive(false);
            }

            if(_Slider.value >= 1)
            {
                _Slider.value = 0;
                index++;
            }

            // With exp 0.5 and num 2 the slider fills twice, resetting to 0 each time, then stops
            // at 0.5; the down image hides only if exp is reached before the first wrap.
            if(index == num && _Slider.value >= exp)
            {
                break;
            }
            yield return new WaitForSeconds(m_GrowthInterval);
        }
    }

}

/*
 * Pops a UI panel open in Awake: it scales the panel from zero to full size over 0.3 s with an
 * overshooting OutBack ease and plays the ShowUI clip loaded from Resources.
 */
using UnityEngine;
using DG.Tweening;

public class OpenPrefabController : MonoBehaviour
{
    void Awake()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        var sound = Resources.Load<AudioClip>("Music/SoundEffect/ShowUI");
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(sound);
    }
}

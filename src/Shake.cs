/*
 * DOTween helpers that shake the position or punch the scale of this transform over a given
 * duration. They remove this component when the tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class Shake : MonoBehaviour
{
    public void BeginShake(float during)
    {
        // 屏幕抖动
        var tweener = transform.DOShakePosition(during, new Vector3(10, 10, 10)).SetEase(Ease.Linear);
        tweener.OnComplete(() =>
        {
            Destroy(this);
        });
    }

    public void BeginScale(float during)
    {
        var tweener = transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1f), during, 10).SetEase(Ease.Linear);
        tweener.OnComplete(() =>
        {
            Destroy(this);
        });

    }
}

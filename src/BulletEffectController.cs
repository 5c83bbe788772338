/*
 * One-shot explosion effect: PlayEffect starts a non-looping Spine animation, and the object
 * destroys itself when any animation on it completes.
 */
using UnityEngine;

//子弹爆炸特效

//需要有爆炸特效子弹才会有爆炸动画

public class BulletEffectController : MonoBehaviour
{
    private SkeletonAnimation m_EffectAnimation;

    void Awake()
    {
        // Requires a SkeletonAnimation on the same object; the Complete handler is bound to the
        // whole state, not to one track.
        m_EffectAnimation = gameObject.GetComponent<SkeletonAnimation>();
        m_EffectAnimation.state.Complete += HandlerActionComplete;
    }

    void OnDestroy()
    {
        m_EffectAnimation.state.Complete -= HandlerActionComplete;
        m_EffectAnimation = null;
    }

    private void HandlerActionComplete(Spine.AnimationState state, int trackIndex, int loop)
    {
        Destroy(gameObject);
    }

    public void PlayEffect(string action)
    {
        m_EffectAnimation.state.SetAnimation(0, action, false);
    }
}

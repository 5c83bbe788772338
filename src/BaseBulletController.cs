/*
 * Shared base for projectile components. A subclass's setup calls SetData to place the bullet,
 * pick its sprite, start the frame animation and trail, and set _IsMoving, which each subclass's
 * Update checks before moving. Hit data is read back through the Get methods, which only forward
 * fields of the stored Bullet. Boom ends a destroyable bullet with a sound, optional sputter
 * damage and an optional explosion effect, then destroys it. CheckCrossLine lets subclasses drop
 * bullets that leave the screen area.
 */
using UnityEngine;
using UnityEngine.UI;

//基础子弹控制器

public class BaseBulletController : MonoBehaviour
{
    public AudioClip m_BoomClip;
    public Sprite[] m_Sp;
    public Image m_BulletIcon;      //子弹
    public GameObject m_EffectPrefab;   //子弹爆炸特效
    public TrailRenderer m_Trail; //子弹尾巴

    protected Bullet _Bullet;       //子弹资源
    protected FrameAnimation _FrameAnim;    //动画播放

    protected bool _IsMoving;

    public bool GetCrit()
    {
        return _Bullet.Crit;
    }

    public int GetBulletAttack()
    {
        return _Bullet.Attack;
    }

    public int GetBulletBuff()
    {
        return _Bullet.BuffID;
    }

    public string GetAttackEffect1()
    {
        return _Bullet.AttackEffect1;
    }

    public string GetAttackEffect2()
    {
        return _Bullet.AttackEffect2;
    }

    public string GetSputterEffect()
    {
        return _Bullet.SputterEffect;
    }

    //初始化子弹
    protected void SetData(Vector3 pos, Bullet bullet)
    {
        transform.localPosition = pos;
        _Bullet = bullet;
        if (m_BulletIcon != null)
        {
            _FrameAnim = m_BulletIcon.GetComponent<FrameAnimation>();
            // Swaps to the sprite whose name equals bullet.Icon, and only when the icon does not
            // already show it; with no match, the prefab's sprite stays.
            for (int i = 0; i < m_Sp.Length; i++)
            {
                Sprite sp = m_Sp[i];
                if (sp.name == bullet.Icon && m_BulletIcon.sprite.name != bullet.Icon)
                {
                    m_BulletIcon.sprite = sp;
                    m_BulletIcon.SetNativeSize();
                    break;
                }
            }
        }

        //帧动画播放
        if (bullet.FrameFPS > 0 && _FrameAnim != null)
        {
            _FrameAnim.m_FPS = bullet.FrameFPS;
            string[] names = new string[bullet.FrameNum];
            //第几帧图片名称
            string imageName = bullet.Icon.Substring(0, bullet.Icon.Length - 1);
            for (int i = 0; i < bullet.FrameNum; i++)
            {
                names[i] = string.Format("{0}{1}", imageName, i + 1);
            }
            //添加到帧动画播放器
            for (int i = 0; i < m_Sp.Length; i++)
            {
                Sprite sp = m_Sp[i];
                for (int j = 0; j < names.Length; j++)
                {
                    if (sp.name == names[j])
                    {
                        _FrameAnim.AddSprite(sp);
                    }
                }
            }
            _FrameAnim.Play();
        }

        //尾巴
        if (m_Trail != null)
        {
            m_Trail.gameObject.SetActive(bullet.ShowTail);
            m_Trail.sortingLayerName = "UI";
            m_Trail.sortingOrder = 1;
        }

        _IsMoving = true;
    }

    public void Boom()
    {
        // A bullet with CanDestroy false is left untouched here: nothing plays and _IsMoving keeps
        // its value.
        if (_Bullet.CanDestroy)
        {
            _IsMoving = false;

            //播放子弹爆炸音效
            AudioManager.Instance.PlaySound(m_BoomClip);

            //溅射,炸弹伤害
            if (_Bullet.SputterRadius > 0)
            {
                DelegetManager.DoBulletBoomSputter(_Bullet.SputterRadius, _Bullet.SputterBuff, transform.localPosition, GetBulletAttack(), _Bullet.AttackEffect1);
            }

            if (m_EffectPrefab != null && !string.IsNullOrEmpty(_Bullet.SputterEffect))
            {
                //播放子弹爆炸特效
                GameObject boom = Utils.CreatePrefab(m_EffectPrefab, transform.parent);
                boom.transform.localPosition = transform.localPosition;
                boom.transform.localScale = new Vector3(100, 100, 0);
                BulletEffectController bec = boom.GetComponent<BulletEffectController>();
                bec.PlayEffect(_Bullet.SputterEffect);
            }

            Death();
        }
    }

    protected void Death()
    {
        Destroy(gameObject);
    }

    protected bool CheckCrossLine()
    {
        // True while the local position lies within plus or minus half of
        // Constants.m_DefaultScreen around the parent's origin; subclasses destroy the bullet once
        // it returns false.
        return Utils.IsInRect(transform.localPosition, Constants.m_DefaultScreen * -0.5f, Constants.m_DefaultScreen * 0.5f);
    }
}

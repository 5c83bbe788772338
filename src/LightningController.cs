/*
 * Bolt that travels toward a monster and deals its hit after a fixed delay rather than on contact,
 * then destroys itself. One SetData starts a bolt from the cannon. The other starts a chain bolt
 * from a monster already struck and at once asks the emitter for the next jump while ChainNum
 * allows it.
 */
using UnityEngine;

//子弹直线移动

//闪电链是重复利用的子弹，可使用子弹属性接著进行新的子弹创建。并且需要先创建新的子弹，再销毁原有子弹。

public class LightningController : BaseBulletController
{
    private TrailRenderer _Lightning;

    private Vector3 _ToPos;
    private Vector3 _FromLocalPos;
    private MonsterController _Target;

    private MonsterController _Monster;
    
    private float _Hurtdelta;       //闪电攻击时间
    private float _LightningTime;   //闪电攻击速度

    public void SetData(AttackController cannon, Bullet bullet, MonsterController monster, Vector3 offset)
    {
        _Target = monster;
        _ToPos = _Target.GetHitPosition();
        _FromLocalPos = cannon.GetFirePos();
        SetData(_FromLocalPos, bullet);

        _Lightning = gameObject.GetComponent<TrailRenderer>();
        // The hit lands once elapsed time exceeds the trail length plus 0.1 s: a trail time of 0.3
        // gives a hit after 0.4 s.
        _LightningTime = _Lightning.time + 0.1f;
        _Lightning.sortingLayerName = "UI";
        _Lightning.sortingOrder = 10;
    }

    public void SetData(MonsterController chainMonster, Bullet bullet, MonsterController monster)
    {
        _Target = monster;
        _Monster = chainMonster;

        _FromLocalPos = _Monster.GetMonsterHitPos();
        _ToPos = _Target.GetHitPosition();
        SetData(_FromLocalPos, bullet);

        _Lightning = gameObject.GetComponent<TrailRenderer>();
        _LightningTime = _Lightning.time + 0.1f;
        _Lightning.sortingLayerName = "UI";
        _Lightning.sortingOrder = 10;

        // Chain bolts are requested when spawned, not when they hit. So a cannon bolt with
        // ChainNum 2 creates both chain bolts at its hit: the count goes 2 to 1 at the hit, 1 to 0
        // in the first chain bolt's SetData, and 0 stops the second.
        if (bullet.ChainNum-- > 0)
        {
            DelegetManager.DoLightningChain(bullet, _Target);
        }
    }

    private void Update()
    {
        if (_IsMoving)
        {
            if (_Target != null)
            {
                _ToPos = _Target.GetHitPosition();
            }

            Quaternion rotation = Quaternion.LookRotation(_ToPos - transform.position, Vector3.forward);
            Vector3 pos = rotation * new Vector3(0f, 0f, _Bullet.Speed * Time.deltaTime / 100);
            transform.Translate(pos);
            _Hurtdelta += Time.deltaTime;
            if (_Hurtdelta > _LightningTime)
            {
                _Hurtdelta = 0f;
                // A bolt whose target is gone ends without a hit.
                if (_Target != null)
                {
                    _Target.Hit(GetBulletAttack(), GetCrit(), GetBulletBuff(), GetAttackEffect1(), GetAttackEffect2());

                    //检查周围怪物并 挂接
                    if (_Bullet.ChainNum-- > 0)
                    {
                        DelegetManager.DoLightningChain(_Bullet, _Target);
                    }
                }

                _IsMoving = false;
                Destroy(gameObject);
            }
        }
    }
}

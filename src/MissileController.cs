/*
 * Homing missile that steers toward its target each frame. Within 20 local units of the target, it
 * hits the target if still alive and calls Boom; leaving the screen area destroys it. A
 * MonsterDead event clears the target, so the missile finishes at the last stored position.
 */
using UnityEngine;

//子弹冲爆炸移动

public class MissileController : BaseBulletController
{
    /// <summary>
    /// World-space hit position, used for steering against transform.position.
    /// </summary>
    private Vector3 _ToPos;
    /// <summary>
    /// Local hit position, used for the distance check against transform.localPosition.
    /// </summary>
    private Vector3 _ToLocalPos;
    private MonsterController _Target;

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.MonsterDead += ClearTarget;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.MonsterDead -= ClearTarget;
    }

    public void SetData(Vector3 pos, Bullet bullet, MonsterController target)
    {
        _Target = target;
        SetData(pos, bullet);
        _ToPos = _Target.GetHitPosition();
        _ToLocalPos = _Target.GetMonsterHitPos();
    }

    private void Update()
    {
        if (_IsMoving)
        {
            if (!CheckCrossLine())
            {
                Death();
            }
            if (_Target != null)
            {
                _ToPos = _Target.GetHitPosition();
                _ToLocalPos = _Target.GetMonsterHitPos();
            }

            Quaternion rotation = Quaternion.LookRotation(_ToPos - transform.position, Vector3.forward);
            Vector3 pos = rotation * new Vector3(0f, 0f, _Bullet.Speed * Time.deltaTime / 100);
            transform.Translate(pos);
            CheckHit();
        }
    }

    private void CheckHit()
    {
        // Both positions are taken from the target at spawn, so even a target that dies in the
        // first frame leaves a valid end point.
        float dis = Vector3.Distance(_ToLocalPos, transform.localPosition);
        if (dis < 20)
        {

            _IsMoving = false;
            if (_Target != null)
            {
                _Target.Hit(GetBulletAttack(), GetCrit(), GetBulletBuff(), GetAttackEffect1(), GetAttackEffect2());
            }
            Boom();
        }
    }

    private void ClearTarget(MonsterController mc)
    {
        if (mc != null && _Target != null && _Target.MonsterIndex == mc.MonsterIndex)
        {
            _Target = null;
        }
    }
}

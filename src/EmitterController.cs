/*
 * Receives shot and damage events from the DelegetManager singleton and turns them into projectile
 * objects parented under this transform, or into direct area damage. Each Create method
 * instantiates one prefab, fetches its controller and hands over the Bullet. Handlers that take a
 * target, apart from the chain handler, drop the request when the target is null. The sputter and
 * chain handlers instead scan m_Battle's monster list by distance from a centre point.
 */
using System.Collections.Generic;
using UnityEngine;

//子弹生成器

public class EmitterController : MonoBehaviour
{
    public BattleController m_Battle;
    public GameObject m_Bullet; //直线子弹
    public GameObject m_CurveBullet;    //抛物线子弹
    public GameObject m_Missile;    //导弹
    public GameObject m_Lightning;  //闪电子弹
    public GameObject m_TrapBullet; //陷阱子弹

    private void Awake()
    {
        // Every subscription made here has a matching removal in OnDestroy.
        Singleton<DelegetManager>.Instance.ShootBullet += CreateBullet;
        Singleton<DelegetManager>.Instance.ShootMissile += CreateMissile;
        Singleton<DelegetManager>.Instance.ShootCurveBullet += CreateCurveBullet;
        Singleton<DelegetManager>.Instance.ShootTrapBullet += CreateTrapBullet;
        Singleton<DelegetManager>.Instance.ShootLightning += CreateLightning;
        Singleton<DelegetManager>.Instance.ShootBulletSputter += CreateSputterBullet;
        Singleton<DelegetManager>.Instance.LightningChain += CreateLightningChain;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.ShootBullet -= CreateBullet;
        Singleton<DelegetManager>.Instance.ShootMissile -= CreateMissile;
        Singleton<DelegetManager>.Instance.ShootCurveBullet -= CreateCurveBullet;
        Singleton<DelegetManager>.Instance.ShootTrapBullet -= CreateTrapBullet;
        Singleton<DelegetManager>.Instance.ShootLightning -= CreateLightning;
        Singleton<DelegetManager>.Instance.ShootBulletSputter -= CreateSputterBullet;
        Singleton<DelegetManager>.Instance.LightningChain -= CreateLightningChain;
    }

    //创建直线类型子弹
    private void CreateBullet(Vector3 pos, Bullet bullet)
    {
        GameObject go = Utils.CreatePrefab(m_Bullet, transform);
        BulletController bc = go.GetComponent<BulletController>();
        bc.SetData(pos, bullet);
    }

    //创建抛物线子弹
    private void CreateCurveBullet(AttackController cannon, Bullet bullet, MonsterController target, ShootTypes type)
    {
        if (target == null)
        {
            return;
        }

        GameObject go = Utils.CreatePrefab(m_CurveBullet, transform);
        CurveBulletController bc = go.GetComponent<CurveBulletController>();
        bc.SetData(cannon, bullet, target);
        // Spear shots turn their icon along the arc; axe shots spin, with the direction chosen
        // from where the target lies.
        if (type == ShootTypes.ST_SpearCurve)
        {
            bc.IsRotate = true;
        }
        else if (type == ShootTypes.ST_AxeCurve)
        {
            bc.IsRotate360 = true;
            // The Z euler angle of a rotation whose up axis points at the target exceeds 180 when
            // the target is to the right. A target straight right gives 270, so the axe spins
            // clockwise, while straight left gives 90 and counter-clockwise.
            Quaternion qua = Quaternion.LookRotation(Vector3.forward, target.GetHitPosition() - cannon.transform.position);
            if (qua.eulerAngles.z > 180)
            {
                bc.ClockWise = true;
            }
            else
            {
                bc.ClockWise = false;
            }
        }
    }

    //炸弹类型的陷阱
    private void CreateTrapBullet(AttackController cannon, MonsterController to, Bullet bullet, int trapID)
    {
        if (to == null)
        {
            return;
        }
        GameObject go = Utils.CreatePrefab(m_TrapBullet, transform);
        TrapBulletController bc = go.GetComponent<TrapBulletController>();
        bc.SetData(cannon, to, bullet, trapID);
    }

    //全息直线模式
    private void CreateLightning(AttackController cannon, Bullet bullet, MonsterController target, Vector3 offset)
    {
        if (target == null)
        {
            return;
        }
        GameObject go = Utils.CreatePrefab(m_Lightning, transform);
        LightningController lc = go.GetComponent<LightningController>();
        lc.SetData(cannon, bullet, target, offset);
    }

    //导弹类型的子弹
    private void CreateMissile(Vector3 pos, Bullet bullet, MonsterController target)
    {
        if (target == null)
        {
            return;
        }
        GameObject go = Utils.CreatePrefab(m_Missile, transform);
        MissileController bc = go.GetComponent<MissileController>();
        bc.SetData(pos, bullet, target);
    }

    //追加溅射伤害
    private void CreateSputterBullet(int radius, int buffID, Vector3 center, int attack, string attackEffect)
    {
        List<MonsterController> monsterList = m_Battle.GetMonsterList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            MonsterController mc = monsterList[i];
            float dis = Vector3.Distance(mc.GetMonsterHitPos(), center);
            if (radius > dis)
            {
                mc.Hit(attack, false, buffID, attackEffect, string.Empty);
            }
        }
    }

    //全息子弹环绕伤害
    private void CreateLightningChain(Bullet bullet, MonsterController target)
    {
        List<MonsterController> monsterList = m_Battle.GetMonsterList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            MonsterController mc = monsterList[i];
            if (mc.MonsterIndex != target.MonsterIndex)
            {
                float dis = Vector3.Distance(mc.GetMonsterHitPos(), target.GetMonsterHitPos());
                if (bullet.SputterRadius > dis)
                {
                    GameObject go = Utils.CreatePrefab(m_Lightning, transform);
                    LightningController lc = go.GetComponent<LightningController>();
                    // The same Bullet instance is passed on, so ChainNum changes are seen by every
                    // bolt of the chain.
                    lc.SetData(target, bullet, mc);
                    break;
                }
            }
        }
    }
}

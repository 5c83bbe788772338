/*
 * Arcing projectile that follows a Bezier curve from the cannon's fire position to a monster's hit
 * position. The curve is rebuilt each frame so it tracks a moving target. When within 20 local
 * units of the end point, the bullet hits the target if it is still alive, then calls Boom. A
 * MonsterDead event clears the target, after which the bullet lands at the last known position
 * without dealing direct damage.
 */
using UnityEngine;

//子弹抛物线外观行为

public class CurveBulletController : BaseBulletController
{
    private Vector3 _FromLocalPos;
    private Vector3 _ToLocalPos;
    private MonsterController _Target;
    private float _Height = 400;
    private int Distance = 20;

    private float _LaunchTime;
    private Bezier _bezier;

    public bool IsRotate //用于面条炸弹
    {
        get;
        set;
    }

    public bool IsRotate360 //用于斧头
    {
        get;
        set;
    }

    public bool ClockWise
    {
        get;
        set;
    }

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.MonsterDead += ClearTarget;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.MonsterDead -= ClearTarget;
    }

    public void SetData(AttackController cannon, Bullet bullet, MonsterController monster)
    {
        // The arc height is half the screen height, overriding the 400 default.
        _Height = Screen.height * 0.5f;
        SetData(cannon.GetFirePos(), bullet);
        _FromLocalPos = cannon.GetFirePos();

        _Target = monster;
        _ToLocalPos = _Target.GetMonsterHitPos();
        _LaunchTime = Time.time;

        // Both flags are reset here, so the caller must set rotation options after SetData.
        IsRotate = false;
        IsRotate360 = false;
    }

    private void Update()
    {
        if (_IsMoving)
        {
            if (_Target != null)
            {
                _ToLocalPos = _Target.GetMonsterHitPos();
            }

            Vector3 mid = (_FromLocalPos + _ToLocalPos) * 0.5f;
            // The second control point sits at x equal to half the horizontal span, at height
            // _Height: going from x 100 to x 500 gives x 200.
            float dis = mid.x - _FromLocalPos.x;
            //抛物线二次模型
            _bezier = new Bezier(_FromLocalPos, new Vector3(dis, _Height, 0), Vector3.zero, _ToLocalPos);

            // The curve is sampled by seconds elapsed since launch.
            Vector3 pos = _bezier.GetPointAtTime(Time.time - _LaunchTime);
            if (IsRotate)
            {
                //面条炸弹追踪
                Quaternion rotation = Quaternion.LookRotation(Vector3.forward, transform.parent.TransformPoint(pos) - transform.position);
                m_BulletIcon.transform.rotation = rotation;
            }
            if (IsRotate360)
            {
                //斧头360度旋转
                if (ClockWise)
                {
                    // Spins at 500 degrees per second, using negative angles for clockwise.
                    m_BulletIcon.transform.Rotate(0, 0, Time.deltaTime * -500);
                }
                else
                {
                    m_BulletIcon.transform.Rotate(0, 0, Time.deltaTime * 500);
                }
            }

            transform.localPosition = pos;
            CheckHit();
        }
    }

    private void CheckHit()
    {
        float dis = Vector3.Distance(_ToLocalPos, transform.localPosition);
        if (dis < Distance)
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

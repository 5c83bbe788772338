/*
 * Fires a trap shell from a cannon to a monster's trap position along a Bezier arc. When the shell
 * comes within 20 units of the target, it asks DelegetManager to create the trap with the bullet's
 * attack, crit, buff and effects, then explodes.
 */
using UnityEngine;

public class TrapBulletController : BaseBulletController
{
	public void SetData(AttackController cannon, MonsterController to, Bullet bullet, int trapID)
	{
		// The arc height is half the screen height, replacing the default of 400.
		_Height = Screen.height * 0.5f;
		_TrapID = trapID;
		_PathType = to.PathType;

		SetData(cannon.GetFirePos(), bullet);
		_FromLocalPos = cannon.GetFirePos();
		_ToLocalPos = to.GetMonsterTrapPos();
		_LaunchTime = Time.time;
	}

	void Update()
	{
		if (_IsMoving)
		{
			var mid = (_FromLocalPos + _ToLocalPos)*0.5f;
			var dis = mid.x - _FromLocalPos.x;



			// The curve is rebuilt each frame from the fixed launch and target points and sampled
			// with the seconds elapsed since launch.
			_bezier = new Bezier(_FromLocalPos,
					new Vector3(dis, _Height, 0),
					Vector3.zero,
					_ToLocalPos);

			var pos = _bezier.GetPointAtTime(Time.time - _LaunchTime);
			transform.localPosition = pos;

			CheckHit();
		}
	}

	void CheckHit()
	{
		var dis = Vector3.Distance(_ToLocalPos, transform.localPosition);
		if (dis < 20)
		{
			_IsMoving = false;

			DelegetManager.DoTrapCreate(_TrapID, _ToLocalPos, _PathType,
				GetBulletAttack(), GetCrit(), GetBulletBuff(), GetAttackEffect1(), GetAttackEffect2());
			Boom();
		}
	}

	private Vector3 _FromLocalPos;
	private Vector3 _ToLocalPos;

	private float _Height = 400;

	private MonsterPathTypes _PathType;
	private int _TrapID;
	private float _LaunchTime;

	private Bezier _bezier;
}

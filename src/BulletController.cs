/*
 * Straight-line bullet: it sets the base data and turns the icon, then each frame moves along
 * Angle and destroys itself once outside the screen area.
 */
using UnityEngine;

//子弹干涉外观行为

public class BulletController : BaseBulletController
{
    public void SetData(Vector3 pos, Bullet bullet)
    {
        base.SetData(pos, bullet);
        m_BulletIcon.transform.rotation = Quaternion.Euler(0, 0, bullet.Angle - 90);
    }

    private void Update()
    {
        if (_IsMoving)
        {
            Vector3 pos = Vector3.zero;
            //子弹移动
            Quaternion rotation = Quaternion.Euler(0f, 0f, _Bullet.Angle) * transform.rotation;
            // Speed is scaled by 1/100: a Speed of 500 covers 5 units per second.
            pos = rotation * new Vector3(_Bullet.Speed * Time.deltaTime / 100, 0f, 0f);
            transform.Translate(pos);

            if (!CheckCrossLine())
            {
                Death();
            }
        }
    }
}

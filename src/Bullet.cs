/// <summary>
/// 子弹属性
/// </summary>
public class Bullet
{
    public int Speed;                       //速度
    public float Angle;                     //角度
    public string Icon;                     //图标
    public int FrameNum;                    //帧动画数量
    public int FrameFPS;                    //帧动画播放速度
    public string AttackEffect1;            //攻击后怪物播放动画1
    public string AttackEffect2;            //攻击后怪物播放动画2
    public string SputterEffect;            //溅射动画效果
    public int SputterRadius;               //溅射范围
    public int SputterBuff;                 //溅射施加怪物BUFF
    public int Attack;                      //攻击力
    public bool Crit;                       //是否暴击
    public int BuffID;                      //Buff
    public bool CanDestroy;                 //子弹可摧毁
    public ShootTypes Type;                 //子弹射击类型
    public bool ShowTail;                   //子弹尾巴
    /// <summary>
    /// Chain jumps left; LightningController decrements it on the shared Bullet instance as each
    /// new bolt is made.
    /// </summary>
    public int ChainNum;                    //全息子弹环绕怪物数

    /// <summary>
    /// Built per shot: motion, visuals and sputter come from the gun pipe, while attack, crit and
    /// element buff come from the cannon.
    /// </summary>
    public Bullet(GunPipe gunPipe, float angle, GunModel cannon)
    {
        Speed = gunPipe.BulletSpeed;
        // Stored 90 degrees above the given angle; BulletController turns the icon by Angle - 90
        // and moves along Angle.
        Angle = angle + 90;
        Icon = gunPipe.BulletIcon;
        FrameNum = gunPipe.BulletFrameNum;
        FrameFPS = gunPipe.BulletFrameFPS;
        AttackEffect1 = gunPipe.AttackEffect1;
        AttackEffect2 = gunPipe.AttackEffect2;
        SputterEffect = gunPipe.SputterEffect;
        SputterRadius = gunPipe.SputterRadius;
        SputterBuff = gunPipe.SputterBuffID;
        Attack = cannon.Attack;
        // GetCrit is called once here and its result stored, so every hit this bullet deals reuses
        // that value.
        Crit = cannon.GetCrit();
        BuffID = cannon.GetElementBuff();
        CanDestroy = gunPipe.BulletCanDestroy;
        Type = gunPipe.ShootType;
        ShowTail = gunPipe.HasBulletTail;
        ChainNum = gunPipe.ChainNumber;
    }
}

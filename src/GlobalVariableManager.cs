using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Battle and UI state shared across scenes; the fields are only ever set by outside callers.
/// </summary>
public class GlobalVariableManager : Singleton<GlobalVariableManager>
{
    public SwipeDirections m_SwipeDirect;//滑动方向 左 右 上 下
    public int m_SelectedGunID = 0;//选中的枪ID
    public int m_StopWorking = 0;//是否暂停
    public int m_MonsterSkillNumber = 0;//怪物使用技能的轮数
    public bool m_IsBegin = false;//主界面跳转战斗界面后开始战斗不需等待
    public UITypes m_DownBarSelectIndex = UITypes.UI_SuGarBlastLh;//主界面从其他界面跳转后显示选中界面
    public bool m_HasEngery = false;//能量是否足够
    public bool m_IsFullAnger = false;//是否充满怒气
    public bool m_ResetGame = false;//战斗中是否重置游戏
    /// <summary>
    /// Read after loading finishes: 0 means nothing, 1 means go straight to battle.
    /// </summary>
    public int m_nextScene = 0;//加载完成后立刻加载的场景  0 无 1 跳转到战斗界面
    public bool m_CanSwipeGrid = true;//是否可以滑动棋盘上的格子
    public ShopTypes m_ShopType = ShopTypes.ST_GunShop; //商店是否可购买项
    /// <summary>
    /// Filled by bombs or portals with the guns they affect; callers own clearing it.
    /// </summary>
    public List<int> m_DestroyGun = new List<int>();//炸弹要破坏的枪 或 传送门传送的枪
    public Dictionary<int, int> m_BossDrop = new Dictionary<int, int>();//领主掉落的物品 <物品ID, 数量>
}

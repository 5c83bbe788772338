/*
 * Runs the buff reroll screen for one gun with five buff slots. OnEnable picks the gun, fills in
 * its stats and builds the slot cells from two arrays: _BuffArray holds the rolled buffs and
 * _EquipBuffArray the saved ones. Locking slots through the LockBuff event raises the diamond
 * price. A roll uses a free daily count or diamonds and rerolls the unlocked slots from the gun's
 * drop groups. SaveBuff writes the rolled set to the gun and reloads both arrays, and _RefreshFlag
 * marks a roll that has not been saved.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GunBuffController : MonoBehaviour
{
    public FrameAnimation m_SuccessEffect;
    public GameObject m_GunChoicePrefab;
    public GameObject m_LockCellPrefab;
    public GameObject m_BuffParent;
    public ButtonController m_SaveBtn;
    public GameObject m_Diamond;
    public Text m_CostCount;
    public Text m_FreeCount;
    public GameObject[] m_Stars;
    public Text m_GunName;
    public Text m_GunLevel;
    public Text m_Attack;
    public Text m_Crit;
    public Text m_AttackRate;
    public Text m_ElementRate;
    public Image m_ElementIcon;
    public Sprite[] m_ElementSp;
    public GameObject m_FireEffect;

    private GunModel _Model;
    private GameObject[] _Fires;

    /// <summary>
    /// The diamond price of a paid roll; only the paid branch of RefreshCost sets it.
    /// </summary>
    private int _RefreshCost;
    private bool _RefreshFlag;
    private int[] _EquipBuffArray = new int[5];
    private int[] _BuffArray = new int[5];
    /// <summary>
    /// 1 marks a locked slot and 0 an open one, indexed like the buff arrays.
    /// </summary>
    private int[] _BuffLock = new int[5];

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.LockBuff += LockBuffer;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.LockBuff -= LockBuffer;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        DelegetManager.DoHideToolTips();
    }

    private void OnEnable()
    {
        m_SuccessEffect.gameObject.SetActive(false);
        // Two fire effects are created on every enable and removed again on disable.
        GameObject fire1 = Utils.CreatePrefab(m_FireEffect, transform);
        fire1.transform.localPosition = new Vector3(-225, 340, 0);
        GameObject fire2 = Utils.CreatePrefab(m_FireEffect, transform);
        fire2.transform.localPosition = new Vector3(218, 345, 0);
        _Fires = new GameObject[] { fire1, fire2 };

        int gunID = Singleton<GlobalVariableManager>.Instance.m_SelectedGunID;

        // With no gun chosen, the first gun in package sort order whose level reaches its
        // OpenBuffLevel is used. If no gun qualifies, _Model keeps its earlier value, which is
        // null on the first enable.
        if (gunID == 0)
        {
            List<int> sortIDList = Singleton<PlayerManager>.Instance.GetGunPackageSortIDList();
            for (int i = 0; i < sortIDList.Count; i++)
            {
                int tGunID = sortIDList[i];
                GunModel tModel = Singleton<PlayerManager>.Instance.GetGunByID(tGunID);
                int openLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(tGunID, "OpenBuffLevel");
                if (tModel != null && tModel.CurLevel >= openLevel)
                {
                    _Model = tModel;
                    break;
                }
            }
        }
        else
        {
            _Model = Singleton<PlayerManager>.Instance.GetGunByID(gunID);
        }

        if (_Model != null)
        {
            DelegetManager.DoChangeGunAvatar(_Model.ID);

            m_GunName.text = DataManager.ItemDB.GetDataByNameByID<string>(_Model.ID, "ItemName");
            m_GunLevel.text = _Model.CurLevel.ToString();
            InitGunProperty();

            ShowStars(_Model.SkillList.Count);
            InitBuffData();
        }
        // The five cells are built even without a model, from whatever values the arrays hold.
        EquipBuffLockCellController[] buffCells = Utils.GetGameObjectFromParent<EquipBuffLockCellController>(m_LockCellPrefab, m_BuffParent, 5);
        for (int i = 0; i < 5; i++)
        {
            EquipBuffLockCellController tmpCell = buffCells[i];
            // Doc text 23 is formatted with the 1-based slot number. Each cell gets the rolled
            // buff, its index and the saved buff for that slot.
            tmpCell.SetData(string.Format(DataManager.GetDocText(23), i+1), _BuffArray[i], i, _EquipBuffArray[i]);
        }
    }

    private void OnDisable()
    {
        // Clearing the selection makes the next enable fall back to the default gun search.
        Singleton<GlobalVariableManager>.Instance.m_SelectedGunID = 0;
        DelegetManager.DoChangeGunAvatar(0);
        Destroy(_Fires[0]);
        Destroy(_Fires[1]);
    }

    private void InitBuffData()
    {
        int OpenBuffLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(_Model.ID, "OpenBuffLevel");
        // Below the open level the arrays keep their earlier values, but the cost is still reset
        // and saving is disabled.
        if (_Model.CurLevel >= OpenBuffLevel)
        {
            //先重置锁状态
            for (int i = 0; i < _BuffLock.Length; i++)
            {
                _BuffLock[i] = 0;
            }

            List<int> tBuffList = _Model.GunBufferList;

            //再初始化Buff列表
            for (int i = 0; i < _BuffArray.Length; i++)
            {
                // Saved buffs beyond five are ignored and missing ones become 0. A list of [7, 12]
                // gives [7, 12, 0, 0, 0] in both arrays.
                if (i < tBuffList.Count)
                {
                    _BuffArray[i] = tBuffList[i];
                    _EquipBuffArray[i] = tBuffList[i];
                }
                else
                {
                    _EquipBuffArray[i] = 0;
                    _BuffArray[i] = 0;
                }
            }
        }
        RefreshCost(0);
        m_SaveBtn.BtnDisable();
    }

    //刷新费用
    private void RefreshCost(int lockCost)
    {
        int dayBuffCount = Singleton<PlayerManager>.Instance.DayBuffCount;
        // While free rolls remain, no diamond cost is shown and _RefreshCost keeps its old value.
        if (dayBuffCount > 0)
        {
            m_FreeCount.text = string.Format(DataManager.GetDocText(24), dayBuffCount);
            m_CostCount.text = string.Empty;
            m_Diamond.SetActive(false);
        }
        else
        {
            m_FreeCount.text = string.Empty;
            // The base price of 10 plus the lock surcharge: with two locked slots LockBuffer
            // passes 10, so a roll costs 20 diamonds.
            _RefreshCost = 10 + lockCost;
            m_CostCount.text = _RefreshCost.ToString();
            m_Diamond.SetActive(true);
        }
    }

    //重置buff
    public void RefreshRandomBuff()
    {
        if (_Model == null)
        {
            return;
        }
        int OpenBuffLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(_Model.ID, "OpenBuffLevel");
        if (_Model.CurLevel >= OpenBuffLevel)
        {
            // A roll would replace an unlocked buff of quality 3 or higher, so GenerateBuff runs
            // from the MessageBox callback, not at once.
            if (CheckUnlockAdvanceBuffExist())
            {
                MessageBox.Show(DataManager.GetDocText(25), null, () =>
                {
                    GenerateBuff();
                });
            }
            else
            {
                GenerateBuff();
            }
        }
    }

    //检查是否有未锁住的高级Buff
    private bool CheckUnlockAdvanceBuffExist()
    {
        for (int i = 0; i < _BuffArray.Length; i++)
        {
            int tmpBuffID = _BuffArray[i];
            int tmpLock = _BuffLock[i];
            if (tmpLock == 0)
            {
                int quality = DataManager.BufferDB.GetDataByNameByID<int>(tmpBuffID, "Quality");
                if (quality >= 3)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 生成并替换
    /// </summary>
    private void GenerateBuff()
    {
        if (Singleton<PlayerManager>.Instance.DayBuffCount > 0)
        {
            Singleton<PlayerManager>.Instance.CostDayBuffCount();
            // Locks stay held after the roll, so they count in the cost shown once rolls are paid.
            RefreshCost(System.Array.FindAll(_BuffLock, l => l > 0).Length * 5);
            RandomBuff();
        }
        else if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(_RefreshCost))
        {
            // A paid roll uses the price last set by RefreshCost. A roll does not change the
            // locks, so the price still holds for the next roll.
            Singleton<PlayerManager>.Instance.CostDiamond(_RefreshCost);
            RandomBuff();
        }
        else
        {
            DelegetManager.DoShowShopAlert(DataManager.GetDocText(100002));
        }
    }

    private void RandomBuff()
    {
        string dropGroups = DataManager.GunPipeDB.GetDataByNameByID<string>(_Model.ID, "DropGroups");
        if (string.IsNullOrEmpty(dropGroups))
        {
            return;
        }
        // Entry i of the ';'-separated list is slot i's drop group. With "101;102;;104", slots 0,
        // 1 and 3 are rerolled if unlocked, while slot 2 (empty entry) and slot 4 (no entry) keep
        // their buffs.
        string[] dropGroupArray = dropGroups.Split(';');
        for (int i = 0; i < dropGroupArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(dropGroupArray[i]))
            {
                int dropGroupID = System.Convert.ToInt32(dropGroupArray[i]);
                //随机出一组配置中的Buff
                if (_BuffLock[i] == 0)
                {
                    _BuffArray[i] = Singleton<DropGroupManager>.Instance.GetRandomId(dropGroupID);
                }
            }
        }
        // Marks the roll as unsaved until SaveBuff runs; UnSaveExit reports this flag.
        _RefreshFlag = true;
        // The cells are refreshed with the new rolls beside the unchanged saved buffs, and saving
        // becomes possible.
        EquipBuffLockCellController[] buffCells = Utils.GetGameObjectFromParent<EquipBuffLockCellController>(m_LockCellPrefab, m_BuffParent, 5);
        for (int i = 0; i < 5; i++)
        {
            EquipBuffLockCellController tmpCell = buffCells[i];
            tmpCell.SetData(string.Format(DataManager.GetDocText(23), i+1), _BuffArray[i], i, _EquipBuffArray[i]);
        }
        m_SaveBtn.BtnEnable();
        //成就检测
        Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_RandomBuffCount);
        Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_RandomBuffCount);
        m_SuccessEffect.PlayOnce();
    }

    public void SaveBuff()
    {
        if (_Model == null)
        {
            return;
        }
        int OpenBuffLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(_Model.ID, "OpenBuffLevel");
        if (_Model.CurLevel >= OpenBuffLevel)
        {
            _Model.SubAllBuffs();
            _Model.AddBuffs(_BuffArray);
            Singleton<PlayerManager>.Instance.SaveGunPackageList(_Model);
            _RefreshFlag = false;
            // Reloads both arrays from the gun's buff list and unlocks every slot. InitGunProperty
            // runs last so the stats shown reflect the new buffs.
            InitBuffData();
            DelegetManager.DoChangeGunBuff();
            InitGunProperty();
        }
    }

    private void LockBuffer(int index, bool isLock)
    {
        if (isLock)
        {
            _BuffLock[index] = 1;
        }
        else
        {
            _BuffLock[index] = 0;
        }

        int lockCostSum = 0;
        for (int i = 0; i < _BuffLock.Length; i++)
        {
            if (_BuffLock[i] > 0)
            {
                // Each locked slot adds 5 diamonds to the price of a paid roll.
                lockCostSum += 5;
            }
        }
        // Locking stays allowed while fewer than four slots are locked. Three locks sum to 15 and
        // allow more; a fourth makes 20, and the event then reports false.
        bool allowedLock = lockCostSum < 20;
        DelegetManager.DoAllowedLockBuff(allowedLock);
        RefreshCost(lockCostSum);
    }

    private void ShowStars(int skillCount)
    {
        for (int i = 0; i < m_Stars.Length; i++)
        {
            // The first skillCount stars are lit; two skills light stars 0 and 1.
            if (i < skillCount)
            {
                m_Stars[i].SetActive(true);
            }
            else
            {
                m_Stars[i].SetActive(false);
            }
        }
    }

    private void InitGunProperty()
    {
        m_Attack.text = Utils.FormatGold(_Model.Attack.ToString());
        m_AttackRate.text = _Model.AttackRateStr;
        // CritRate is scaled by 0.01 and shown with two decimals, so 1250 gives 12.50%.
        m_Crit.text = string.Format("{0:F}%", _Model.CritRate * 0.01f);
        int OpenBuffLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(_Model.ID, "OpenBuffLevel");

        if (_Model.CurLevel >= OpenBuffLevel)
        {
            if (_Model.ElementType > 0)
            {
                m_ElementIcon.gameObject.SetActive(true);
                // Element types start at 1, so type 1 uses sprite 0. The element rate uses the
                // same 0.01 scale without fixed decimals, so 500 gives 5%.
                m_ElementIcon.sprite = m_ElementSp[_Model.ElementType - 1];
                m_ElementRate.text = string.Format("{0}%", _Model.ElementRateValue * 0.01f);
            }
            else
            {
                m_ElementIcon.gameObject.SetActive(false);
                m_ElementRate.text = string.Empty;
            }
        }
        else
        {
            m_ElementIcon.gameObject.SetActive(false);
            m_ElementRate.text = string.Empty;
        }
    }

    public void ChoiceGun()
    {
        // The choice screen is created under this object's parent, so it takes this screen's place
        // once this object is destroyed.
        Utils.CreatePrefab(m_GunChoicePrefab, transform.parent);

        Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_GunBuffSelect;
        Destroy(gameObject);
    }

    public bool UnSaveExit()
    {
        // True after a roll that has not been saved.
        return _RefreshFlag;
    }
}

/*
 * A dialog for learning one skill on one gun. SetData shows the skill and, through InitStudyItem,
 * builds one cell for each cost item from the ';'-separated CostItem and CostItemNum columns. The
 * study button is enabled only when every listed item is in stock. Study spends the items, records
 * the skill on the gun, saves it, raises StudySkill (which SkillIconCellController listens for)
 * and closes the dialog. ObtainFullStudyItem offers to cover the cell-reported diamond amount and
 * then runs Study.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class StudySkillController : MonoBehaviour
{
    public ButtonController m_StudyBtn;

    public Sprite[] m_Sp;
    public Text m_SkillName;
    public Text m_SkillInfo;

    public Image m_SkillIcon;

    public GameObject m_ItemCellPrefab;
    public GameObject m_NeedItemList;

    private int _GunID;
    private int _SkillID;
    /// <summary>
    /// InitStudyItem recomputes this value. ObtainFullStudyItem sets it to true after diamonds are
    /// paid, so that Study will run.
    /// </summary>
    private bool _CanStudy = true;

    private void OnDestroy()
    {
        DelegetManager.DoHideToolTips();
    }

    public void SetData(int gunID, int skillID)
    {
        _GunID = gunID;
        _SkillID = skillID;
        m_SkillName.text = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "SkillName");
        m_SkillInfo.text = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "SkillDescription");
        string colorIconName = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "SkillIcon");
        for (int i = 0; i < m_Sp.Length; i++)
        {
            Sprite sp = m_Sp[i];
            if (sp.name == colorIconName &&
                m_SkillIcon.sprite.name != colorIconName)
            {
                m_SkillIcon.sprite = sp;
                break;
            }
        }

        InitStudyItem();
    }

    private void InitStudyItem()
    {
        _CanStudy = true;
        int num = 0;
        string itemIDStr = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "CostItem");
        // The two columns are read in parallel. For example, CostItem "101;102" with CostItemNum
        // "3;5" means 3 of item 101 and 5 of item 102. strNum[i] must exist for every non-empty
        // strItemID[i].
        string[] strItemID = itemIDStr.Split(';');
        string numStr = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "CostItemNum");
        string[] strNum = numStr.Split(';');

        // Empty parts are not counted. For example, "101;102;" splits into three parts, of which
        // two count.
        for (int i = 0; i < strItemID.Length; i++)
        {
            if (!string.IsNullOrEmpty(strItemID[i]))
            {
                num++;
            }
        }

        ItemController[] cells = Utils.GetGameObjectFromParent<ItemController>(m_ItemCellPrefab, m_NeedItemList, num);
        for (int i = 0; i < cells.Length; i++)
        {
            // cells[i] is paired with strItemID[i] and strNum[i] at the same index.
            if (!string.IsNullOrEmpty(strItemID[i]))
            {
                int itemID = System.Convert.ToInt32(strItemID[i]);
                int needNum = System.Convert.ToInt32(strNum[i]);
                ItemController cell = cells[i];
                LayoutElement le = cell.GetComponent<LayoutElement>();
                // A LayoutElement with minWidth 100 is added only when the cell has none, so a
                // reused cell keeps its existing one.
                if (le == null)
                {
                    le = cell.gameObject.AddComponent<LayoutElement>();
                    le.minWidth = 100;
                }
                cell.SetData(itemID, needNum, ItemCountDisplayTypes.ICDT_StockAndNumber, true);
                // Once one item is short, the later cells are still filled in but no longer
                // checked.
                if (_CanStudy)
                {
                    if (!cell.HasEnoughCount())
                    {
                        _CanStudy = false;
                    }
                }
            }
        }

        if (_CanStudy)
        {
            m_StudyBtn.Content(DataManager.GetDocText(82));
            m_StudyBtn.BtnEnable();
        }
        else
        {
            m_StudyBtn.Content(DataManager.GetDocText(78));
            m_StudyBtn.BtnDisable();
        }
    }

    public void Study()
    {
        // The columns are split again here rather than read from the cells. Nothing happens when
        // _CanStudy is false.
        if (_CanStudy)
        {
            string itemIDStr = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "CostItem");
            string[] strItemID = itemIDStr.Split(';');
            string numStr = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "CostItemNum");
            string[] strNum = numStr.Split(';');
            for (int i = 0; i < strItemID.Length; i++)
            {
                if (!string.IsNullOrEmpty(strItemID[i]))
                {
                    int itemID = System.Convert.ToInt32(strItemID[i]);
                    int needNum = System.Convert.ToInt32(strNum[i]);
                    Singleton<PlayerManager>.Instance.CostItem(itemID, needNum);
                }
            }

            GunModel gunModel = Singleton<PlayerManager>.Instance.GetGunByID(_GunID);
            gunModel.StudySkill(_SkillID);
            Singleton<PlayerManager>.Instance.SaveGunPackageList(gunModel);
            // The event carries the old _GunID and the model's ID after StudySkill runs. Skill
            // icon cells use the pair to rebind to the new ID.
            DelegetManager.DoStudySkill(_GunID, _SkillID, gunModel.ID);
            // A slot index above zero means the gun is placed in a slot, so the total attack and
            // that slot are refreshed.
            if (gunModel.SlotIndex > 0)
            {
                DelegetManager.DoSumAttackUpdate();
                DelegetManager.DoRefreshGunBySlotIndex(gunModel.SlotIndex);
            }
            Destroy(this.gameObject);
        }
    }

    public void CloseUI()
    {
        Destroy(this.gameObject);
    }

    public void ObtainFullStudyItem()
    {
        int diamond = 0;
        // GetComponentsInChildren is called with true, so inactive cells are included in the
        // diamond total.
        ItemController[] itemList = m_NeedItemList.GetComponentsInChildren<ItemController>(true);
        foreach (var item in itemList)
        {
            diamond += item.NeedDiamondByItem();
        }

        bool enoughDiamond = true;
        string rightStr = string.Empty;
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(DataManager.GetDocText(79), diamond);
        // enoughDiamond is captured when the dialog opens. The confirm callback uses it to either
        // pay and study, or open the cash UI.
        if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(diamond))
        {
            rightStr = DataManager.GetDocText(7);
        }
        else
        {
            sb.Append("\n").Append(DataManager.GetDocText(80));
            rightStr = DataManager.GetDocText(4);
            enoughDiamond = false;
        }

        MessageBox.Show(sb.ToString(),
            DataManager.GetDocText(15),
            rightStr,
            null,
            () =>
                {
                    if (enoughDiamond)
                    {
                        //扣除钻石
                        Singleton<PlayerManager>.Instance.CostDiamond(diamond);
                        _CanStudy = true;
                        Study();
                    }
                    else
                    {
                        DelegetManager.DoOpenCashUI();
                    }
                });
    }
}

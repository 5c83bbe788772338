/*
 * Holds one gun's stats: base attack and attack rate come from tables, and buffs add to or take
 * back flat and ten-thousandths modifiers, which the Attack and AttackRate properties combine. A
 * buff changes stats only when its During value is 0; AddBuffToGun applies it and SubBuffToGun
 * applies the same amounts negated. Studied skills go into SkillList, and StudySkill, EquipGun and
 * UnEquipGun push their buffs onto this gun and onto other guns that PlayerManager finds by slot 1
 * to 5 or by ID. GetCrit and GetElementBuff roll 0 to 9999 against rates out of 10000.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GunModel
{
    public int ID;
    /// <summary>
    /// 0 means not equipped and 1 to 5 are equipment slots; the skill methods below treat SlotIndex
    /// &gt; 0 as equipped, and GunBagCompare sorts on it.
    /// </summary>
    public int SlotIndex;
    public int CurLevel;
    /// <summary>
    /// Out of 10000, since GetCrit rolls 0 to 9999 against it; crit rate buffs add to this field
    /// directly, with no separate added value.
    /// </summary>
    public int CritRate;//暴击率
    public int BaseAttack;//基础攻击力
    public int AddAttack;//增加攻击力
    public int AddAttackPer;//增加攻击力万分比
    public int BaseAttackRate;//基础攻速
    public int AddAttackRate;//增加攻速
    public int AddAttackRatePer;//增加攻速万分比
    /// <summary>
    /// 0 means no element, and then GetElementBuff returns without rolling; SetElementType stores
    /// the BuffType of an element attack buff here.
    /// </summary>
    public int ElementType;
    /// <summary>
    /// Out of 10000 in GetElementBuff; SetElementValue changes it only for rate buffs that pair
    /// with ElementType.
    /// </summary>
    public int ElementRateValue;//元素率
    public int EnergyNumber;
    public int EnergyBuffID;
    public int ManualSkillID;//主动技能ID
    public int TrainAttackSum;//锻造属性 攻击力
    public int TrainAttackPerSum;//锻造属性 攻击力万分比
    public int TrainCritSum;//锻造属性 暴击率
    public int TrainElementIce;//锻造属性 冰率
    public int TrainElementBurn;//锻造属性 火率
    public int TrainElementThunder;//锻造属性 雷率
    public int TrainElementPoision;//锻造属性 毒率
    public int TrainElementSpeed;//锻造属性 速率

    //被动技能ID
    public List<int> GunBufferList = new List<int>();
    /// <summary>
    /// Every studied skill ID, in study order; EquipGun and UnEquipGun replay these onto other
    /// guns, and other slotted guns read this list in AddOtherSkillToMe.
    /// </summary>
    public List<int> SkillList = new List<int>();

    public GunModel() { }

    /// <summary>
    /// Starts at level 1 and unequipped; BaseAttack comes from the CannonLevelDB row for the level,
    /// in the column named by item quality, so quality 2 reads Attack2.
    /// </summary>
    public GunModel(int gunID)
    {
        this.ID = gunID;
        this.CurLevel = 1;
        this.SlotIndex = 0;
        this.BaseAttackRate = DataManager.GunPipeDB.GetDataByNameByID<int>(ID, "AttackRate");
        int quality = DataManager.ItemDB.GetDataByNameByID<int>(ID, "Quality");
        this.BaseAttack = DataManager.CannonLevelDB.GetDataByNameByID<int>(CurLevel, string.Format("Attack{0}", quality));
    }

    //根据枪ID获取随机的buff
    private int[] GetRandomBuffs() 
    {
        int[] result = new int[5];
        string drop_groups = DataManager.GunPipeDB.GetDataByNameByID<string>(ID, "DropGroups");
        if (!string.IsNullOrEmpty(drop_groups))
        {
            string[] cellarray = drop_groups.Split(';');
            for (int i = 0; i < cellarray.Length; ++i)
            {
                if (!string.IsNullOrEmpty(cellarray[i]))
                {
                    int groupID = Convert.ToInt32(cellarray[i]);
                    result[i] = Singleton<DropGroupManager>.Instance.GetRandomId(groupID);
                }
            }
        }
        return result;
    }

    public void SubAllBuffs()
    {
        // Reverses each listed buff's stat changes and then empties the list; ElementType is left
        // as it was.
        for (int i = 0; i < this.GunBufferList.Count; ++i)
        {
            int buffID = this.GunBufferList[i];
            SubBuffToGun(buffID);
        }
        this.GunBufferList.Clear();
    }

    public void AddBuffs(int[] buffs) 
    {
        for (int i = 0; i < buffs.Length; ++i)
        {
            int buffid = buffs[i];
            // IDs of 0 or below are skipped, so a 0 from a drop roll that found nothing adds no
            // buff.
            if (buffid > 0)
            {
                this.GunBufferList.Add(buffid);
                // Only element attack buff types change ElementType, so with several of them in
                // the array the last one wins.
                SetElementType(buffid);
            }
        }
        // Walks the whole list after the additions, so it applies every entry in GunBufferList at
        // that point, including entries that were there before this call.
        for (int i = 0; i < this.GunBufferList.Count; ++i)
        {
            int buffID = this.GunBufferList[i];
            AddBuffToGun(buffID);
        }
    }

    //给枪添加buffer
    public void AddBuffToGun(int buffID) 
    {
        // Only buffs whose During is 0 change stored stats; any other value makes this method do
        // nothing.
        int during = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "During");
        if (during == 0)
        {
            int buffType = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffType");
            int buffValue = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffValue");
            int buffpercent = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffPercent");
            // BuffType values not listed in the cases leave the gun unchanged.
            switch ((BuffTypes)buffType)
            {
                case BuffTypes.BT_IceAttackRate:
                case BuffTypes.BT_BrunAttackRate:
                case BuffTypes.BT_ThunderAttackRate:
                case BuffTypes.BT_PoisonAttackRate:
                case BuffTypes.BT_WoodAttackRate:
                    //元素伤害增加/削弱
                    SetElementValue(buffType, buffpercent);
                    break;
                case BuffTypes.BT_Attack:
                    //普通攻击力增加
                    if (buffValue > 0)
                    {
                        // A positive BuffValue is a flat bonus; otherwise BuffPercent is used as
                        // ten-thousandths of BaseAttack, as Attack computes.
                        SetAddAttack(buffValue);
                    }
                    else
                    {
                        SetAddAttackPer(buffpercent);
                    }
                    break;
                case BuffTypes.BT_AttackRate:
                    //普通攻速
                    if (buffValue > 0)
                    {
                        // Same flat-or-percent choice as for attack; AttackRate subtracts these,
                        // so a flat 100 on a base of 1000 gives 900.
                        SetAddAttackRate(buffValue);
                    }
                    else
                    {
                        SetAddAttackRatePer(buffpercent);
                    }
                    break;
                case BuffTypes.BT_CritRate:
                    //暴击率
                    if (buffpercent > 0)
                    {
                        // A zero or negative BuffPercent adds nothing here, and SubBuffToGun skips
                        // the same case, so the pair stays balanced.
                        SetAddCritRate(buffpercent);
                    }
                    break;
            }
            
        }
    }

    //减去枪buffer
    public void SubBuffToGun(int buffID) 
    {
        // Mirrors AddBuffToGun with every amount negated, so removing a buff that was added
        // restores the same fields, as long as its table row has not changed in between.
        int during = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "During");
        if (during == 0)
        {
            int buffType = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffType");
            int buffValue = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffValue");
            int buffpercent = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffPercent");
            switch ((BuffTypes)buffType)
            {
                case BuffTypes.BT_IceAttackRate:
                case BuffTypes.BT_BrunAttackRate:
                case BuffTypes.BT_ThunderAttackRate:
                case BuffTypes.BT_PoisonAttackRate:
                case BuffTypes.BT_WoodAttackRate:
                    //元素伤害增加/削弱
                    SetElementValue(buffType, -buffpercent);
                    break;
                case BuffTypes.BT_Attack:
                    //普通攻击力增加
                    if (buffValue > 0)
                    {
                        SetAddAttack(-buffValue);
                    }
                    else
                    {
                        SetAddAttackPer(-buffpercent);
                    }
                    break;
                case BuffTypes.BT_AttackRate:
                    //普通攻速
                    if (buffValue > 0)
                    {
                        SetAddAttackRate(-buffValue);
                    }
                    else
                    {
                        SetAddAttackRatePer(-buffpercent);
                    }
                    break;
                case BuffTypes.BT_CritRate:
                    //暴击率
                    if (buffpercent > 0)
                    {
                        SetAddCritRate(-buffpercent);
                    }
                    break;
            }
        }
    }

    //是否暴击 
    public bool GetCrit()
    {
        // Range(0, 10000) on ints yields 0 to 9999, so CritRate 2500 crits on 2500 of 10000 rolls;
        // 10000 or more always crits, and 0 or less never does.
        int rate = UnityEngine.Random.Range(0, 10000);
        if (rate < CritRate)
        {
            return true;
        }
        return false; 
    }
    //获取元素攻击
    public int GetElementBuff() 
    {
        int result = 0;
        if (ElementType > 0)
        {
            int rate = UnityEngine.Random.Range(0, 10000);
            if (rate < ElementRateValue)
            {
                // Returns the first buff in GunBufferList whose BuffType equals ElementType, or 0
                // if the roll succeeds but no listed buff matches.
                for (int i = 0, count = GunBufferList.Count; i < count; ++i)
                {
                    int buffID = GunBufferList[i];
                    int buffType = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffType");
                    if (buffType == ElementType)
                    {
                        result = buffID;
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Ignored when skillID is 0 or less. SET_Me and SET_Cannon skills buff this gun right away;
    /// SET_All and SET_Cannon reach the other slotted guns right away if this gun is equipped,
    /// else through EquipGun.
    /// </summary>
    public void StudySkill(int skillID) 
    {
        if (skillID > 0)
        {
            this.SkillList.Add(skillID);
            int effect_type = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "EffectType");
            int buff_id = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "BuffID");
            //自己加攻击力buff
            if (effect_type == (int)SkillEffectTypes.SET_Me || effect_type == (int)SkillEffectTypes.SET_Cannon)
            {
                AddBuffToGun(buff_id);
            }
            else if (effect_type == (int)SkillEffectTypes.SET_All && SlotIndex > 0)
            {
                // Walks slots 1 to 5 except its own, so this gun gets nothing from its own SET_All
                // skill; SetSkillToSlot skips slots where PlayerManager returns no gun.
                for (int n = 1; n <= 5; ++n)
                {
                    if (SlotIndex != n)
                    {
                        SetSkillToSlot(n, buff_id, true);
                    }
                }
            }
            // This is a separate if, so a SET_Cannon skill buffs this gun above and also reaches
            // the listed guns here; this gun's own ID is skipped so that buff is not applied to it
            // a second time.
            if (effect_type == (int)SkillEffectTypes.SET_Cannon && SlotIndex > 0)
            {
                string gunList = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "GunGroups");
                string[] gunarray = gunList.Split(';');
                for (int j = 0; j < gunarray.Length; ++j)
                {
                    // GunGroups must hold only integers split by ';'. An empty entry, such as one
                    // left by a trailing ';', makes Convert.ToInt32 throw FormatException.
                    int group_gun_id = Convert.ToInt32(gunarray[j]);
                    if (group_gun_id != ID)
                    {
                        // SetSkillToGun only buffs guns that PlayerManager returns with SlotIndex
                        // above 0, so unequipped guns in the group get nothing now.
                        SetSkillToGun(group_gun_id, buff_id, true);
                    }
                }
            }
            //是否转换枪
            int gun_id = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "GunID");
            if (gun_id > 0)
            {
                // Converting keeps level, slot, buffs and skills but reloads base attack rate and
                // base attack for the new ID at the current level.
                this.ID = gun_id;
                this.BaseAttackRate = DataManager.GunPipeDB.GetDataByNameByID<int>(ID, "AttackRate");
                int quality = DataManager.ItemDB.GetDataByNameByID<int>(ID, "Quality");
                this.BaseAttack = DataManager.CannonLevelDB.GetDataByNameByID<int>(CurLevel, string.Format("Attack{0}", quality));
            }
            //是否升级主动技能
            int manualSkillID = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "SkillID");
            if (manualSkillID > 0)
            {
                // A SkillID of 0 or less keeps the current manual skill.
                this.ManualSkillID = manualSkillID;
            }
        }
    }

    public int Attack
    {
        get
        {
            // The percent is in ten-thousandths of BaseAttack and is rounded by Convert.ToInt32.
            // For example, base 200, AddAttack 30 and AddAttackPer 1500 give 200 + 30 + 30 = 260.
            return BaseAttack + AddAttack + Convert.ToInt32(BaseAttack * (AddAttackPer * 0.0001f));
        }
    }

    public int AttackRate
    {
        get
        {
            // Same units as Attack, but subtracted. For example, base 1000, AddAttackRate 100 and
            // AddAttackRatePer 2000 give 1000 - 100 - 200 = 700; with 5000 instead the result
            // would be 400, which is raised to the 600 floor.
            int rate = BaseAttackRate - AddAttackRate - Convert.ToInt32(BaseAttackRate * (AddAttackRatePer * 0.0001f));
            if (rate < 600)
            {
                rate = 600;
            }
            return rate;
        }
    }

    /// <summary>
    /// 攻击速度字符串
    /// </summary>
    public string AttackRateStr
    {
        get
        {
            string rateStr = string.Empty;
            int rate = this.AttackRate;
            // Maps AttackRate to one of five display texts by the upper bounds 500, 800, 1200 and
            // 1500; anything above 1500 takes the last text.
            if (rate <= 500)
            {
                rateStr = DataManager.GetDocText(127);
            }
            else if (rate <= 800)
            {
                rateStr = DataManager.GetDocText(128);
            }
            else if (rate <= 1200)
            {
                rateStr = DataManager.GetDocText(129);
            }
            else if (rate <= 1500)
            {
                rateStr = DataManager.GetDocText(130);
            }
            else
            {
                rateStr = DataManager.GetDocText(131);
            }
            return rateStr;
        }
    }
    /// <summary>
    /// 装备枪
    /// </summary>
    /// <param name="index"></param>
    public void EquipGun(int index)
    {
        //给其他枪加技能
        AddSkillToOther(index, true);
        //自己的技能属性加上
        AddOtherSkillToMe(index, true);
    }
    /// <summary>
    /// 卸下枪
    /// </summary>
    /// <param name="index"></param>
    public void UnEquipGun(int index)
    {
        //其他枪的技能属性减去
        AddSkillToOther(index, false);
        //自己的技能属性减去
        AddOtherSkillToMe(index, false);
    }
    /// <summary>
    /// 给其他枪加技能
    /// </summary>
    /// <param name="addFlag"></param>
    private void AddSkillToOther(int index, bool addFlag) 
    {
        // Slots 1 to 5, as in StudySkill; index is the slot being equipped or left, so that slot
        // is skipped.
        int gunMaxCount = 5;
        // addFlag true adds and false subtracts the same buff, so EquipGun and UnEquipGun with the
        // same index undo each other as long as the other slots hold the same guns.
        for (int i = 0, count = SkillList.Count; i < count; ++i)
        {
            int skillID = SkillList[i];
            int effect_type = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "EffectType");
            int buff_id = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "BuffID");
            // SET_Me skills match no case here; StudySkill applies their buff to this gun alone.
            switch ((SkillEffectTypes)effect_type)
            {
                case SkillEffectTypes.SET_All:
                    for (int n = 1; n <= gunMaxCount; ++n)
                    {
                        if (index != n)
                        {
                            SetSkillToSlot(n, buff_id, addFlag);
                        }
                    }
                    break;
                // SetSkillToGun reaches only listed guns whose SlotIndex is above 0; the same
                // GunGroups format rule as in StudySkill applies.
                case SkillEffectTypes.SET_Cannon:
                    string gunList = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "GunGroups");
                    string[] gunarray = gunList.Split(';');
                    for (int j = 0; j < gunarray.Length; ++j)
                    {
                        int gun_id = Convert.ToInt32(gunarray[j]);
                        SetSkillToGun(gun_id, buff_id, addFlag);
                    }
                    break;
            }
        }
    }

    //装备上的枪
    private void SetSkillToSlot(int slotIndex, int buffID, bool flag) 
    {
        GunModel gun = Singleton<PlayerManager>.Instance.GetGunBySlotIndex(slotIndex);
        if (gun != null)
        {
            if (flag)
            {
                gun.AddBuffToGun(buffID);
            }
            else
            {
                gun.SubBuffToGun(buffID);
            }
        }
    }

    //非装备上的枪
    private void SetSkillToGun(int gunID, int buffID, bool flag)
    {
        GunModel gun = Singleton<PlayerManager>.Instance.GetGunByID(gunID);
        // Only guns with SlotIndex above 0 are changed, so unequipped guns never take another
        // gun's skill buff from here.
        if (gun != null && gun.SlotIndex > 0)
        {
            if (flag)
            {
                gun.AddBuffToGun(buffID);
            }
            else
            {
                gun.SubBuffToGun(buffID);
            }
        }
    }

    //本来就有的技能
    private void AddOtherSkillToMe(int index, bool addFlag) 
    {
        // Pulls buffs onto this gun from the skills of guns in slots 1 to 5 other than index,
        // which is this gun's own target slot.
        int gunMaxCount = 5;
        for (int i = 1; i <= gunMaxCount; ++i)
        {
            if (i == index) continue;
            GunModel gun = Singleton<PlayerManager>.Instance.GetGunBySlotIndex(i);
            if (gun != null)
            {
                for (int j = 0; j < gun.SkillList.Count; ++j)
                {
                    int skillID = gun.SkillList[j];
                    int effect_type = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "EffectType");
                    int buff_id = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "BuffID");
                    //给自己加攻击力buff
                    switch ((SkillEffectTypes)effect_type)
                    {
                        case SkillEffectTypes.SET_All:
                            if (addFlag)
                            {
                                AddBuffToGun(buff_id);
                            }
                            else
                            {
                                SubBuffToGun(buff_id);
                            }
                            break;
                        case SkillEffectTypes.SET_Cannon:
                            string gunList = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "GunGroups");
                            string[] gunarray = gunList.Split(';');
                            for (int k = 0; k < gunarray.Length; ++k)
                            {
                                int gun_id = Convert.ToInt32(gunarray[k]);
                                // A SET_Cannon skill applies only if this gun's ID appears in its
                                // GunGroups; an ID listed twice applies the buff twice.
                                if (this.ID == gun_id)
                                {
                                    if (addFlag)
                                    {
                                        AddBuffToGun(buff_id);
                                    }
                                    else
                                    {
                                        SubBuffToGun(buff_id);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each setter adds its argument rather than assigning it, so SubBuffToGun undoes a buff by
    /// passing the negated amount.
    /// </summary>
    public void SetAddAttack(int number) 
    {
        this.AddAttack += number;
    }

    public void SetAddAttackPer(int number)
    {
        this.AddAttackPer += number;
    }

    public void SetAddCritRate(int number) 
    {
        this.CritRate += number;
    }

    public void SetAddAttackRate(int number) 
    {
        this.AddAttackRate += number;
    }

    public void SetAddAttackRatePer(int number) 
    {
        this.AddAttackRatePer += number;
    }

    public void SetElementValue(int type, int percent) 
    {
        // Applies only when the rate buff's type minus 10 equals the stored ElementType, which
        // SetElementType set from an element attack buff; rate buffs for other elements are
        // ignored.
        if (this.ElementType == type - 10)
        {
            this.ElementRateValue += percent;
        }
    }
    public void SetElementType(int buffID) 
    {
        int buffType = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffType");
        switch ((BuffTypes)buffType)
        {
            case BuffTypes.BT_IceAttack:
            case BuffTypes.BT_BrunAttack:
            case BuffTypes.BT_ThunderAttack:
            case BuffTypes.BT_PoisonAttack:
            case BuffTypes.BT_WoodAttack:
                this.ElementType = buffType;
                break;
        }
    }

    public void LevelUp() 
    {
        this.CurLevel++;
        // BaseAttack is reloaded for the new level, while the modifiers added by buffs are kept as
        // they are.
        int quality = DataManager.ItemDB.GetDataByNameByID<int>(ID, "Quality");
        this.BaseAttack = DataManager.CannonLevelDB.GetDataByNameByID<int>(CurLevel, string.Format("Attack{0}", quality));
        int open_buffLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(ID, "OpenBuffLevel");
        if (this.CurLevel >= open_buffLevel && this.GunBufferList.Count == 0)
        {
        }
    }
}

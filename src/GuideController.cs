/*
 * Decides which tutorial step appears and when. Awake subscribes handlers to game events on the
 * shared delegate manager, and OnDestroy removes them again. Most handlers scan the guide table by
 * row and pick the first row whose trigger type matches the event, whose condition holds and which
 * the player has not yet passed. The chosen row goes to ShowGuide, which instantiates the prefab
 * for its guide type under m_GuideParent and calls that controller's SetData. PopUp is the path
 * for one specific requested ID, checking that ID's own trigger condition. Passed steps are
 * recorded through PlayerManager, for example by GuideClickController, and read back here with
 * IsPassGuideID.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideController : MonoBehaviour
{
    /// <summary>
    /// One prefab per guide type handled by ShowGuide; the Blank and Story types are loaded from
    /// Resources instead of from fields.
    /// </summary>
    public GameObject m_GuideAvatarPrefab;
    public GameObject m_GuideClickPrefab;
    public GameObject m_GuideTouchPrefab;
    public GameObject m_GuideDoublePrefab;
    public GameObject m_GuideImagePrefab;
    public GameObject m_InputPrefab;
    /// <summary>
    /// Parent transform under which every guide prefab is created.
    /// </summary>
    public Transform m_GuideParent;

    /// <summary>
    /// Every handler added here has a matching removal in OnDestroy; the two lists must stay in
    /// step so the singleton holds no delegates of a destroyed controller.
    /// </summary>
    void Awake()
    {
        InitPrefab();

        Singleton<DelegetManager>.Instance.GuidePopUp += HandleGuidePopUp;
        Singleton<DelegetManager>.Instance.GunLevelUp += HandleGunLevelUp;
        Singleton<DelegetManager>.Instance.StudySkill += HandleStudySkill;
        Singleton<DelegetManager>.Instance.PassWave += HandlePassWave;
        Singleton<DelegetManager>.Instance.PassBossWave += HandlePassBossWave;
        Singleton<DelegetManager>.Instance.BuyGun += HandleBuyGun;
        Singleton<DelegetManager>.Instance.EnterMapScene += HandleEnterMapScene;
        Singleton<DelegetManager>.Instance.PopEnterBattle += HandlePopEnterBattle;
        Singleton<DelegetManager>.Instance.EnterBattleScene += HandleEnterBattleScene;
        Singleton<DelegetManager>.Instance.MonsterInvincible += HandleMonsterInvincible;
        Singleton<DelegetManager>.Instance.GunLevelUpGuide += HandleGunLevelUpGuide;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.GuidePopUp -= HandleGuidePopUp;
        Singleton<DelegetManager>.Instance.GunLevelUp -= HandleGunLevelUp;
        Singleton<DelegetManager>.Instance.StudySkill -= HandleStudySkill;
        Singleton<DelegetManager>.Instance.PassWave -= HandlePassWave;
        Singleton<DelegetManager>.Instance.PassBossWave -= HandlePassBossWave;
        Singleton<DelegetManager>.Instance.BuyGun -= HandleBuyGun;
        Singleton<DelegetManager>.Instance.EnterMapScene -= HandleEnterMapScene;
        Singleton<DelegetManager>.Instance.PopEnterBattle -= HandlePopEnterBattle;
        Singleton<DelegetManager>.Instance.EnterBattleScene -= HandleEnterBattleScene;
        Singleton<DelegetManager>.Instance.MonsterInvincible -= HandleMonsterInvincible;
        Singleton<DelegetManager>.Instance.GunLevelUpGuide -= HandleGunLevelUpGuide;
    }
    private void InitPrefab()
    {

    }

    /// <summary>
    /// Receives explicit guide requests, such as the next step chained by GuideClickController;
    /// PopUp's result is ignored here.
    /// </summary>
    private void HandleGuidePopUp(int guideID)
    {
        PopUp(guideID);
    }

    /// <summary>
    /// Returns true only when the guide was shown; an already passed ID returns false at once.
    /// Scene, enter-battle and double-click triggers show unconditionally. Wave, gun-level, six-gun
    /// and unlock-skill triggers check their condition first. Any trigger type without a case here,
    /// such as GTT_GunLevelUp, shows nothing.
    /// </summary>
    private bool PopUp(int guideID)
    {
        bool isPopUp = false;
        if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
        {
            List<GunModel> gunList = Singleton<PlayerManager>.Instance.GunPackage;
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            switch (trigerType)
            {
                case GuideTrigerTypes.GTT_None:
                    ShowGuide(guideID);
                    isPopUp = true;
                    break;
                case GuideTrigerTypes.GTT_MapScene:
                    ShowGuide(guideID);
                    isPopUp = true;
                    break;
                case GuideTrigerTypes.GTT_BattleScene:
                    ShowGuide(guideID);
                    isPopUp = true;
                    break;
                case GuideTrigerTypes.GTT_WaveID:
                    {
                        int triggerWaveID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");
                        // ConditionParam must be positive and that wave already passed.
                        if (triggerWaveID > 0 && Singleton<PlayerManager>.Instance.PassWave(triggerWaveID))
                        {
                            ShowGuide(guideID);
                            isPopUp = true;
                        }
                        
                    }
                    break;
                case GuideTrigerTypes.GTT_GunLevel:
                    {
                        int gunLevel = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");
                        // Uses at-least, not equality. Example: ConditionParam 3 and guns at
                        // levels 1 and 4 show the guide on the second gun, then stop the loop.
                        for (int i = 0; i < gunList.Count; ++i)
                        {
                            GunModel gunData = gunList[i];
                            if (gunData.CurLevel >= gunLevel)
                            {
                                ShowGuide(guideID);
                                isPopUp = true;
                                break;
                            }
                        }
                    }
                    break;
                case GuideTrigerTypes.GTT_SixGun:
                    {
                        // More than five guns, so six or more qualify.
                        if (gunList.Count > 5)
                        {
                            ShowGuide(guideID);
                            isPopUp = true;
                        }
                    }
                    break;
                case GuideTrigerTypes.GTT_UnlockSkill:
                    {
                        for (int i = 0; i < gunList.Count; ++i)
                        {
                            GunModel gunData = gunList[i];
                            if (gunData.ManualSkillID > 0)
                            {
                                ShowGuide(guideID);
                                isPopUp = true;
                                break;
                            }
                        }
                    }
                    break;
                case GuideTrigerTypes.GTT_EnterBattle:
                    {
                        ShowGuide(guideID);
                        isPopUp = true;
                    }
                    break;
                case GuideTrigerTypes.GTT_DoubleClick:
                    {
                        ShowGuide(guideID);
                        isPopUp = true;
                    }
                    break;
                    
            }
        }
        return isPopUp;
    }

    /// <summary>
    /// Creates the guide but does not mark it passed; that is left to the created controller. ID 4
    /// is handled separately: it creates the input prefab only when that prefab is set and the
    /// player has no user name, and otherwise creates nothing.
    /// </summary>
    private void ShowGuide(int guideID)
    {
        if (guideID == 4)
        {
            if (m_InputPrefab != null && string.IsNullOrEmpty(Singleton<PlayerManager>.Instance.UserName))
            {
                Utils.CreatePrefab(m_InputPrefab, m_GuideParent);
            }
        }
        else
        {
            GameObject go = null;
            // The row's GuideType picks the prefab and controller. Each case instantiates, fetches
            // the controller and calls SetData; a type without a case creates nothing.
            GuideTypes guideType = (GuideTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "GuideType");
            switch (guideType)
            {
                case GuideTypes.GT_Normal:
                    {
                            go = Utils.CreatePrefab(m_GuideClickPrefab, m_GuideParent);
                            GuideClickController gcc = go.GetComponent<GuideClickController>();
                            gcc.SetData(guideID);
                    }
                    break;
                case GuideTypes.GT_Animation:
                    {
                            go = Utils.CreatePrefab(m_GuideAvatarPrefab, m_GuideParent);
                            GuideAvatarController gac = go.GetComponent<GuideAvatarController>();
                            gac.SetData(guideID);
                    }
                    break;
                case GuideTypes.GT_Touch:
                    {
                        go = Utils.CreatePrefab(m_GuideTouchPrefab, m_GuideParent);
                        GuideTouchController gtc = go.GetComponent<GuideTouchController>();
                        gtc.SetData(guideID);
                    }
                    break;
                case GuideTypes.GT_DoubleClick:
                    {
                        go = Utils.CreatePrefab(m_GuideDoublePrefab, m_GuideParent);
                        GuideDoubleController gdc = go.GetComponent<GuideDoubleController>();
                        gdc.SetData(guideID);
                    }
                    break;
                case GuideTypes.GT_UIImage:
                    {
                        go = Utils.CreatePrefab(m_GuideImagePrefab, m_GuideParent);
                        GuideImageController gic = go.GetComponent<GuideImageController>();
                        gic.SetData(guideID);
                    }
                    break;
                case GuideTypes.GT_Blank:
                    {
                        // Loaded from Resources on every call rather than cached in a field.
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/Guide/GuideBlank");
                        go = Utils.CreatePrefab(prefab, m_GuideParent);
                        GuideBlankController gbc = go.GetComponent<GuideBlankController>();
                        gbc.SetData(guideID);
                    }
                    break;
                case GuideTypes.GT_Story:
                    {
                        GameObject prefab = Resources.Load<GameObject>("Prefabs/Guide/GuideStory");
                        go = Utils.CreatePrefab(prefab, m_GuideParent);
                        GuideStoryController gsc = go.GetComponent<GuideStoryController>();
                        gsc.SetData(guideID);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Matches the new level exactly, unlike PopUp's at-least check. Example: ConditionParam 5
    /// fires on reaching level 5 but not on reaching 6. As in the other scans, rows are visited in
    /// table order and only the first eligible one is shown.
    /// </summary>
    private void HandleGunLevelUp(int level)
    {
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            if (trigerType == GuideTrigerTypes.GTT_GunLevel)
            {
                int triggerLevel = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");
                if (level == triggerLevel && !Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                {
                    ShowGuide(guideID);
                    break;
                }
            }
        }
    }

    private void HandleStudySkill(int gunID, int skillID, int newGunID)
    {
        // The learned skill's SkillID comes from the skill table; only a positive value shows the
        // first unpassed unlock-skill guide.
        int manualSkillID = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "SkillID");
        if (manualSkillID > 0)
        {
            int guideCnt = DataManager.GuideDB.GetDataCount();
            for (int i = 0; i < guideCnt; ++i)
            {
                int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
                GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
                if (trigerType == GuideTrigerTypes.GTT_UnlockSkill && !Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                {
                    ShowGuide(guideID);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Wave guides fire when the highest passed wave equals their ConditionParam. After an
    /// Animation or UIImage guide, continuing the battle is not triggered here. Otherwise,
    /// including when no guide matched, the battle continues immediately.
    /// </summary>
    private void HandlePassWave()
    {
        bool needContinueBattle = true;
        int curPassMaxWaveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            if (trigerType == GuideTrigerTypes.GTT_WaveID)
            {
                int triggerWaveID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");
                if (curPassMaxWaveID == triggerWaveID && !Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                {
                    GuideTypes guideType = (GuideTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "GuideType");
                    if (guideType == GuideTypes.GT_Animation || guideType == GuideTypes.GT_UIImage)
                    {
                        needContinueBattle = false;
                    }
                    ShowGuide(guideID);
                    break;
                }
            }
        }

        if (needContinueBattle)
        {
            DelegetManager.DoContinueBattle();
        }
    }

    /// <summary>
    /// Same scan as HandlePassWave, but it decides by the row's StoryAction: a non-empty value
    /// holds the boss battle, anything else continues it at once.
    /// </summary>
    private void HandlePassBossWave()
    {
        bool needContinueBattle = true;
        int curPassMaxWaveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            if (trigerType == GuideTrigerTypes.GTT_WaveID)
            {
                int triggerWaveID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");
                if (curPassMaxWaveID == triggerWaveID && !Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                {
                    string storyAction = DataManager.GuideDB.GetDataByNameByID<string>(guideID, "StoryAction");
                    if (!string.IsNullOrEmpty(storyAction))
                    {
                        needContinueBattle = false;
                    }
                    ShowGuide(guideID);
                    break;
                }
            }
        }

        if (needContinueBattle)
        {
            DelegetManager.DoContinueBossBattle();
        }
    }

    private void HandleBuyGun()
    {
        int gunCnt = Singleton<PlayerManager>.Instance.GunPackage.Count;
        // Exactly six guns, so buying a seventh gun does not trigger this scan, while PopUp
        // accepts more than five.
        if (gunCnt == 6)
        {
            int guideCnt = DataManager.GuideDB.GetDataCount();
            for (int i = 0; i < guideCnt; ++i)
            {
                int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
                GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
                if (trigerType == GuideTrigerTypes.GTT_SixGun && !Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                {
                    ShowGuide(guideID);
                    break;
                }
            }
        }
    }

    private void HandleEnterMapScene()
    {
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            if (trigerType == GuideTrigerTypes.GTT_MapScene)
            {
                // ConditionParam 0 means no prerequisite. Otherwise it is a guide ID that must
                // already be passed: a row with ConditionParam 12 appears only after guide 12.
                int needPassGuideID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");//判断前置的引导是否完成
                if (needPassGuideID == 0)
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
                else
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID) && Singleton<PlayerManager>.Instance.IsPassGuideID(needPassGuideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
            }
        }
    }

    private void HandleEnterBattleScene()
    {
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            // Scene-entry and wave guides are checked in the same loop, so whichever eligible row
            // comes first in the table is the one shown.
            if (trigerType == GuideTrigerTypes.GTT_BattleScene)
            {
                int needPassGuideID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");//判断前置的引导是否完成
                if (needPassGuideID == 0)
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
                else
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID) && Singleton<PlayerManager>.Instance.IsPassGuideID(needPassGuideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
            }
            if (trigerType == GuideTrigerTypes.GTT_WaveID)
            {
                int triggerWaveID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");
                // Unlike HandlePassWave, any wave already passed qualifies, not only the newest
                // one.
                if (Singleton<PlayerManager>.Instance.PassWave(triggerWaveID)  && !Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                {
                    ShowGuide(guideID);
                    break;
                }
            }
        }
    }

    private void HandlePopEnterBattle()
    {
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            // Opening the enter-battle pop-up serves GTT_EnterBattle rows with the same
            // prerequisite rule as the scene scans.
            if (trigerType == GuideTrigerTypes.GTT_EnterBattle)
            {
                int needPassGuideID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");//判断前置的引导是否完成
                if (needPassGuideID == 0)
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
                else
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID) && Singleton<PlayerManager>.Instance.IsPassGuideID(needPassGuideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
            }
        }
    }
    
    private void HandleMonsterInvincible()
    {
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            // The monster-invincible event serves rows whose trigger type is GTT_DoubleClick,
            // again with the prerequisite rule.
            if (trigerType == GuideTrigerTypes.GTT_DoubleClick)
            {
                int needPassGuideID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");//判断前置的引导是否完成
                if (needPassGuideID == 0)
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
                else
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID) && Singleton<PlayerManager>.Instance.IsPassGuideID(needPassGuideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
            }
        }
    }

    private void HandleGunLevelUpGuide()
    {
        int guideCnt = DataManager.GuideDB.GetDataCount();
        for (int i = 0; i < guideCnt; ++i)
        {
            int guideID = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");
            GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(guideID, "TrigerCondition");
            if (trigerType == GuideTrigerTypes.GTT_GunLevelUp)
            {
                // When CheckGuideGunLevelUp returns true at the first GTT_GunLevelUp row, the
                // whole scan stops and no guide is shown.
                if (Singleton<PlayerManager>.Instance.CheckGuideGunLevelUp())
                {
                    break;
                }

                int needPassGuideID = DataManager.GuideDB.GetDataByNameByID<int>(guideID, "ConditionParam");//判断前置的引导是否完成
                if (needPassGuideID == 0)
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
                else
                {
                    if (!Singleton<PlayerManager>.Instance.IsPassGuideID(guideID) && Singleton<PlayerManager>.Instance.IsPassGuideID(needPassGuideID))
                    {
                        ShowGuide(guideID);
                        break;
                    }
                }
            }
        }
    }
}

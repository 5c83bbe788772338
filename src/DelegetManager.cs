/*
 * Acts as one central message hub. Each delegate type and event pair declares a notification, and
 * a matching static Do method raises it on the shared Instance, so a caller needs no reference to
 * the listeners. Listeners attach with += and detach with -= on Instance. Only code inside this
 * class can invoke an event, which is why every raise goes through a Do method. Each Do method
 * skips the call when the event field is null, meaning no subscribers. Otherwise it runs every
 * attached handler synchronously, in subscription order, with the caller's arguments unchanged.
 * Nothing is queued or replayed, so a listener must be attached before the matching Do call to
 * receive it.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Instance is used unqualified by the static Do methods and is not declared here, so it comes from
/// the Singleton&lt;DelegetManager&gt; base. All events live on that one object, so raisers and
/// subscribers must reach the same Instance for a message to arrive.
/// </summary>
public class DelegetManager : Singleton<DelegetManager>
{
    /// <summary>
    /// The event below is a multicast field that stays null until the first handler is added with
    /// +=. DoLoadingDataComplete treats that null as meaning there is no listener.
    /// </summary>
    public delegate void OnLoadingDataComplete();
    /// <summary>
    /// Because it is declared with the event keyword, other classes may only add or remove
    /// handlers. Only this class can invoke it, which is the reason DoLoadingDataComplete exists.
    /// </summary>
    public event OnLoadingDataComplete LoadingDataComplete;

    /// <summary>
    /// Carries one int, which DoClickTabBtn hands to every handler without any range check.
    /// </summary>
    public delegate void OnClickTabBtn(int index);
    public event OnClickTabBtn ClickTabBtn;

    /// <summary>
    /// Five of the six parameters are int, so swapping two of them in a handler or in
    /// DoGridSequenceData still compiles but delivers values to the wrong parameter. Keep the
    /// delegate, the Do method and all handlers in the same order.
    /// </summary>
    public delegate void OnGridSequenceData(int toIndex,int toNumber,bool toScale,int lockType,int lockNumber,int lockTime);
    public event OnGridSequenceData GridSequenceData;

    /// <summary>
    /// Passes the MonsterController reference itself, so every handler of one raise sees the same
    /// object. A change one handler makes to it is visible to handlers that run after it.
    /// </summary>
    public delegate void OnMonsterDead(MonsterController mc);
    public event OnMonsterDead MonsterDead;

    /// <summary>
    /// Vector3 is a struct and is copied into each handler call. The Bullet is a reference shared
    /// by all handlers of one raise.
    /// </summary>
    public delegate void OnShootBullet(Vector3 pos,Bullet b);
    public event OnShootBullet ShootBullet;

    /// <summary>
    /// Same shape as OnShootBullet plus a target. A null target is not rejected here and reaches
    /// handlers as null.
    /// </summary>
    public delegate void OnShootMissile(Vector3 pos, Bullet b,MonsterController target);
    public event OnShootMissile ShootMissile;

    /// <summary>
    /// The ShootTypes value is forwarded as given, including any value a caller produced by casting
    /// an int.
    /// </summary>
    public delegate void OnShootCurveBullet(AttackController cannon, Bullet b, MonsterController target, ShootTypes type);
    public event OnShootCurveBullet ShootCurveBullet;

    /// <summary>
    /// The parameter order here is cannon, target, bullet, id. The curve and lightning delegates
    /// instead put the Bullet second, so copy call sites with care.
    /// </summary>
    public delegate void OnShootTrapBullet(AttackController cannon, MonsterController to, Bullet bullet,int trapID);
    public event OnShootTrapBullet ShootTrapBullet;

    /// <summary>
    /// Extends the cannon, bullet, target shape with a Vector3 offset that is copied per handler
    /// call.
    /// </summary>
    public delegate void OnShootLightning(AttackController cannon, Bullet b, MonsterController target, Vector3 offset);
    public event OnShootLightning ShootLightning;

    /// <summary>
    /// This event is raised by DoBulletBoomSputter, whose name does not match the event's. Search
    /// for that method when tracing who fires ShootBulletSputter.
    /// </summary>
    public delegate void OnShootBulletSputter(int radius, int buffID, Vector3 center, int attack, string attackEffect);
    public event OnShootBulletSputter ShootBulletSputter;

    /// <summary>
    /// Two reference arguments, bullet then target, passed to handlers in that order.
    /// </summary>
    public delegate void OnLightningChain(Bullet bullet, MonsterController target);
    public event OnLightningChain LightningChain;

    /// <summary>
    /// Only an int index is carried. This class keeps no grid state and never checks index against
    /// any size.
    /// </summary>
    public delegate void OnClearGrid(int index);
    public event OnClearGrid ClearGrid;

    /// <summary>
    /// The isUsed flag and number are forwarded exactly as the caller passes them.
    /// </summary>
    public delegate void OnScaleGrid(int index,int number,bool isUsed);
    public event OnScaleGrid ScaleGrid;

    /// <summary>
    /// Like the other parameterless events, GameOver carries no data. Handlers must read any state
    /// they need at the moment it fires.
    /// </summary>
    public delegate void OnGameOver();
    public event OnGameOver GameOver;

    /// <summary>
    /// Signals a change without the new amount. Each handler reads the value itself when it runs.
    /// </summary>
    public delegate void OnGoldUpdate();
    public event OnGoldUpdate GoldUpdate;

    public delegate void OnSumAttackUpdate();
    public event OnSumAttackUpdate SumAttackUpdate;

    /// <summary>
    /// Carries one int id and performs no lookup or validation of it.
    /// </summary>
    public delegate void OnCloseAttackArea(int cannonID);
    public event OnCloseAttackArea CloseAttackArea;

    /// <summary>
    /// Three ints in the order gunID, skillID, newGunID. Nothing in this class relates newGunID to
    /// gunID.
    /// </summary>
    public delegate void OnStudySkill(int gunID,int skillID,int newGunID);
    public event OnStudySkill StudySkill;

    public delegate void OnCostTrainNum();
    public event OnCostTrainNum CostTrainNum;

    /// <summary>
    /// Parameterless, like GoldUpdate. No value travels with the notification.
    /// </summary>
    public delegate void OnDiamondUpdate();
    public event OnDiamondUpdate DiamondUpdate;

    public delegate void OnOpenCashUI();
    public event OnOpenCashUI OpenCashUI;

    /// <summary>
    /// The message string goes through unfiltered, so a null msg reaches every handler as null.
    /// </summary>
    public delegate void OnShowShopAlert(string msg);
    public event OnShowShopAlert ShowShopAlert;

    /// <summary>
    /// Same signature as OnShowShopAlert but a separate delegate type and event. Raising one never
    /// runs the other's handlers.
    /// </summary>
    public delegate void OnShowSingleAlert(string msg);
    public event OnShowSingleAlert ShowSingleAlert;

    /// <summary>
    /// The bool is forwarded as given. Both true and false raise the same event to the same
    /// handlers.
    /// </summary>
    public delegate void OnClearMonster(bool flag);
    public event OnClearMonster ClearMonster;

    public delegate void OnExchangePointUpdate();
    public event OnExchangePointUpdate ExchangePointUpdate;

    /// <summary>
    /// Takes only attackNum and a start position. The wood and ice variants below insert unlockTime
    /// between them.
    /// </summary>
    public delegate void OnMonsterClearAttack(int attackNum,Vector3 startPos);
    public event OnMonsterClearAttack MonsterClearAttack;
    
    /// <summary>
    /// Parameter order is attackNum, unlockTime, startPos, which is the same as OnMonsterIceAttack.
    /// </summary>
    public delegate void OnMonsterWoodAttack(int attackNum, int unlockTime, Vector3 startPos);
    public event OnMonsterWoodAttack MonsterWoodAttack;

    public delegate void OnMonsterIceAttack(int attackNum, int unlockTime, Vector3 startPos);
    public event OnMonsterIceAttack MonsterIceAttack;

    /// <summary>
    /// The only monster attack delegate here without a position argument.
    /// </summary>
    public delegate void OnMonsterEvilAttack(int attackNum);
    public event OnMonsterEvilAttack MonsterEvilAttack;

    /// <summary>
    /// groupID sits in the middle position, where the wood and ice delegates have unlockTime. Both
    /// are int, so a misplaced argument compiles silently.
    /// </summary>
    public delegate void OnMonsterChangeAttack(int attackNum, int groupID, Vector3 startPos);
    public event OnMonsterChangeAttack MonsterChangeAttack;

    /// <summary>
    /// The single int is handed to handlers as is.
    /// </summary>
    public delegate void OnCancelMonsterSkill(int number);
    public event OnCancelMonsterSkill CancelMonsterSkill;

    /// <summary>
    /// OnMonsterTreatment, OnMonsterHurt and OnAddBuffToMonster share one signature but are
    /// distinct delegate types. A handler method with that signature can be attached to any of
    /// them, yet each event calls only its own subscribers.
    /// </summary>
    public delegate void OnMonsterTreatment(int buffID, MonsterSkillAttackAreaTypes type, int index);
    public event OnMonsterTreatment MonsterTreatment;

    public delegate void OnMonsterHurt(int buffID,MonsterSkillAttackAreaTypes type, int index);
    public event OnMonsterHurt MonsterHurt;

    public delegate void OnAddBuffToMonster(int buffID,MonsterSkillAttackAreaTypes type, int index);
    public event OnAddBuffToMonster AddBuffToMonster;

    /// <summary>
    /// MonsterSummonBornOffset and the int direct are forwarded untouched along with the copied
    /// bornPos.
    /// </summary>
    public delegate void OnMonsterSummon(int monsterID, Vector3 bornPos, int direct, MonsterSummonBornOffset offset);
    public event OnMonsterSummon MonsterSummon;

    /// <summary>
    /// Shares the int, int, Vector3 shape of the wood and ice attacks, with index in first
    /// position.
    /// </summary>
    public delegate void OnMonsterDestroyCannon(int index, int unlockTime, Vector3 startPos);
    public event OnMonsterDestroyCannon MonsterDestroyCannon;

    /// <summary>
    /// Two building ids in order, current then next.
    /// </summary>
    public delegate void OnBuildingUpdate(int buildingID, int nextBuildID);
    public event OnBuildingUpdate BuildingUpdate;

    public delegate void OnBuildingCreate(int buildingID);
    public event OnBuildingCreate BuildingCreate;

    /// <summary>
    /// The longest signature here, with eight parameters. effect1 and effect2 are both strings at
    /// the end, so swapping them at a call site raises no compile error.
    /// </summary>
    public delegate void OnTrapCreate(int buildingID,Vector3 pos, MonsterPathTypes pathType, int attack, bool crit,int buffid,string effect1,string effect2);
    public event OnTrapCreate TrapCreate;

    /// <summary>
    /// OnUnlockGird and OnUnlockGirdByIndex are separate events. Raising one does not raise the
    /// other, so a listener interested in both must subscribe to each.
    /// </summary>
    public delegate void OnUnlockGird(int type);
    public event OnUnlockGird UnlockGird;

    public delegate void OnUnlockGirdByIndex(int type,int lockIndex);
    public event OnUnlockGirdByIndex UnlockGirdByIndex;

    public delegate void OnSelectLogo(int indexID);
    public event OnSelectLogo SelectLogo;

    public delegate void OnOpenCannonInfo(int cannonID);
    public event OnOpenCannonInfo OpenCannonInfo;

    /// <summary>
    /// Parameter is named gunId here, while neighbouring delegates spell it gunID. The value passes
    /// through the same way.
    /// </summary>
    public delegate void OnChangeGunAvatar(int gunId);
    public event OnChangeGunAvatar ChangeGunAvatar;

    /// <summary>
    /// Four effect events keyed by effectID and monsterIndex follow. Stop takes only the two keys,
    /// Play and Add add an action string and a flag, and StopAdd keeps the action but drops the
    /// flag.
    /// </summary>
    public delegate void OnStopEffect(int effectID, int monsterIndex);
    public event OnStopEffect StopEffect;

    public delegate void OnPlayEffect(int effectID, int monsterIndex, string action, bool flag);
    public event OnPlayEffect PlayEffect;

    /// <summary>
    /// Same signature as OnPlayEffect but an independent event. Handlers of one do not run for the
    /// other.
    /// </summary>
    public delegate void OnAddEffect(int effectID, int monsterIndex, string action, bool flag);
    public event OnAddEffect AddEffect;

    public delegate void OnStopAddEffect(int effectID, int monsterIndex, string action);
    public event OnStopAddEffect StopAddEffect;

    /// <summary>
    /// One int monster index, with its counterpart OnCancelSkillAttack right below.
    /// </summary>
    public delegate void OnMonsterSkillAttack(int monsterIndex);
    public event OnMonsterSkillAttack MonsterSkillAttack;

    public delegate void OnCancelSkillAttack(int monsterIndex);
    public event OnCancelSkillAttack CancelSkillAttack;

    /// <summary>
    /// Passes a ShakeTypes value unchanged. The parameterless OnScreenShakeScale below is a
    /// separate event.
    /// </summary>
    public delegate void OnShakeGameObject(ShakeTypes type);
    public event OnShakeGameObject ShakeGameObject;

    public delegate void OnScreenShakeScale();
    public event OnScreenShakeScale ScreenShakeScale;

    /// <summary>
    /// The int slotIndex is forwarded without range checks.
    /// </summary>
    public delegate void OnAddBottleEnergy(int slotIndex);
    public event OnAddBottleEnergy AddBottleEnergy;

    public delegate void OnSelectGunFromBag(int gunID);
    public event OnSelectGunFromBag SelectGunFromBag;

    public delegate void OnChangeGunStone();
    public event OnChangeGunStone ChangeGunStone;

    public delegate void OnChangeGunBuff();
    public event OnChangeGunBuff ChangeGunBuff;

    public delegate void OnRefreshGun();
    public event OnRefreshGun RefreshGun;

    public delegate void OnRefreshGunLockUI();
    public event OnRefreshGunLockUI RefreshGunLockUI;

    public delegate void OnRefreshGunBySlotIndex(int slotIndex);
    public event OnRefreshGunBySlotIndex RefreshGunBySlotIndex;

    /// <summary>
    /// Two ints, stoneID then slot. OnChangeStoneBorder below adds a bool all in third position.
    /// </summary>
    public delegate void OnSelectStoneFromBag(int stoneID, int slot);
    public event OnSelectStoneFromBag SelectStoneFromBag;

    public delegate void OnChangeStoneBorder(int stoneID, int slot,bool all);
    public event OnChangeStoneBorder ChangeStoneBorder;

    public delegate void OnClearSelectBorder();
    public event OnClearSelectBorder ClearSelectBorder;

    public delegate void OnSelectStoneFromEquip(int index);
    public event OnSelectStoneFromEquip SelectStoneFromEquip;

    /// <summary>
    /// AddEnergy and AddEnergyBy2048 each take one int, but they are separate events. Raising one
    /// never notifies the other's listeners.
    /// </summary>
    public delegate void OnAddEnergy(int number);
    public event OnAddEnergy AddEnergy;

    public delegate void OnAddEnergyBy2048(int number);
    public event OnAddEnergyBy2048 AddEnergyBy2048;

    public delegate void OnAddAnger(int number);
    public event OnAddAnger AddAnger;
    
    /// <summary>
    /// Unlike OnAddAnger, this puts a Vector3 before the int, so the argument order differs from
    /// the plain version.
    /// </summary>
    public delegate void OnAddAngerBy2048(Vector3 pos,int number);
    public event OnAddAngerBy2048 AddAngerBy2048;

    public delegate void OnRefreshNewGrid();
    public event OnRefreshNewGrid RefreshNewGrid;

    /// <summary>
    /// The number and the showFlag are both forwarded exactly as passed.
    /// </summary>
    public delegate void OnMonsterSkillNumber(int number, bool showFlag);
    public event OnMonsterSkillNumber MonsterSkillNumber;

    public delegate void OnMonsterInvincible();
    public event OnMonsterInvincible MonsterInvincible;

    public delegate void OnClearTempEnergy();
    public event OnClearTempEnergy ClearTempEnergy;

    /// <summary>
    /// The position parameter is named starPos. The three values reach handlers in the order
    /// itemID, price, starPos.
    /// </summary>
    public delegate void OnAddGoldByMerge(int itemID,int price,Vector3 starPos);
    public event OnAddGoldByMerge AddGoldByMerge;

    public delegate void OnRefreshMap();
    public event OnRefreshMap RefreshMap;

    public delegate void OnUseManualSkill(int skillID);
    public event OnUseManualSkill UseManualSkill;

    /// <summary>
    /// The parameter is named skillID, as in OnUseManualSkill, and is used as it stands.
    /// </summary>
    public delegate void OnUseDevilBuff(int skillID);
    public event OnUseDevilBuff UseDevilBuff;

    /// <summary>
    /// buffID comes first and index second, which is the reverse of the int order in OnLockBuff,
    /// where index leads.
    /// </summary>
    public delegate void OnAddBuffToGun(int buffID,int index);
    public event OnAddBuffToGun AddBuffToGun;

    public delegate void OnLockBuff(int index, bool isLock);
    public event OnLockBuff LockBuff;

    public delegate void OnStoneInfoLevelUp();
    public event OnStoneInfoLevelUp StoneInfoLevelUp;

    public delegate void OnHiddenStoneInfoUpArrow();
    public event OnHiddenStoneInfoUpArrow HiddenStoneInfoUpArrow;

    public delegate void OnStopTweenEffect();
    public event OnStopTweenEffect StopTweenEffect;

    public delegate void OnRefreshMarket();
    public event OnRefreshMarket RefreshMarket;

    /// <summary>
    /// OnChoiceGun and OnChoiceItem both carry one int id but are separate events.
    /// </summary>
    public delegate void OnChoiceGun(int gunID);
    public event OnChoiceGun ChoiceGun;

    public delegate void OnClearGunSlotArrow();
    public event OnClearGunSlotArrow ClearGunSlotArrow;

    public delegate void OnChoiceItem(int itemID);
    public event OnChoiceItem ChoiceItem;

    public delegate void OnCloseSelectGun();
    public event OnCloseSelectGun CloseSelectGun;

    public delegate void OnCheckExtraAward();
    public event OnCheckExtraAward CheckExtraAward;

    public delegate void OnRefreshItemCount(int itemID);
    public event OnRefreshItemCount RefreshItemCount;

    public delegate void OnTipsAchievement(int achievementID);
    public event OnTipsAchievement TipsAchievement;

    public delegate void OnRefreshSlotState();
    public event OnRefreshSlotState RefreshSlotState;

    /// <summary>
    /// The only battle lifecycle delegate here that carries a value, a bool flag.
    /// </summary>
    public delegate void OnExitBattle(bool flag);
    public event OnExitBattle ExitBattle;

    /// <summary>
    /// These battle events are independent of each other. This class enforces no order, so any of
    /// them can be raised without the others having been raised first.
    /// </summary>
    public delegate void OnStartBattle();
    public event OnStartBattle StartBattle;

    public delegate void OnOpenBattle(int battleID);
    public event OnOpenBattle OpenBattle;

    public delegate void OnCloseBattle();
    public event OnCloseBattle CloseBattle;

    public delegate void OnContinueBattle();
    public event OnContinueBattle ContinueBattle;

    public delegate void OnContinueBossBattle();
    public event OnContinueBossBattle ContinueBossBattle;

    public delegate void OnHideAttackArea();
    public event OnHideAttackArea HideAttackArea;

    /// <summary>
    /// Takes gunID and then slotIndex. OnHideAttackArea above takes nothing.
    /// </summary>
    public delegate void OnShowAttackArea(int gunID,int slotIndex);
    public event OnShowAttackArea ShowAttackArea;

    public delegate void OnOpenGunFormation();
    public event OnOpenGunFormation OpenGunFormation;

    public delegate void OnOpenGunBuff();
    public event OnOpenGunBuff OpenGunBuff;

    /// <summary>
    /// DevilAward and DevilGold share one int signature but dispatch to different subscriber lists.
    /// </summary>
    public delegate void OnDevilAward(int devilID);
    public event OnDevilAward DevilAward;

    public delegate void OnDevilGold(int devilID);
    public event OnDevilGold DevilGold;

    /// <summary>
    /// The bool flag is forwarded unchanged to every handler.
    /// </summary>
    public delegate void OnAllowedLockBuff(bool flag);
    public event OnAllowedLockBuff AllowedLockBuff;

    public delegate void OnRefreshMarketNew();
    public event OnRefreshMarketNew RefreshMarketNew;

    public delegate void OnRefreshTaskNew();
    public event OnRefreshTaskNew RefreshTaskNew;

    public delegate void OnRefreshGunNew();
    public event OnRefreshGunNew RefreshGunNew;

    /// <summary>
    /// Among the refresh events ending in New, this is the only one that takes an argument.
    /// </summary>
    public delegate void OnRefreshTrainNew(bool flag);
    public event OnRefreshTrainNew RefreshTrainNew;

    public delegate void OnRefreshAchievementNew();
    public event OnRefreshAchievementNew RefreshAchievementNew;

    public delegate void OnCloseMapBotttomBtnBG();
    public event OnCloseMapBotttomBtnBG CloseMapBotttomBtnBG;

    public delegate void OnHiddenButton(bool flag);
    public event OnHiddenButton HiddenButton;

    public delegate void OnFireActionComplete(int gunID);
    public event OnFireActionComplete FireActionComplete;

    /// <summary>
    /// The string name is passed as is, alongside the gunID.
    /// </summary>
    public delegate void OnGunActionEvent(int gunID,string name);
    public event OnGunActionEvent GunActionEvent;

    public delegate void OnClearAnger();
    public event OnClearAnger ClearAnger;

    /// <summary>
    /// Carries an icon name string with no null check on the way through.
    /// </summary>
    public delegate void OnClearBuffIcon(string iconName);
    public event OnClearBuffIcon ClearBuffIcon;

    public delegate void OnObtainGift(int index);
    public event OnObtainGift ObtainGift;

    public delegate void OnBuyGiftItem(int giftID);
    public event OnBuyGiftItem BuyGiftItem;

    public delegate void OnGuidePopUp(int guideID);
    public event OnGuidePopUp GuidePopUp;

    /// <summary>
    /// The level int is delivered without bounds checking.
    /// </summary>
    public delegate void OnGunLevelUp(int level);
    public event OnGunLevelUp GunLevelUp;

    public delegate void OnPassWave();
    public event OnPassWave PassWave;

    public delegate void OnPassBossWave();
    public event OnPassBossWave PassBossWave;

    public delegate void OnBuyGun();
    public event OnBuyGun BuyGun;

    public delegate void OnEnterMapScene();
    public event OnEnterMapScene EnterMapScene;

    public delegate void OnShowMapTopDown();
    public event OnShowMapTopDown ShowMapTopDown;

    public delegate void OnEnterBattleScene();
    public event OnEnterBattleScene EnterBattleScene;

    public delegate void OnOpenAutoFight();
    public event OnOpenAutoFight OpenAutoFight;

    public delegate void OnFinishGuide();
    public event OnFinishGuide FinishGuide;

    /// <summary>
    /// Forwards a GuideLockTouchTypes value to handlers as given.
    /// </summary>
    public delegate void OnGuideLockTouch(GuideLockTouchTypes type);
    public event OnGuideLockTouch GuideLockTouch;

    public delegate void OnPopEnterBattle();
    public event OnPopEnterBattle PopEnterBattle;

    public delegate void OnShowParticle(bool flag);
    public event OnShowParticle ShowParticle;

    /// <summary>
    /// Sprite is a reference shared by all handlers, while the Vector2 position is a struct copied
    /// per call. The title and content strings pass through unchecked.
    /// </summary>
    public delegate void OnShowToolTips(Sprite sp,string title,string content,Vector2 pos);
    public event OnShowToolTips ShowToolTips;

    public delegate void OnHideToolTips();
    public event OnHideToolTips HideToolTips;

    public delegate void OnGuideAnimationComplete();
    public event OnGuideAnimationComplete GuideAnimationComplete;

    /// <summary>
    /// The ShopTypes value reaches handlers untouched.
    /// </summary>
    public delegate void OnOpenShop(ShopTypes type);
    public event OnOpenShop OpenShop;

    public delegate void OnSummaryEnd();
    public event OnSummaryEnd SummaryEnd;

    /// <summary>
    /// The effect name string is handed to every handler. Matching on it is left to the handlers.
    /// </summary>
    public delegate void OnEffectComplete(string effectName);
    public event OnEffectComplete EffectComplete;

    public delegate void OnFreeADPlayEnd();
    public event OnFreeADPlayEnd FreeADPlayEnd;

    /// <summary>
    /// OnOpenGift and OnObtainGift each take an int index but are separate events.
    /// </summary>
    public delegate void OnOpenGift(int index);
    public event OnOpenGift OpenGift;

    public delegate void OnRefreshMarkectCell(int index);
    public event OnRefreshMarkectCell RefreshMarkectCell;

    public delegate void OnGunLevelUpGuide();
    public event OnGunLevelUpGuide GunLevelUpGuide;

    /// <summary>
    /// Carries one int index. This class performs no purchase logic of its own.
    /// </summary>
    public delegate void OnAndroidPurchaseSuccess(int itemIndex);
    public event OnAndroidPurchaseSuccess AndroidPurchaseSuccess;

    /// <summary>
    /// Invoking a null delegate throws NullReferenceException, so this null test is what makes a
    /// raise with no listeners do nothing. Example: with handlers A then B attached, one call runs
    /// A and then B. With none attached, the call returns at once. A call made before any handler
    /// subscribes is lost.
    /// </summary>
    public static void DoLoadingDataComplete()
    {
        if (Instance.LoadingDataComplete != null)
        {
            Instance.LoadingDataComplete();
        }
    }

    /// <summary>
    /// Example: DoClickTabBtn(2) with two subscribers calls each with 2, in the order they were
    /// added. If the same handler was added twice it runs twice, and each -= removes one
    /// occurrence.
    /// </summary>
    public static void DoClickTabBtn(int index)
    {
        if (Instance.ClickTabBtn != null)
        {
            Instance.ClickTabBtn(index);
        }
    }


    /// <summary>
    /// Forwards the six arguments positionally with no validation or defaults. Zero or negative
    /// lockTime values reach handlers exactly as passed.
    /// </summary>
    public static void DoGridSequenceData(int toIndex,int toNumber,bool toScale,int lockType,int lockNumber,int lockTime)
    {
        if (Instance.GridSequenceData != null)
        {
            Instance.GridSequenceData(toIndex,toNumber,toScale,lockType,lockNumber,lockTime);
        }
    }

    /// <summary>
    /// A null mc is not caught here and is delivered to every handler.
    /// </summary>
    public static void DoMonsterDead(MonsterController mc)
    {
        if (Instance.MonsterDead != null)
        {
            Instance.MonsterDead(mc);
        }
    }

    /// <summary>
    /// Runs handlers synchronously, returning only after all of them return. If one throws, later
    /// handlers are skipped and the exception propagates to the caller of DoShootBullet.
    /// </summary>
    public static void DoShootBullet(Vector3 pos, Bullet b)
    {
        if (Instance.ShootBullet != null)
        {
            Instance.ShootBullet(pos, b);
        }
    }

    /// <summary>
    /// Checks only whether the event has subscribers, never the arguments. A null b or target goes
    /// straight through.
    /// </summary>
    public static void DoShootMissile(Vector3 pos, Bullet b, MonsterController target)
    {
        if (Instance.ShootMissile != null)
        {
            Instance.ShootMissile(pos, b, target);
        }
    }

    /// <summary>
    /// Passes cannon, b, target and type in the delegate's order.
    /// </summary>
    public static void DoShootCurveBullet(AttackController cannon,Bullet b, MonsterController target, ShootTypes type)
    {
        if (Instance.ShootCurveBullet != null)
        {
            Instance.ShootCurveBullet(cannon,b, target, type);
        }
    }

    /// <summary>
    /// Keeps the delegate's order of cannon, target, bullet, trapID. The bullet is the third
    /// argument here, not the second.
    /// </summary>
    public static void DoShootTrapBullet(AttackController cannon,MonsterController to, Bullet bullet,int trapID)
    {
        if (Instance.ShootTrapBullet != null)
        {
            Instance.ShootTrapBullet(cannon,to, bullet, trapID);
        }
    }

    public static void DoShootLightning(AttackController cannon, Bullet b, MonsterController target, Vector3 offset)
    {
        if (Instance.ShootLightning != null)
        {
            Instance.ShootLightning(cannon, b, target, offset);
        }
    }

    /// <summary>
    /// Despite its name, this method checks and raises ShootBulletSputter. It passes radius,
    /// buffID, center, attack and attackEffect in the delegate's order.
    /// </summary>
    public static void DoBulletBoomSputter(int radius, int buffID, Vector3 center, int attack, string attackEffect)
    {
        if (Instance.ShootBulletSputter != null)
        {
            Instance.ShootBulletSputter(radius, buffID, center, attack, attackEffect);
        }
    }

    public static void DoLightningChain(Bullet bullet, MonsterController target)
    {
        if (Instance.LightningChain != null)
        {
            Instance.LightningChain(bullet, target);
        }
    }

    /// <summary>
    /// No grid lookup happens here. The index is only relayed to subscribers.
    /// </summary>
    public static void DoClearGrid(int index)
    {
        if (Instance.ClearGrid != null)
        {
            Instance.ClearGrid(index);
        }
    }


    /// <summary>
    /// Forwards index, number and isUsed. What they change is decided by the handlers.
    /// </summary>
    public static void DoScaleGrid(int index,int number,bool isUsed)
    {
        if (Instance.ScaleGrid != null)
        {
            Instance.ScaleGrid(index,number,isUsed);
        }
    }

    /// <summary>
    /// Delegates are immutable, so a handler that adds or removes subscribers during this call does
    /// not alter the list already running. The change applies from the next raise.
    /// </summary>
    public static void DoGameOver()
    {
        if (Instance.GameOver != null)
        {
            Instance.GameOver();
        }
    }

    /// <summary>
    /// Raised without an amount. Listeners attached after this call will not see it.
    /// </summary>
    public static void DoGoldUpdate()
    {
        if (Instance.GoldUpdate != null)
        {
            Instance.GoldUpdate();
        }
    }

    public static void DoSumAttackUpdate()
    {
        if (Instance.SumAttackUpdate != null)
        {
            Instance.SumAttackUpdate();
        }
    }

    /// <summary>
    /// Relays cannonID to every subscriber of CloseAttackArea.
    /// </summary>
    public static void DoCloseAttackArea(int cannonID)
    {
        if (Instance.CloseAttackArea != null)
        {
            Instance.CloseAttackArea(cannonID);
        }
    }

    /// <summary>
    /// Argument order is gunID, skillID, newGunID, matching the delegate.
    /// </summary>
    public static void DoStudySkill(int gunID,int skillID,int newGunID)
    {
        if (Instance.StudySkill != null)
        {
            Instance.StudySkill(gunID,skillID,newGunID);
        }
    }

    public static void DoCostTrainNum()
    {
        if (Instance.CostTrainNum != null)
        {
            Instance.CostTrainNum();
        }
    }

    public static void DoDiamondUpdate()
    {
        if (Instance.DiamondUpdate != null)
        {
            Instance.DiamondUpdate();
        }
    }

    public static void DoOpenCashUI()
    {
        if (Instance.OpenCashUI != null)
        {
            Instance.OpenCashUI();
        }
    }

    /// <summary>
    /// A null or any other msg is relayed unchanged.
    /// </summary>
    public static void DoShowShopAlert(string msg)
    {
        if (Instance.ShowShopAlert != null)
        {
            Instance.ShowShopAlert(msg);
        }
    }

    public static void DoShowSingleAlert(string msg)
    {
        if (Instance.ShowSingleAlert != null)
        {
            Instance.ShowSingleAlert(msg);
        }
    }

    /// <summary>
    /// The same handlers run whether flag is true or false. Only the handlers can tell the two
    /// apart.
    /// </summary>
    public static void DoClearMonster(bool flag)
    {
        if (Instance.ClearMonster != null)
        {
            Instance.ClearMonster(flag);
        }
    }

    public static void DoExchangePointUpdate()
    {
        if (Instance.ExchangePointUpdate != null)
        {
            Instance.ExchangePointUpdate();
        }
    }

    /// <summary>
    /// Forwards attackNum and the copied start position.
    /// </summary>
    public static void DoMonsterClearAttack(int attackNum, Vector3 startPos)
    {
        if (Instance.MonsterClearAttack != null)
        {
            Instance.MonsterClearAttack(attackNum, startPos);
        }
    }

    /// <summary>
    /// Passes unlockTime in the middle, as the delegate declares.
    /// </summary>
    public static void DoMonsterWoodAttack(int attackNum, int unlockTime, Vector3 startPos)
    {
        if (Instance.MonsterWoodAttack != null)
        {
            Instance.MonsterWoodAttack(attackNum, unlockTime, startPos);
        }
    }

    public static void DoMonsterIceAttack(int attackNum, int unlockTime, Vector3 startPos)
    {
        if (Instance.MonsterIceAttack != null)
        {
            Instance.MonsterIceAttack(attackNum, unlockTime, startPos);
        }
    }

    public static void DoMonsterEvilAttack(int attackNum)
    {
        if (Instance.MonsterEvilAttack != null)
        {
            Instance.MonsterEvilAttack(attackNum);
        }
    }

    /// <summary>
    /// groupID occupies the slot that unlockTime fills in the wood and ice methods.
    /// </summary>
    public static void DoMonsterChangeAttack(int attackNum, int groupID, Vector3 startPos)
    {
        if (Instance.MonsterChangeAttack != null)
        {
            Instance.MonsterChangeAttack(attackNum, groupID, startPos);
        }
    }

    public static void DoCancelMonsterSkill(int number)
    {
        if (Instance.CancelMonsterSkill != null)
        {
            Instance.CancelMonsterSkill(number);
        }
    }

    /// <summary>
    /// Raises MonsterTreatment only. MonsterHurt and AddBuffToMonster subscribers are not called.
    /// </summary>
    public static void DoMonsterTreatment(int buffID, MonsterSkillAttackAreaTypes type, int index)
    {
        if (Instance.MonsterTreatment != null)
        {
            Instance.MonsterTreatment(buffID, type, index);
        }
    }

    public static void DoMonsterHurt(int buffID, MonsterSkillAttackAreaTypes type, int index)
    {
        if (Instance.MonsterHurt != null)
        {
            Instance.MonsterHurt(buffID,type, index);
        }
    }

    public static void DoAddBuffToMonster(int buffID, MonsterSkillAttackAreaTypes type, int index)
    {
        if (Instance.AddBuffToMonster != null)
        {
            Instance.AddBuffToMonster(buffID,type, index);
        }
    }

    /// <summary>
    /// Relays the summon data, with bornPos copied into each handler call.
    /// </summary>
    public static void DoMonsterSummon(int monsterID, Vector3 bornPos, int direct,MonsterSummonBornOffset offset)
    {
        if (Instance.MonsterSummon != null)
        {
            Instance.MonsterSummon(monsterID, bornPos,direct,offset);
        }
    }

    /// <summary>
    /// Forwards index, unlockTime and startPos in that order.
    /// </summary>
    public static void DoMonsterDestroyCannon(int index, int unlockTime, Vector3 startPos)
    {
        if (Instance.MonsterDestroyCannon != null)
        {
            Instance.MonsterDestroyCannon(index,unlockTime, startPos);
        }
    }

    public static void DoBuildingUpdate(int buildingID, int nextBuildID)
    {
        if (Instance.BuildingUpdate != null)
        {
            Instance.BuildingUpdate(buildingID, nextBuildID);
        }
    }

    public static void DoBuildingCreate(int buildingID)
    {
        if (Instance.BuildingCreate != null)
        {
            Instance.BuildingCreate(buildingID);
        }
    }

    /// <summary>
    /// All eight arguments go straight through. The two effect strings keep their order, effect1
    /// then effect2.
    /// </summary>
    public static void DoTrapCreate(int buildingID, Vector3 pos, MonsterPathTypes pathType, int attack, bool crit, int buffid, string effect1,string effect2)
    {
        if (Instance.TrapCreate != null)
        {
            Instance.TrapCreate(buildingID, pos, pathType, attack, crit, buffid, effect1, effect2);
        }
    }


    /// <summary>
    /// Raises UnlockGird alone. Subscribers of UnlockGirdByIndex are not notified.
    /// </summary>
    public static void DoUnlockGird(int type)
    {
        if (Instance.UnlockGird != null)
        {
            Instance.UnlockGird(type);
        }
    }

    public static void DoUnlockGirdByIndex(int type,int lockIndex)
    {
        if (Instance.UnlockGirdByIndex != null)
        {
            Instance.UnlockGirdByIndex(type, lockIndex);
        }
    }

    public static void DoSelectLogo(int indexID)
    {
        if (Instance.SelectLogo != null)
        {
            Instance.SelectLogo(indexID);
        }
    }

    public static void DoOpenCannonInfo(int cannonID)
    {
        if (Instance.OpenCannonInfo != null)
        {
            Instance.OpenCannonInfo(cannonID);
        }
    }

    public static void DoChangeGunAvatar(int gunId)
    {
        if (Instance.ChangeGunAvatar != null)
        {
            Instance.ChangeGunAvatar(gunId);
        }
    }

    /// <summary>
    /// Passes only the two keys, with no action string.
    /// </summary>
    public static void DoStopEffect(int effectID, int monsterIndex)
    {
        if (Instance.StopEffect != null)
        {
            Instance.StopEffect(effectID, monsterIndex);
        }
    }

    /// <summary>
    /// Forwards all four values. The flag is not interpreted here.
    /// </summary>
    public static void DoPlayEffect(int effectID, int monsterIndex, string action, bool flag)
    {
        if (Instance.PlayEffect != null)
        {
            Instance.PlayEffect(effectID, monsterIndex, action, flag);
        }
    }

    /// <summary>
    /// Same arguments as DoPlayEffect but a different event, so a different set of handlers runs.
    /// </summary>
    public static void DoAddEffect(int effectID, int monsterIndex, string action, bool flag)
    {
        if (Instance.AddEffect != null)
        {
            Instance.AddEffect(effectID, monsterIndex, action, flag);
        }
    }

    /// <summary>
    /// Carries the action string but no flag.
    /// </summary>
    public static void DoStopAddEffect(int effectID, int monsterIndex, string action)
    {
        if (Instance.StopAddEffect != null)
        {
            Instance.StopAddEffect(effectID, monsterIndex, action);
        }
    }

    public static void DoMonsterSkillAttack(int monsterIndex)
    {
        if (Instance.MonsterSkillAttack != null)
        {
            Instance.MonsterSkillAttack(monsterIndex);
        }
    }

    public static void DoCancelSkillAttack(int monsterIndex)
    {
        if (Instance.CancelSkillAttack != null)
        {
            Instance.CancelSkillAttack(monsterIndex);
        }
    }

    /// <summary>
    /// Relays the ShakeTypes value unchanged.
    /// </summary>
    public static void DoShakeGameObject(ShakeTypes type)
    {
        if (Instance.ShakeGameObject != null)
        {
            Instance.ShakeGameObject(type);
        }
    }

    public static void DoScreenShakeScale()
    {
        if (Instance.ScreenShakeScale != null)
        {
            Instance.ScreenShakeScale();
        }
    }

    /// <summary>
    /// The slotIndex is not validated before it reaches handlers.
    /// </summary>
    public static void DoAddBottleEnergy(int slotIndex)
    {
        if (Instance.AddBottleEnergy != null)
        {
            Instance.AddBottleEnergy(slotIndex);
        }
    }

    public static void DoSelectGunFromBag(int gunID)
    {
        if (Instance.SelectGunFromBag != null)
        {
            Instance.SelectGunFromBag(gunID);
        }
    }

    public static void DoChangeGunStone()
    {
        if (Instance.ChangeGunStone != null)
        {
            Instance.ChangeGunStone();
        }
    }


    public static void DoChangeGunBuff()
    {
        if (Instance.ChangeGunBuff != null)
        {
            Instance.ChangeGunBuff();
        }
    }

    public static void DoRefreshGun()
    {
        if (Instance.RefreshGun != null)
        {
            Instance.RefreshGun();
        }
    }

    public static void DoRefreshGunLockUI()
    {
        if (Instance.RefreshGunLockUI != null)
        {
            Instance.RefreshGunLockUI();
        }
    }

    /// <summary>
    /// The slotIndex is relayed unchanged. Choosing which slot to refresh is left to the handlers.
    /// </summary>
    public static void DoRefreshGunBySlotIndex(int slotIndex)
    {
        if (Instance.RefreshGunBySlotIndex != null)
        {
            Instance.RefreshGunBySlotIndex(slotIndex);
        }
    }

    public static void DoSelectStoneFromBag(int stoneID, int slot)
    {
        if (Instance.SelectStoneFromBag != null)
        {
            Instance.SelectStoneFromBag(stoneID, slot);
        }
    }

    /// <summary>
    /// Forwards stoneID, slot and the all flag.
    /// </summary>
    public static void DoChangeStoneBorder(int stoneID, int slot, bool all)
    {
        if (Instance.ChangeStoneBorder != null)
        {
            Instance.ChangeStoneBorder(stoneID, slot, all);
        }
    }

    public static void DoClearSelectBorder()
    {
        if (Instance.ClearSelectBorder != null)
        {
            Instance.ClearSelectBorder();
        }
    }

    public static void DoSelectStoneFromEquip(int index)
    {
        if (Instance.SelectStoneFromEquip != null)
        {
            Instance.SelectStoneFromEquip(index);
        }
    }

    public static void DoAddEnergy(int number)
    {
        if (Instance.AddEnergy != null)
        {
            Instance.AddEnergy(number);
        }
    }

    /// <summary>
    /// Raises AddEnergyBy2048 only. AddEnergy listeners do not run for this call.
    /// </summary>
    public static void DoAddEnergyBy2048(int number)
    {
        if (Instance.AddEnergyBy2048 != null)
        {
            Instance.AddEnergyBy2048(number);
        }
    }

    public static void DoAddAnger(int number)
    {
        if (Instance.AddAnger != null)
        {
            Instance.AddAnger(number);
        }
    }

    /// <summary>
    /// Argument order is pos and then number, unlike DoAddAnger which takes only the number.
    /// </summary>
    public static void DoAddAngerBy2048(Vector3 pos,int number)
    {
        if (Instance.AddAngerBy2048 != null)
        {
            Instance.AddAngerBy2048(pos, number);
        }
    }

    public static void DoRefreshNewGrid()
    {
        if (Instance.RefreshNewGrid != null)
        {
            Instance.RefreshNewGrid();
        }
    }

    /// <summary>
    /// Forwards number and showFlag unchanged.
    /// </summary>
    public static void DoMonsterSkillNumber(int number, bool showFlag)
    {
        if (Instance.MonsterSkillNumber != null)
        {
            Instance.MonsterSkillNumber(number, showFlag);
        }
    }

    public static void DoMonsterInvincible()
    {
        if (Instance.MonsterInvincible != null)
        {
            Instance.MonsterInvincible();
        }
    }

    public static void DoClearTempEnergy()
    {
        if (Instance.ClearTempEnergy != null)
        {
            Instance.ClearTempEnergy();
        }
    }

    /// <summary>
    /// Position arrives as starPos and is copied into each handler call.
    /// </summary>
    public static void DoAddGoldByMerge(int itemID, int price, Vector3 starPos)
    {
        if (Instance.AddGoldByMerge != null)
        {
            Instance.AddGoldByMerge(itemID, price, starPos);
        }
    }

    public static void DoRefreshMap()
    {
        if (Instance.RefreshMap != null)
        {
            Instance.RefreshMap();
        }
    }

    public static void DoUseManualSkill(int skillID)
    {
        if (Instance.UseManualSkill != null)
        {
            Instance.UseManualSkill(skillID);
        }
    }

    public static void DoUseDevilBuff(int skillID)
    {
        if (Instance.UseDevilBuff != null)
        {
            Instance.UseDevilBuff(skillID);
        }
    }

    /// <summary>
    /// Order is buffID and then index, matching the delegate.
    /// </summary>
    public static void DoAddBuffToGun(int buffID, int index)
    {
        if (Instance.AddBuffToGun != null)
        {
            Instance.AddBuffToGun(buffID,index);
        }
    }

    /// <summary>
    /// Order is index and then isLock, the reverse of DoAddBuffToGun's int ordering.
    /// </summary>
    public static void DoLockBuff(int index, bool isLock)
    {
        if (Instance.LockBuff != null)
        {
            Instance.LockBuff(index, isLock);
        }
    }

    public static void DoStoneInfoLevelUp()
    {
        if (Instance.StoneInfoLevelUp != null)
        {
            Instance.StoneInfoLevelUp();
        }
    }

    public static void DoHiddenStoneInfoUpArrow()
    {
        if (Instance.HiddenStoneInfoUpArrow != null)
        {
            Instance.HiddenStoneInfoUpArrow();
        }
    }

    public static void DoStopTweenEffect()
    {
        if (Instance.StopTweenEffect != null)
        {
            Instance.StopTweenEffect();
        }
    }

    public static void DoRefreshMarket()
    {
        if (Instance.RefreshMarket != null)
        {
            Instance.RefreshMarket();
        }
    }

    /// <summary>
    /// Relays one gunID, with no check that it exists.
    /// </summary>
    public static void DoChoiceGun(int gunID)
    {
        if (Instance.ChoiceGun != null)
        {
            Instance.ChoiceGun(gunID);
        }
    }

    public static void DoClearGunSlotArrow()
    {
        if (Instance.ClearGunSlotArrow != null)
        {
            Instance.ClearGunSlotArrow();
        }
    }

    public static void DoChoiceItem(int itemID)
    {
        if (Instance.ChoiceItem != null)
        {
            Instance.ChoiceItem(itemID);
        }
    }

    public static void DoCloseSelectGun()
    {
        if (Instance.CloseSelectGun != null)
        {
            Instance.CloseSelectGun();
        }
    }

    public static void DoCheckExtraAward()
    {
        if (Instance.CheckExtraAward != null)
        {
            Instance.CheckExtraAward();
        }
    }

    /// <summary>
    /// Relays the itemID to subscribers of RefreshItemCount only.
    /// </summary>
    public static void DoRefreshItemCount(int itemID)
    {
        if (Instance.RefreshItemCount != null)
        {
            Instance.RefreshItemCount(itemID);
        }
    }

    public static void DoTipsAchievement(int achievementID)
    {
        if (Instance.TipsAchievement != null)
        {
            Instance.TipsAchievement(achievementID);
        }
    }

    public static void DoRefreshSlotState()
    {
        if (Instance.RefreshSlotState != null)
        {
            Instance.RefreshSlotState();
        }
    }

    /// <summary>
    /// The flag reaches handlers as given.
    /// </summary>
    public static void DoExitBattle(bool flag)
    {
        if (Instance.ExitBattle != null)
        {
            Instance.ExitBattle(flag);
        }
    }

    /// <summary>
    /// No precondition is checked. This runs whether or not DoOpenBattle was called before.
    /// </summary>
    public static void DoStartBattle()
    {
        if (Instance.StartBattle != null)
        {
            Instance.StartBattle();
        }
    }

    public static void DoOpenBattle(int battleID)
    {
        if (Instance.OpenBattle != null)
        {
            Instance.OpenBattle(battleID);
        }
    }

    public static void DoCloseBattle()
    {
        if (Instance.CloseBattle != null)
        {
            Instance.CloseBattle();
        }
    }

    public static void DoContinueBattle()
    {
        if (Instance.ContinueBattle != null)
        {
            Instance.ContinueBattle();
        }
    }

    public static void DoContinueBossBattle()
    {
        if (Instance.ContinueBossBattle != null)
        {
            Instance.ContinueBossBattle();
        }
    }

    public static void DoHideAttackArea()
    {
        if (Instance.HideAttackArea != null)
        {
            Instance.HideAttackArea();
        }
    }

    /// <summary>
    /// Passes gunID and then slotIndex.
    /// </summary>
    public static void DoShowAttackArea(int gunID,int slotIndex)
    {
        if (Instance.ShowAttackArea != null)
        {
            Instance.ShowAttackArea(gunID,slotIndex);
        }
    }

    public static void DoOpenGunFormation()
    {
        if (Instance.OpenGunFormation != null)
        {
            Instance.OpenGunFormation();
        }
    }

    public static void DoOpenGunBuff()
    {
        if (Instance.OpenGunBuff != null)
        {
            Instance.OpenGunBuff();
        }
    }

    /// <summary>
    /// Raises DevilAward only, even though DevilGold shares the same signature.
    /// </summary>
    public static void DoDevilAward(int devilID)
    {
        if (Instance.DevilAward != null)
        {
            Instance.DevilAward(devilID);
        }
    }

    public static void DoDevilGold(int devilID)
    {
        if (Instance.DevilGold != null)
        {
            Instance.DevilGold(devilID);
        }
    }

    public static void DoAllowedLockBuff(bool flag)
    {
        if (Instance.AllowedLockBuff != null)
        {
            Instance.AllowedLockBuff(flag);
        }
    }

    public static void DoRefreshMarketNew()
    {
        if (Instance.RefreshMarketNew != null)
        {
            Instance.RefreshMarketNew();
        }
    }

    public static void DoRefreshTaskNew()
    {
        if (Instance.RefreshTaskNew != null)
        {
            Instance.RefreshTaskNew();
        }
    }

    public static void DoRefreshGunNew()
    {
        if (Instance.RefreshGunNew != null)
        {
            Instance.RefreshGunNew();
        }
    }

    /// <summary>
    /// The only New refresh method that takes a flag, which it forwards unchanged.
    /// </summary>
    public static void DoRefreshTrainNew(bool flag)
    {
        if (Instance.RefreshTrainNew != null)
        {
            Instance.RefreshTrainNew(flag);
        }
    }

    public static void DoRefreshAchievementNew()
    {
        if (Instance.RefreshAchievementNew != null)
        {
            Instance.RefreshAchievementNew();
        }
    }

    public static void DoCloseMapBotttomBtnBG()
    {
        if (Instance.CloseMapBotttomBtnBG != null)
        {
            Instance.CloseMapBotttomBtnBG();
        }
    }

    public static void DoHiddenButton(bool flag)
    {
        if (Instance.HiddenButton != null)
        {
            Instance.HiddenButton(flag);
        }
    }

    public static void DoFireActionComplete(int gunID)
    {
        if (Instance.FireActionComplete != null)
        {
            Instance.FireActionComplete(gunID);
        }
    }

    /// <summary>
    /// Forwards gunID and the string name. A null name is not filtered.
    /// </summary>
    public static void DoGunActionEvent(int gunID, string name)
    {
        if (Instance.GunActionEvent != null)
        {
            Instance.GunActionEvent(gunID, name);
        }
    }

    public static void DoClearAnger()
    {
        if (Instance.ClearAnger != null)
        {
            Instance.ClearAnger();
        }
    }

    public static void DoClearBuffIcon(string iconName)
    {
        if (Instance.ClearBuffIcon != null)
        {
            Instance.ClearBuffIcon(iconName);
        }
    }

    public static void DoObtainGift(int index)
    {
        if (Instance.ObtainGift != null)
        {
            Instance.ObtainGift(index);
        }
    }

    public static void DoBuyGiftItem(int giftID)
    {
        if (Instance.BuyGiftItem != null)
        {
            Instance.BuyGiftItem(giftID);
        }
    }

    /// <summary>
    /// Relays guideID to every GuidePopUp subscriber in subscription order.
    /// </summary>
    public static void DoGuidePopUp(int guideID)
    {
        if(Instance.GuidePopUp != null)
        {
            Instance.GuidePopUp(guideID);
        }
    }

    /// <summary>
    /// The level value is delivered with no bounds check.
    /// </summary>
    public static void DoGunLevelUp(int level)
    {
        if(Instance.GunLevelUp != null)
        {
            Instance.GunLevelUp(level);
        }
    }

    public static void DoPassWave()
    {
        if(Instance.PassWave != null)
        {
            Instance.PassWave();
        }
    }

    /// <summary>
    /// Separate from DoPassWave. Calling one does not raise the other.
    /// </summary>
    public static void DoPassBossWave()
    {
        if (Instance.PassBossWave != null)
        {
            Instance.PassBossWave();
        }
    }

    public static void DoBuyGun()
    {
        if(Instance.BuyGun != null)
        {
            Instance.BuyGun();
        }
    }

    public static void DoEnterMapScene()
    {
        if(Instance.EnterMapScene != null)
        {
            Instance.EnterMapScene();
        }
    }

    public static void DoShowMapTopDown()
    {
        if (Instance.ShowMapTopDown != null)
        {
            Instance.ShowMapTopDown();
        }
    }

    public static void DoEnterBattleScene()
    {
        if(Instance.EnterBattleScene != null)
        {
            Instance.EnterBattleScene();
        }
    }

    public static void DoOpenAutoFight()
    {
        if(Instance.OpenAutoFight != null)
        {
            Instance.OpenAutoFight();
        }
    }

    public static void DoFinishGuide()
    {
        if(Instance.FinishGuide != null)
        {
            Instance.FinishGuide();
        }
    }

    /// <summary>
    /// Passes the GuideLockTouchTypes value straight through.
    /// </summary>
    public static void DoGuideLockTouch(GuideLockTouchTypes type)
    {
        if(Instance.GuideLockTouch != null)
        {
            Instance.GuideLockTouch(type);
        }
    }

    public static void DoPopEnterBattle()
    {
        if(Instance.PopEnterBattle != null)
        {
            Instance.PopEnterBattle();
        }
    }

    public static void DoShowParticle(bool flag)
    {
        if(Instance.ShowParticle != null)
        {
            Instance.ShowParticle(flag);
        }
    }

    /// <summary>
    /// Forwards the sprite reference, both strings and the copied position. A null sprite or string
    /// is not rejected.
    /// </summary>
    public static void DoShowToolTips(Sprite sp,string title,string content,Vector2 pos)
    {
        if(Instance.ShowToolTips != null)
        {
            Instance.ShowToolTips(sp, title, content, pos);
        }
    }

    public static void DoHideToolTips()
    {
        if(Instance.HideToolTips != null)
        {
            Instance.HideToolTips();
        }
    }

    public static void DoGuideAnimationComplete()
    {
        if(Instance.GuideAnimationComplete != null)
        {
            Instance.GuideAnimationComplete();
        }
    }

    /// <summary>
    /// Relays the ShopTypes value unchanged.
    /// </summary>
    public static void DoOpenShop(ShopTypes type)
    {
        if(Instance.OpenShop != null)
        {
            Instance.OpenShop(type);
        }
    }

    public static void DoSummaryEnd()
    {
        if(Instance.SummaryEnd != null)
        {
            Instance.SummaryEnd();
        }
    }

    /// <summary>
    /// The effectName string goes to every handler. Filtering by name happens in the handlers, not
    /// here.
    /// </summary>
    public static void DoEffectComplete(string effectName)
    {
        if(Instance.EffectComplete != null)
        {
            Instance.EffectComplete(effectName);
        }
    }

    public static void DoFreeADPlayEnd()
    {
        if(Instance.FreeADPlayEnd != null)
        {
            Instance.FreeADPlayEnd();
        }
    }

    public static void DoOpenGift(int index)
    {
        if(Instance.OpenGift != null)
        {
            Instance.OpenGift(index);
        }
    }

    /// <summary>
    /// Passes the index to RefreshMarkectCell subscribers only.
    /// </summary>
    public static void DoRefreshMarkectCell(int index)
    {
        if(Instance.RefreshMarkectCell != null)
        {
            Instance.RefreshMarkectCell(index);
        }
    }

    public static void DoGunLevelUpGuide()
    {
        if(Instance.GunLevelUpGuide != null)
        {
            Instance.GunLevelUpGuide();
        }
    }

    /// <summary>
    /// Relays itemIndex as given. If a handler throws, the exception propagates back to this
    /// method's caller.
    /// </summary>
    public static void DoAndroidPurchaseSuccess(int itemIndex)
    {
        if(Instance.AndroidPurchaseSuccess != null)
        {
            Instance.AndroidPurchaseSuccess(itemIndex);
        }
    }
}

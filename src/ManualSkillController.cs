/*
 * Listens to DelegetManager events for manual skills, devil buffs and icon clearing, subscribing
 * in Awake and unsubscribing in OnDestroy. A manual skill runs only when the anger gauge is full.
 * It may first play a Spine action prefab, and that animation's completion then shows the buff
 * icon and applies the buff. Devil buffs skip the animation and apply at once. Both paths store
 * the skill in _UseSkillID first, which CreateBuffIcon and AddBufferToAll then read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManualSkillController : MonoBehaviour 
{
	public GameObject m_ManualSkillBuffPrefab;
	public GameObject m_PrefabParent;
	
	private int _UseSkillID;
	private GameObject _ActionPrefab;
	private GameObject _ActionObj;
	/// <summary>
	/// Keyed by the skill's BuffIcon name, so skills sharing an icon share one cooldown widget.
	/// </summary>
	private Dictionary<string, ManualSkillCDController> _BuffIconDict = new Dictionary<string, ManualSkillCDController>();
	
	void Awake()
	{
		Singleton<DelegetManager>.Instance.UseManualSkill += UseSkill;
		Singleton<DelegetManager>.Instance.UseDevilBuff		+= UseDevilSkill;
		Singleton<DelegetManager>.Instance.ClearBuffIcon 	+= ClearBuffIcon;
	}
	
	void OnDestroy()
	{
		Singleton<DelegetManager>.Instance.UseManualSkill -= UseSkill;
		Singleton<DelegetManager>.Instance.UseDevilBuff		-= UseDevilSkill;
		Singleton<DelegetManager>.Instance.ClearBuffIcon 	-= ClearBuffIcon;
		_BuffIconDict.Clear();
	}
	
	void UseDevilSkill(int skillID)
	{
		_UseSkillID = skillID;
		CreateBuffIcon();
		AddBufferToAll();
	}
	
	void UseSkill(int skillID)
	{
		if(Singleton<GlobalVariableManager>.Instance.m_IsFullAnger)
		{
			_UseSkillID = skillID;
			string actionName = DataManager.ManualSkillDB.GetDataByNameByID<string>(skillID, "SkillAction");
			if(!string.IsNullOrEmpty(actionName))
			{
				_ActionPrefab = Resources.Load(string.Format("Prefabs/ManualSkill/{0}", actionName)) as GameObject;
				_ActionObj = Utils.CreatePrefab(_ActionPrefab, transform);
				_ActionObj.transform.localScale = new Vector3(100f, 100f, 0f);
				SkeletonAnimation skAnimation = _ActionObj.GetComponent<SkeletonAnimation>();
				// The handler destroys the action object, so the looping animation stops after its
				// first completed pass.
				Spine.TrackEntry track = skAnimation.state.SetAnimation(0, "skill", true);
				 track.Complete += HandlerActionComplete;
			}
			else
			{
				// With no action prefab the buff applies immediately; the handler ignores its
				// arguments, so null and zeros are passed.
				HandlerActionComplete(null, 0, 0);
			}
			// Shake and anger reset happen right away, without waiting for the animation to
			// finish.
			DelegetManager.DoShakeGameObject(ShakeTypes.ST_ShakeUI);
			DelegetManager.DoClearAnger();
		}
	}
	
	void HandlerActionComplete(Spine.AnimationState state, int trackIndex, int loop)
	{
		CreateBuffIcon();
		AddBufferToAll();
		if(_ActionObj != null)
		{
			Destroy(_ActionObj);
			_ActionPrefab = null;
		}
	}
	
	void AddBufferToAll()
	{
		// Looks up the skill's BuffID, then that buff's BuffType; any type not listed below
		// applies nothing.
		int buffID = DataManager.ManualSkillDB.GetDataByNameByID<int>(_UseSkillID, "BuffID");
		BuffTypes bufferType = (BuffTypes)DataManager.BufferDB.GetDataByNameByID<int>(buffID, "BuffType");
		switch(bufferType)
		{
		case BuffTypes.BT_IceAttack:
		case BuffTypes.BT_BrunAttack:
		case BuffTypes.BT_ThunderAttack:
		case BuffTypes.BT_PoisonAttack:
		case BuffTypes.BT_WoodAttack:
			DelegetManager.DoAddBuffToMonster(buffID, MonsterSkillAttackAreaTypes.MSAAT_All, 0);
			break;
		case BuffTypes.BT_Attack:
		case BuffTypes.BT_CritRate:
		case BuffTypes.BT_AttackRate:
			DelegetManager.DoAddBuffToGun(buffID, 0);
			break;
		case BuffTypes.BT_MonsterDoubleDrop:
			DelegetManager.DoAddBuffToMonster(buffID, MonsterSkillAttackAreaTypes.MSAAT_All, 0);
			break;
		}
	}
	
	void CreateBuffIcon()
	{
		string buffIconName = DataManager.ManualSkillDB.GetDataByNameByID<string>(_UseSkillID, "BuffIcon");
		if(!string.IsNullOrEmpty(buffIconName))
		{
			// A repeated icon name resets the existing countdown instead of creating a second
			// icon.
			if(_BuffIconDict.ContainsKey(buffIconName))
			{
				ManualSkillCDController manualSkill = _BuffIconDict[buffIconName];
				manualSkill.ResetCDTime();
			}
			else
			{
				GameObject cdGo = Utils.CreatePrefab(m_ManualSkillBuffPrefab, m_PrefabParent.transform);
				ManualSkillCDController manualSkill = cdGo.GetComponent<ManualSkillCDController>();
				manualSkill.SkillCDStart(_UseSkillID);
				_BuffIconDict.Add(buffIconName, manualSkill);
			}
		}
	}
	
	void ClearBuffIcon(string iconName)
	{
		// Names that are not stored are ignored.
		if(_BuffIconDict.ContainsKey(iconName))
		{
			ManualSkillCDController manualSkill = _BuffIconDict[iconName];
			Destroy(manualSkill.gameObject);
			_BuffIconDict.Remove(iconName);
		}
	}
}

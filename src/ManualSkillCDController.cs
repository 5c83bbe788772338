/*
 * Shows a manual skill's buff running out as a fill. SkillCDStart reads the buff's During value
 * and icon, Update adds 0.01 fill per step, and a full fill stops the timer and clears the buff
 * icon.
 */
using UnityEngine;

public class ManualSkillCDController : MonoBehaviour 
{
	public UnityEngine.UI.Image m_CDIcon;
	
	public Sprite[] m_Sp;
	
	private float _SkillDelta;
	private bool _CDStart;
	private float _FrameTime;
	private int _BuffID;
	private string _BuffIcon = string.Empty;
	
	public void SkillCDStart(int skillID)
	{
		int buffID = DataManager.ManualSkillDB.GetDataByNameByID<int>(skillID, "BuffID");
		int during = DataManager.BufferDB.GetDataByNameByID<int>(buffID, "During");
		_BuffIcon = DataManager.ManualSkillDB.GetDataByNameByID<string>(skillID, "BuffIcon");
		
		UnityEngine.UI.Image iconImage = gameObject.GetComponent<UnityEngine.UI.Image>();
		for(int index = 0; index < m_Sp.Length; index ++)
		{
			Sprite tempSp = m_Sp[index];
			// Takes this object's sprite from m_Sp by name, unless m_CDIcon already shows that
			// name.
			if(tempSp.name == _BuffIcon && m_CDIcon.sprite.name != _BuffIcon)
			{
				iconImage.sprite = tempSp;
				break;
			}
		}
		
		_BuffID = buffID;
		// 100 steps of 0.01 fill, each During × 0.01 seconds long, so During 5 fills in about 5
		// seconds of unpaused time.
		_FrameTime = during * 0.01f;
		_CDStart = true;
	}
	
	public void ResetCDTime()
	{
		// Restarts the fill but leaves _CDStart unchanged, so an already finished timer stays
		// stopped.
		int during = DataManager.BufferDB.GetDataByNameByID<int>(_BuffID, "During");
		_FrameTime = during * 0.01f;
		m_CDIcon.fillAmount = 0f;
		_SkillDelta = 0f;
	}
	
	void Update()
	{
		if(_CDStart&&Singleton<GlobalVariableManager>.Instance.m_StopWorking==0)
		{
			_SkillDelta += Time.deltaTime;
			if(_SkillDelta > _FrameTime)
			{
				// Subtracting instead of zeroing keeps the leftover time for the next step.
				_SkillDelta -= _FrameTime;
				m_CDIcon.fillAmount += 0.01f;
				if(m_CDIcon.fillAmount >= 1f)
				{
					_CDStart = false;
					DelegetManager.DoClearBuffIcon(_BuffIcon);
				}
			}
		}
	}
}

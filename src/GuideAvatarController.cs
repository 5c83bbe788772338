/*
 * Plays one guide's story animation over the board and pauses play while it shows. Awake adds a
 * hold to m_StopWorking and turns swiping off. SetData reads the guide row to tint the backdrop,
 * start the animation and choose which battle to resume. When the animation ends, the guide is
 * saved, the next guide is requested and the object destroys itself. OnDestroy drops the hold,
 * restores swiping once no hold remains and resumes the chosen battle.
 */
using UnityEngine;
using Spine;
using UnityEngine.UI;

using Spine.Unity;

public class GuideAvatarController : MonoBehaviour
{
	public SkeletonAnimation	_GuideAnimation;
	public Image	m_BG;
	
	private int	_GuideID;
	private bool	_IsBossAnimation	=	false;
	/// <summary>
	/// Almost transparent black (alpha 2/255), used when HasBG is 2. A value of 3 gives opaque
	/// black, and any other value keeps the color set in the editor.
	/// </summary>
	private Color	_Color	=	new Color(0,0,0,2f/255f);
	
	void Awake()
	{
		Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
		Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid	=	false;
	}
	
	void OnDestroy()
	{
		Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
		if(Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
		{
			Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid	=	true;
		}
		_GuideAnimation	=	null;

		if(_IsBossAnimation)
			DelegetManager.DoContinueBossBattle();
		else
			DelegetManager.DoContinueBattle();
	}

	public void SetData(int guideID)
	{
		_GuideID	=	guideID;
		int	hasBGType	=	DataManager.GuideDB.GetDataByNameByID<int>(_GuideID,"HasBG");
		if(hasBGType == 2)
		{
			m_BG.color	=	_Color;
		}
		else if(hasBGType == 3)
		{
			m_BG.color	=	Color.black;
		}
		string	animationName	=	DataManager.GuideDB.GetDataByNameByID<string>(_GuideID,"StoryAction");
		if(!string.IsNullOrEmpty(animationName))
		{
			// If StoryAction is empty, no animation runs, so this controller never ends the guide
			// by itself.
			TrackEntry	entry	=	_GuideAnimation.state.SetAnimation(0,animationName,false);
			entry.Complete	+=	HandlerActionComplete;			
		}
		int	conditionValue	=	DataManager.GuideDB.GetDataByNameByID<int>(_GuideID,"ConditionParam");
		// A ConditionParam divisible by 10, such as 20 or 0, resumes the boss battle on close; a
		// value such as 15 resumes the normal one.
		if(conditionValue % 10 == 0)
		{
			_IsBossAnimation	=	true;
		}
		else
		{
			_IsBossAnimation	=	false;
		}
	}
	
	void HandlerActionComplete(Spine.AnimationState state, int trackIndex, int loop)
	{
		Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);
		int	nextGuideID	=	DataManager.GuideDB.GetDataByNameByID<int>(_GuideID,"NextGuideID");
		if(nextGuideID > 0)
		{
			DelegetManager.DoGuidePopUp(nextGuideID);
		}
		
		Destroy(gameObject);
	}
}

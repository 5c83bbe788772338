/*
 * Shows a looping guide animation for four seconds, then a closing animation. When the closing
 * animation ends, the guide is saved, the next one is requested and the object destroys itself.
 * Swiping is turned off in Awake. The closing phase holds m_StopWorking and releases it just
 * before destruction. SetData loads the atlas texture if it is missing and OnDestroy unloads it,
 * so each showing reloads it.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class GuideBlankController : MonoBehaviour
{
	public SkeletonAnimation	m_Animation;
	
	private int	_GuideID;
	
	void Awake()
	{
		Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid	=	false;
	}
	
	void OnDestroy()
	{
		// Swiping comes back only when no other screen, such as the next guide, holds m_StopWorking.
		if(Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
		{
			Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid	=	true;
		}
		m_Animation.enabled	=	false;
		// The texture is detached from the material before it is unloaded, which leaves the
		// reference null so the next SetData reloads it from Resources.
		Texture	tex	=	m_Animation.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture;
		m_Animation.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture	=	null;
		Resources.UnloadAsset(tex);
	}

	public void SetData(int guideID)
	{
		_GuideID	=	guideID;
		if(m_Animation.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture == null)
		{
			m_Animation.skeletonDataAsset.atlasAssets[0].materials[0].mainTexture	=	Resources.Load("Animations/Guide/yindao") as Texture;
		}
		m_Animation.gameObject.SetActive(true);
		m_Animation.state.SetAnimation(0,"yindao1",true);
		StartCoroutine(Utils.DelayFunction(4f,delegate {
			HandleCloseGuide();
		}));
	}

	void HandleCloseGuide()
	{
		TrackEntry	entry	=	m_Animation.state.SetAnimation(0,"yindao2",false);
		entry.Complete += HandlerActionComplete;
		// This hold covers the closing animation and is released in HandlerActionComplete. The
		// next guide is requested before the release, so a new guide that adds its own hold keeps
		// swiping off.
		Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
	}
	
	void HandlerActionComplete(Spine.AnimationState state, int trackIndex, int loop)
	{
		Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);
		int	nextGuideID	=	DataManager.GuideDB.GetDataByNameByID<int>(_GuideID,"NextGuideID");
		if(nextGuideID > 0)
		{
			DelegetManager.DoGuidePopUp(nextGuideID);
		}
		
		Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
		Destroy(gameObject);
	}
}

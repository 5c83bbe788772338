/*
 * Shows and hides one tooltip panel in response to the ShowToolTips and HideToolTips events it
 * subscribes to while alive. ShowToolTips caches the sprite, texts and click position, and after
 * m_WaitForShow seconds ToolTip fills the panel, plays the show animation and places the panel
 * near the click. HideToolTips cancels a pending show, plays the animation backwards and parks the
 * panel off screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipsController : MonoBehaviour {

	public float m_WaitForShow=0.2f;
	
	public Animation m_TipsAnimation;
	public RectTransform m_Rect2;

	public Text m_TooltipTitle;

	public Text m_TooltipContent;

	public Image m_ToolTipImage;

	public AnimationClip m_ShowHideAnim;

	string _CacheTitle=string.Empty;
	string _CacheContent=string.Empty;
	Sprite _CacheSprite;

	Vector2 _ClickPos=Vector2.zero;

	RectTransform m_Rect;

	int m_SizeDeltaY=90;

	void Awake(){
		m_Rect = this.transform as RectTransform;

		DelegetManager.Instance.ShowToolTips += ShowToolTips;
		DelegetManager.Instance.HideToolTips += HideToolTips;
	}

	void OnDestroy(){
		DelegetManager.Instance.ShowToolTips -= ShowToolTips;
		DelegetManager.Instance.HideToolTips -= HideToolTips;
	}

	/// <summary>
	/// Shows the ToolTips
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="content">Content.</param>
	/// <param name="pos">Position.</param>
	public void ShowToolTips(Sprite sp,string title,string content,Vector2 pos)
	{
		_CacheSprite = sp;
		_CacheTitle = title;
		_CacheContent = content;
		_ClickPos = pos;
		// A wait of zero or less shows the tip at once.
		if (m_WaitForShow > 0) {
			Invoke ("ToolTip", m_WaitForShow);
		} else {
			ToolTip();
		}
	}
	
	/// <summary>
	/// Hides the ToolTips
	/// </summary>
	public void HideToolTips()
	{
		CancelInvoke ("ToolTip");
		AnimatedState (false);
		m_Rect.anchoredPosition = new Vector2 (0.0f,-1000.0f);
	}
	
	/// <summary>
	/// ToolTip for normal tips
	/// </summary>
	private void ToolTip()
	{
		AnimatedState (true);
		if (_CacheSprite == null) {
			m_ToolTipImage.gameObject.SetActive(false);
		} else {
			if(!m_ToolTipImage.gameObject.activeInHierarchy){
				m_ToolTipImage.gameObject.SetActive(true);
			}
			m_ToolTipImage.sprite = _CacheSprite;
		}
		m_TooltipTitle.text = _CacheTitle;
		m_TooltipContent.text = _CacheContent;
		// Content height is read after the text is set, so the panel can grow to fit it.
		float h = m_TooltipContent.preferredHeight;
		MoveTips (h);
		
	}
	private void AnimatedState(bool flag)
	{
		if (flag) {
			m_TipsAnimation [m_ShowHideAnim.name].speed = 1f;
			m_TipsAnimation.CrossFade(m_ShowHideAnim.name,0.2f);

		} else {
			// Reversing from time 0 would end at once, so playback starts from the clip's end and
			// runs back at double speed.
			if (m_TipsAnimation [m_ShowHideAnim.name].time == 0) {
				m_TipsAnimation [m_ShowHideAnim.name].time = m_TipsAnimation [m_ShowHideAnim.name].length;
			}
			m_TipsAnimation [m_ShowHideAnim.name].speed = -2f;
			m_TipsAnimation.CrossFade(m_ShowHideAnim.name,0.2f);
		}
	}


	/// <summary>
	/// Move the position of the Tooltip
	/// </summary>
	private void MoveTips(float h)
	{
		float wX = Screen.width / 640.0f;
		float wY = Screen.height / 1136.0f;

		// With a 1280 by 2272 screen and a click at (960, 568), dt is (320, -568). The pivot
		// becomes (1, 0), so the panel extends left and up toward the center. Dividing by the
		// scale factors of 2 gives the position (160, -284).
		Vector2 dt = new Vector2 (_ClickPos.x - Screen.width * 0.5f, _ClickPos.y - Screen.height * 0.5f);
		int pivotX = 0;
		int pivotY = 0;
		if (dt.x > 0) {
			pivotX = 1;
		}
		if (dt.y > 0) {
			pivotY = 1;
		}
		// Panel height is m_SizeDeltaY, 90, plus the content's preferred height.
		m_Rect2.sizeDelta = new Vector2(m_Rect2.sizeDelta.x, m_SizeDeltaY + h);
		m_Rect2.pivot = new Vector2(pivotX, pivotY);
		m_Rect.anchoredPosition = new Vector2 (dt.x/wX, dt.y/wY);

	}
}

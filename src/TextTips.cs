/*
 * Shows a floating text tip. Show loads the TextTips prefab, places it under a parent and sets its
 * text. It then runs a DOTween sequence that lifts the tip, may pop its scale, fades it and
 * destroys it. The short overloads all call the eight-argument Show with a lift height of 80, a
 * font size of 0, and a color that is applied only when hasColor is true.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class TextTips : MonoBehaviour {
    /// <summary>
    /// Disabling a tip destroys it, so a tip whose parent is hidden is removed rather than kept.
    /// </summary>
    void OnDisable()
    {
        Destroy(this.gameObject);
    }
    public static void Show(Transform parent, string tips)
    {
		Show (parent, tips, 80.0f, 0, Color.clear, 0.0f, true, false);
    }
	public static void Show_noScale(Transform parent, string tips)
	{
		Show (parent, tips, 80.0f, 0, Color.clear, 0.0f, false, false);
	}
	public static void Show(Transform parent, string tips, float delayTime)
	{
		Show (parent, tips, 80.0f, 0, Color.clear, delayTime, true, false);
	}
	public static void Show(Transform parent, string tips, Color fontColor, float delayTime)
	{
		Show (parent, tips, 80.0f, 0, fontColor, delayTime, true, true);
	}
	public static void Show(Transform parent, string tips, int fontSize, float delayTime)
    {
		Show (parent, tips, 80.0f, fontSize, Color.clear, delayTime, true, false);
    }

	public static void Show(Transform parent, string tips, float height, int fontSize, float delayTime)
	{
		Show (parent, tips, height, fontSize, Color.clear, delayTime, true, false);
	}


	public static void Show_Red(Transform parent, string tips)
	{
		Color c = new Color (255 / 255.0f, 20 / 255.0f, 20 / 255.0f, 255 / 255.0f);
		Show (parent, tips, 80.0f, 0, c, 0.0f, true, true);
	}

	public static void Show_Green(Transform parent, string tips)
	{
		Color c = new Color (252 / 255.0f, 255 / 255.0f, 0 / 255.0f, 255 / 255.0f);
		Show (parent, tips, 80.0f, 0, c, 0.0f, true, true);
	}

	/// <summary>
	/// Show the specified parent, tips, height, fontSize, fontColor, delayTime, hasScale, hasColor.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="tips">Tips.</param>
	/// <param name="height">Height.</param>
	/// <param name="fontSize">Font size.</param>
	/// <param name="fontColor">Font color.</param>
	/// <param name="delayTime">Delay time.</param>
	/// <param name="hasScale">If set to <c>true</c> has scale.</param>
	/// <param name="hasColor">If set to <c>true</c> has color.</param>
	public static void Show(Transform parent, string tips, float height, int fontSize, Color fontColor, float delayTime, bool hasScale, bool hasColor)
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/TextTips");
		GameObject go = Instantiate(prefab);
		// With a null parent the tip stays at the scene root.
		if(parent != null)
		{
			go.transform.SetParent(parent);
		}
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		Text ui = go.GetComponent<Text>();
		ui.text = tips;
		if (hasColor) {
			ui.color = fontColor;
		}
		// A font size of 0 or less keeps the prefab's own size.
		if (fontSize > 0) {
			ui.fontSize =fontSize;
		}
		Sequence seq = DOTween.Sequence();
		// The move starts from local Y 0, set above, so the tip rises by exactly height units in
		// 0.3 seconds.
		seq.Insert(0,ui.transform.DOLocalMoveY(height, 0.3f).SetEase(Ease.OutQuad));
		if (hasScale) {
			// Inserted at time 0, this pop runs alongside the rise: 0.1 seconds up to 1.5 and 0.1
			// seconds back.
			seq.Insert (0, ui.transform.DOScale(new Vector3(1.5f,1.5f,1.5f),0.1f)
				           .SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
		}
		// Appended after the 0.3 second rise, so with delayTime 0 the fade runs from 0.3 to 0.6
		// seconds, and with delayTime 1 it runs from 1.3 to 1.6.
		seq.Append(ui.DOFade(0,0.3f).SetEase(Ease.Linear).SetDelay(delayTime));
		seq.OnComplete(delegate() {
			prefab = null;
			Destroy(go);
			Resources.UnloadAsset(prefab);
		});


	}


}

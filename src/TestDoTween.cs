/*
 * Each time the object is enabled, its Text scales from zero to 1.5 over 0.6 seconds, then waits
 * 0.2 seconds and fades out over 0.2 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TestDoTween : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
		Text ui = gameObject.GetComponent<Text>();
		Sequence seq=DOTween.Sequence();
		ui.transform.localScale = Vector3.zero;
		seq.Append(ui.transform.DOScale(new Vector3(1.5f,1.5f,1.5f),0.6f)
		           .SetEase(Ease.Linear));
		seq.Append(ui.DOFade(0,0.2f).SetEase(Ease.Linear).SetDelay(0.2f));
	}

}

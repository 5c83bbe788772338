/*
 * Shows a double-tap guide step. SetData locks touch to double taps, reads offsets from the guide
 * table, places the frame animation there and plays it. When the FinishGuide event fires, the step
 * is saved, any next guide is opened and the object is destroyed. m_StopWorking is raised in Awake
 * and lowered in OnDestroy, so it stays raised for as long as this step exists.
 */
using UnityEngine;
using System.Collections;

public class GuideDoubleController : MonoBehaviour
{
    public FrameAnimation m_Frame;
    private int _GuideID;

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.FinishGuide += HandleFinishGuide;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.FinishGuide -= HandleFinishGuide;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        // Clears the double-tap touch lock set in SetData, so input is not left locked once this
        // step is gone; a next guide still holding m_StopWorking keeps the lock its SetData set.
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            DelegetManager.DoGuideLockTouch(GuideLockTouchTypes.GLTT_None);
        }
    }

    public void SetData(int guideID)
    {
        _GuideID = guideID;

        DelegetManager.DoGuideLockTouch(GuideLockTouchTypes.GLTT_Double);

        int offsetX = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "OffsetX");
        int offsetY = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "OffsetY");

        Vector3 newPos = new Vector3(offsetX, offsetY, 0);
        m_Frame.transform.localPosition = newPos;
        m_Frame.Play();
    }

    private void HandleFinishGuide()
    {
        StartCoroutine("PopUp");
    }

    private IEnumerator PopUp()
    {
        // The wait lets the current frame finish before the step is saved and replaced.
        yield return new WaitForEndOfFrame();
        Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);
        int nextGuideID = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "NextGuideID");
        // A NextGuideID of zero or below ends the chain. Destroy then runs OnDestroy, which
        // releases the counter and, when no holder is left, the touch lock.
        if (nextGuideID > 0)
        {
            DelegetManager.DoGuidePopUp(nextGuideID);
        }
        Destroy(gameObject);
    }
}

/*
 * Shows a pointing guide step. SetData may lock touch to one swipe direction and places the arrow
 * image at offsets from the table. It orients the arrow and the path icon by the IconDirection
 * column and starts an endless DOTween effect chosen by IconEffectDirection. As in the double-tap
 * guide, the FinishGuide event saves the step, opens any next guide and destroys the object.
 * m_StopWorking is held from Awake until OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class GuideTouchController : MonoBehaviour
{
    public Image m_PathIcon;
    public Image m_GuideImage;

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
    }

    public void SetData(int guideID)
    {
        _GuideID = guideID;

        // Only guides 21 and 22 lock touch, to down and left swipes; other IDs leave the current
        // lock as it is.
        if (_GuideID == 21)
        {
            DelegetManager.DoGuideLockTouch(GuideLockTouchTypes.GLTT_Down);
        }
        else if (_GuideID == 22)
        {
            DelegetManager.DoGuideLockTouch(GuideLockTouchTypes.GLTT_Left);
        }

        GuideArrowDirections iconDirection = (GuideArrowDirections)DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "IconDirection");
        int offsetX = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "OffsetX");
        int offsetY = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "OffsetY");

        Vector3 newPos = new Vector3(offsetX, offsetY, 0);
        // The defaults are no rotation, unit scale and a path icon at the local origin. GAD_Down
        // and any direction outside the switch keep the path icon there.
        Vector3 newPathPos = Vector3.zero;
        Vector3 newScale = Vector3.one;
        Vector3 newAngle = Vector3.zero;
        Vector3 newPathAngle = Vector3.zero;
        switch (iconDirection)
        {
            case GuideArrowDirections.GAD_Down:
                // A y scale of -1 mirrors the arrow vertically instead of rotating it.
                newScale.y = -1;
                break;
            case GuideArrowDirections.GAD_Left:
                newAngle.z = 90;
                newPathAngle.z = 90;
                newPathPos = m_PathIcon.transform.localPosition;
                // The path icon keeps its current x and z; only its y is set.
                newPathPos.y = -200;
                break;
            case GuideArrowDirections.GAD_Right:
                newAngle.z = 270;
                newPathAngle.z = 270;
                newPathPos = m_PathIcon.transform.localPosition;
                newPathPos.y = -200;
                break;
            case GuideArrowDirections.GAD_None:
            case GuideArrowDirections.GAD_Up:
                newPathPos = m_PathIcon.transform.localPosition;
                newPathPos.y = -280;
                break;
        }
        m_GuideImage.transform.localPosition = newPos;
        m_GuideImage.transform.localScale = newScale;
        // eulerAngles sets the world rotation, while the position and scale above are local.
        m_GuideImage.transform.eulerAngles = newAngle;
        m_PathIcon.transform.eulerAngles = newPathAngle;
        m_PathIcon.transform.localPosition = newPathPos;

        GuideArrowEffectDirections effectDirection = (GuideArrowEffectDirections)DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "IconEffectDirection");
        if (effectDirection == GuideArrowEffectDirections.GAED_UpDown)
        {
            // From(true) treats 30 as relative, so the arrow starts 30 units above its place and
            // moves down to it in 0.3 s. The Yoyo loops with a count of -1 bounce it back and
            // forth forever.
            m_GuideImage.transform.DOLocalMoveY(30, 0.3f).From(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        else if (effectDirection == GuideArrowEffectDirections.GAED_LeftRight)
        {
            m_GuideImage.transform.DOLocalMoveX(30, 0.3f).From(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        else if (effectDirection == GuideArrowEffectDirections.GAED_Shake)
        {
            // Rotates toward an absolute z of 15 degrees and back, taking 0.2 s each way.
            m_GuideImage.transform.DORotate(new Vector3(0, 0, 15), 0.2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        else if (effectDirection == GuideArrowEffectDirections.GAED_HandUpDown)
        {
            // One cycle slides the hand 400 units down over 2 s, hides it, jumps it back up and
            // shows it again, 2.3 s in all. Restart then repeats the cycle.
            Sequence seq = DOTween.Sequence();
            seq.Append(m_GuideImage.transform.DOLocalMoveY(-400, 2f).SetRelative(true));
            seq.Append(m_GuideImage.DOFade(0, 0.1f));
            seq.Append(m_GuideImage.transform.DOLocalMoveY(400, 0.1f).SetRelative(true));
            seq.Append(m_GuideImage.DOFade(1f, 0.1f));

            seq.SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        else if (effectDirection == GuideArrowEffectDirections.GAED_HandLeftRight)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(m_GuideImage.transform.DOLocalMoveX(-400, 2f).SetRelative(true));
            seq.Append(m_GuideImage.DOFade(0, 0.1f));
            seq.Append(m_GuideImage.transform.DOLocalMoveX(400, 0.1f).SetRelative(true));
            seq.Append(m_GuideImage.DOFade(1f, 0.1f));

            seq.SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
    }

    private void HandleFinishGuide()
    {
        StartCoroutine("PopUp");
    }

    private IEnumerator PopUp()
    {
        yield return new WaitForEndOfFrame();
        Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);
        int nextGuideID = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "NextGuideID");
        if (nextGuideID > 0)
        {
            DelegetManager.DoGuidePopUp(nextGuideID);
        }
        Destroy(gameObject);
    }
}

/*
 * Runs one click-through tutorial step from a row of the guide table. SetData finds the scene
 * object the step points at and places a click area and an arrow image over it. It raises both
 * above other UI by sorting order and starts a looping tween on the arrow. When the player presses
 * the click area, BtnClick restores the target's layering and forwards a pointer click to the real
 * target. A coroutine then saves the step as passed, asks for the next step and destroys the
 * overlay. Awake and OnDestroy bracket the overlay's life with a shared stop-working counter and
 * the grid-swipe flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GuideClickController : MonoBehaviour
{
    public GameObject m_ClickArea;
    public Image m_GuideImage;
    public Image m_BG;

    /// <summary>
    /// The scene object this step points at; stays null when the row has no object name or the
    /// lookup finds nothing, and then layering, restoring and click forwarding are all skipped.
    /// </summary>
    private GameObject _ClickObj;
    private int _GuideID;
    /// <summary>
    /// Renderer whose sorting order UpdateAnimationLayer raised, kept with its previous order so
    /// RestoreAnimationLayer can put the old value back.
    /// </summary>
    private Renderer _render;
    private int _renderOrder;
    private RectTransform _ClickAreaRect;
    /// <summary>
    /// Black with alpha 2/255 (about 0.008), so a background using it is practically invisible.
    /// </summary>
    private Color _Color = new Color(0, 0, 0, 1.0f / 255.0f * 2);

    private void Awake()
    {
        // The click area's RectTransform is cached because SetData resizes it through sizeDelta.
        _ClickAreaRect = m_ClickArea.transform as RectTransform;
        // The shared counter is raised here and lowered in OnDestroy, so each overlay holds it for
        // exactly its own lifetime; grid swiping is switched off at the same time.
        ++Singleton<GlobalVariableManager>.Instance.m_StopWorking;
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
    }

    private void OnDestroy()
    {
        --Singleton<GlobalVariableManager>.Instance.m_StopWorking;
        // Particles and swiping come back only once the counter has dropped to zero or below;
        // while any other holder still counts, they stay off.
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            DelegetManager.DoShowParticle(true);
            Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
        }
    }

    public void SetData(int guideID)
    {
        _GuideID = guideID;
        // HasBG 2 gives the near-transparent backdrop and 3 gives opaque black; any other value
        // keeps the colour the prefab already has.
        int hasBGType = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "HasBG");
        if (hasBGType == 2)
        {
            m_BG.color = _Color;
        }
        else if (hasBGType == 3)
        {
            m_BG.color = Color.black;
        }

        string clickObjName = DataManager.GuideDB.GetDataByNameByID<string>(_GuideID, "ClickObjectName");
        GuideArrowDirections guideDir = (GuideArrowDirections)DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "IconDirection");
        int offsetX = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "OffsetX");
        int offsetY = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "OffsetY");

        Vector3 guidePos = new Vector3(offsetX, offsetY, 0);
        Vector3 guideScale = Vector3.one;
        Vector3 guideRotation = Vector3.zero;

        // The object name has two forms: a plain name found with GameObject.Find, or
        // "parent;index;child" with a 1-based index. For example "Panel;2;Btn" takes Panel's child
        // at index 1, then that child's child named "Btn". A ';' at position 0 does not count and
        // falls to the plain lookup.
        if (!string.IsNullOrEmpty(clickObjName) )
        {
            // Runs before the object lookup and receives the raw name string, including any ';'
            // parts.
            UpdateAnimationLayer(clickObjName);
            if (clickObjName.IndexOf(';') > 0)
            {
                string[] objsName = clickObjName.Split(';');
                string parentName = objsName[0];
                // The middle part must parse as an integer, or Convert.ToInt32 throws.
                int index = System.Convert.ToInt32(objsName[1]);
                GameObject parent = GameObject.Find(parentName);
                _ClickObj = parent.transform.GetChild(index - 1).FindChild(objsName[2]).gameObject;
            }
            else
            {
                _ClickObj = GameObject.Find(clickObjName);
            }
            if (_ClickObj != null)
            {
                // For these three names the target's localPosition is copied as it is. Any other
                // target is projected world to screen to main-canvas local coordinates. Example:
                // offsets (0, 120) plus a local position (50, -300) put the arrow at (50, -180),
                // while the click area sits at (50, -300).
                if (clickObjName == "UnlockBtn" || clickObjName == "CenterBtn" || clickObjName == "RightBtn")
                {
                    Vector3 localPos = _ClickObj.transform.localPosition;
                    guidePos += localPos;
                    m_ClickArea.transform.localPosition = localPos;
                }
                else
                {
                    Vector3 pos = _ClickObj.transform.position;
                    Camera mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
                    // Depth is zeroed before projecting, so only the x and y of the world position
                    // decide the screen point.
                    pos.z = 0;
                    Canvas mainCanvas = GameObject.FindGameObjectWithTag("MainCvs").GetComponent<Canvas>();
                    Vector2 canvasPos;
                    // If the conversion fails, the click area stays where it is and the arrow
                    // keeps only the table offsets.
                    if (RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas.transform as RectTransform, mainCamera.WorldToScreenPoint(pos), mainCamera, out canvasPos))
                    {
                        guidePos += new Vector3(canvasPos.x, canvasPos.y, 0);
                        m_ClickArea.transform.localPosition = new Vector3(canvasPos.x, canvasPos.y, 0);
                    }
                }
            }
        }

        // The target gets sorting order 100 and the click area 110, so the click area always sorts
        // above the highlighted target and receives the press.
        UpdateObjLayer(_ClickObj, 100);

        // The arrow image points up by default. Down mirrors it vertically, Left and Right rotate
        // it 90 and 270 degrees, and GAD_None is treated like Up.
        switch(guideDir)
        {
            case GuideArrowDirections.GAD_None:
            case GuideArrowDirections.GAD_Up:
                break;
            case GuideArrowDirections.GAD_Down:
                guideScale.y = -1;
                break;
            case GuideArrowDirections.GAD_Left:
                guideRotation.z = 90;
                break;
            case GuideArrowDirections.GAD_Right:
                guideRotation.z = 270;
                break;
        }

        m_GuideImage.transform.localPosition = guidePos;
        m_GuideImage.transform.localScale = guideScale;
        m_GuideImage.transform.eulerAngles = guideRotation;

        int clickW = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "ClickWidth");
        int clickH = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "ClickHeight");
        // The size changes when either value is positive. Both zero keep the prefab size, but one
        // zero does not: 200 and 0 give a 200 by 0 area.
        if (clickW > 0 || clickH > 0)
        {
            _ClickAreaRect.sizeDelta = new Vector2(clickW, clickH);
        }

        UpdateObjLayer(m_ClickArea, 110);

        GuideArrowEffectDirections guideEffectDir = (GuideArrowEffectDirections)DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "IconEffectDirection");
        if (guideEffectDir == GuideArrowEffectDirections.GAED_UpDown)
        {
            // With From(true) the arrow starts 30 units above its placed position and moves back
            // down. The yoyo loop bounces it every 0.3 seconds forever.
            m_GuideImage.transform.DOLocalMoveY(30, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).From(true);
        }
        else if (guideEffectDir == GuideArrowEffectDirections.GAED_LeftRight)
        {
            m_GuideImage.transform.DOLocalMoveX(30, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).From(true);
        }
        else if (guideEffectDir == GuideArrowEffectDirections.GAED_Shake)
        {
            // Rotates to an absolute z of 15 degrees and back, endlessly, whatever rotation the
            // direction step set.
            m_GuideImage.transform.DORotate(new Vector3(0, 0, 15), 0.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
        else if (guideEffectDir == GuideArrowEffectDirections.GAED_HandUpDown)
        {
            // Hand gesture: slides 400 units down over 2 seconds, fades out, jumps back up 400
            // units, fades in, then restarts forever.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(m_GuideImage.transform.DOLocalMoveY(-400, 2.0f).SetRelative());
            mySequence.Append(m_GuideImage.DOFade(0, 0.1f));
            mySequence.Append(m_GuideImage.transform.DOLocalMoveY(400, 0.1f).SetRelative());
            mySequence.Append(m_GuideImage.DOFade(1, 0.1f));
            mySequence.SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        else if (guideEffectDir == GuideArrowEffectDirections.GAED_HandLeftRight)
        {
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(m_GuideImage.transform.DOLocalMoveX(-400, 2.0f).SetRelative());
            mySequence.Append(m_GuideImage.DOFade(0, 0.1f));
            mySequence.Append(m_GuideImage.transform.DOLocalMoveX(400, 0.1f).SetRelative());
            mySequence.Append(m_GuideImage.DOFade(1, 0.1f));
            mySequence.SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
    }

    public void BtnClick()
    {
        // Layering is undone before the click is forwarded, so the target handles the click with
        // its normal sorting.
        restoreObjLayer();
        RestoreAnimationLayer();
        if (_ClickObj != null)
        {
            // A synthetic pointer event is sent to the target's pointer-click handlers, so the
            // real button reacts as if the player had pressed it.
            PointerEventData pem = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(_ClickObj,  pem, ExecuteEvents.pointerClickHandler);
        }

        // Started by method name, so renaming PopUp breaks this call without a compile error.
        StartCoroutine("PopUp");
    }

    private IEnumerator PopUp()
    {
        // Waiting for the end of the frame lets the forwarded click finish its work before the
        // step is saved and the next one is requested.
        yield return new WaitForEndOfFrame();

        Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);

        // A positive NextGuideID chains straight into the next step through the guide pop-up
        // event; zero or less ends the chain.
        int nextGuideID = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "NextGuideID");
        if (nextGuideID > 0)
        {
            DelegetManager.DoGuidePopUp(nextGuideID);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Works only when the object is not null. GraphicRaycaster requires a Canvas, so adding it
    /// also gives the object a Canvas if it had none. That canvas then overrides sorting on the
    /// "UI" layer at the given order.
    /// </summary>
    private void UpdateObjLayer(GameObject go, int orderIndex)
    {
        if (go != null)
        {
            go.AddComponent<GraphicRaycaster>();

            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.overrideSorting = true;
                canvas.sortingLayerName = "UI";
                canvas.sortingOrder = orderIndex;
            }
        }
    }

    private void restoreObjLayer()
    {
        if (_ClickObj != null)
        {
            // The Canvas is removed only when a GraphicRaycaster is found on the target; both
            // removals take effect at the end of the frame.
            GraphicRaycaster gr = _ClickObj.GetComponent<GraphicRaycaster>();
            if (gr != null)
            {
                Destroy(gr);
                Canvas canvas = _ClickObj.GetComponent<Canvas>();
                if (canvas != null)
                {
                    Destroy(canvas);
                }
            }
        }
    }

    private void UpdateAnimationLayer(string name)
    {
        // Only map-scene steps do this. The object named "<name>Anim" (for example
        // "UnlockBtnAnim") has its renderer's sorting order remembered and then raised to 100.
        GuideTrigerTypes trigerType = (GuideTrigerTypes)DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "TrigerCondition");
        if (trigerType == GuideTrigerTypes.GTT_MapScene)
        {
            string animName = string.Format("{0}Anim", name);
            GameObject animGO = GameObject.Find(animName);
            if (animGO != null)
            {
                _render = animGO.GetComponent<Renderer>();
                if (_render != null)
                {
                    _renderOrder = _render.sortingOrder;
                    _render.sortingOrder = 100;
                }
            }
        }
    }

    private void RestoreAnimationLayer()
    {
        // Does nothing unless UpdateAnimationLayer captured a renderer.
        if (_render != null)
        {
            _render.sortingOrder = _renderOrder;
        }
    }
}

/*
 * Highlights scene objects for an image guide step. SetData finds them by name and puts them in
 * the UI sorting layer at order 100, lifts one animation renderer to 100, and sorts m_Block at
 * 110. A button click waits two seconds, puts the layers back, saves the step and opens any next
 * guide before the object destroys itself. While it lives it holds m_StopWorking and blocks grid
 * swiping. OnDestroy allows swiping again once no holder is left, and resumes the battle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GuideImageController : MonoBehaviour
{
    public GameObject m_Block;

    private int _GuideID;
    /// <summary>
    /// Each object found is stored at the same index in _ClickObjArray. A name that is not found
    /// leaves its slot null, and restoreObjLayer skips null slots.
    /// </summary>
    private string[] _ClickObjName = new string[]{"Cannon01", "Anger"};
    private GameObject[] _ClickObjArray = new GameObject[2];
    private Renderer _render;
    /// <summary>
    /// The sorting order the animation renderer had before it was lifted to 100;
    /// RestoreAnimationLayer writes it back.
    /// </summary>
    private int _renderOrder;
    private string _ClickAnimName = "jineng_chongman(Clone)";

    private void Awake()
    {
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
    }

    private void OnDestroy()
    {
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
        }
        DelegetManager.DoContinueBattle();
    }

    public void SetData(int guideID)
    {
        _GuideID = guideID;

        GameObject tmpObj = null;
        for (int i = 0; i < _ClickObjName.Length; i++)
        {
            tmpObj = GameObject.Find(_ClickObjName[i]);
            if (tmpObj != null)
            {
                _ClickObjArray[i] = tmpObj;
                UpdateObjLayer(tmpObj, 100);
            }
        }
        UpdateAnimationLayer(_ClickAnimName);
        UpdateObjLayer(m_Block, 110);
    }

    public void BtnClick()
    {
        StartCoroutine("PopUp");
    }

    private IEnumerator PopUp()
    {
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < _ClickObjArray.Length; i++)
        {
            restoreObjLayer(_ClickObjArray[i]);
        }
        RestoreAnimationLayer();
        Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);
        int nextGuideID = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "NextGuideID");
        if (nextGuideID > 0)
        {
            DelegetManager.DoGuidePopUp(nextGuideID);
        }
        Destroy(gameObject);
    }

    private void UpdateObjLayer(GameObject go, int orderIndex)
    {
        if (go != null)
        {
            go.AddComponent<GraphicRaycaster>();
            Canvas cs = go.GetComponent<Canvas>();
            if (cs != null)
            {
                // overrideSorting lets this Canvas sort on its own instead of with its parent
                // Canvas, so the order set here takes effect.
                cs.overrideSorting = true;
                cs.sortingLayerName = "UI";
                cs.sortingOrder = orderIndex;
            }
            else
            {
                Debug.Log("_ClickObj no canvas");
            }
        }
    }

    private void restoreObjLayer(GameObject obj)
    {
        if (obj != null)
        {
            // A GraphicRaycaster marks an object changed by UpdateObjLayer. When one is present,
            // both it and the Canvas are removed rather than reset to their earlier values; when
            // none is present, the object is left alone.
            GraphicRaycaster gr = obj.GetComponent<GraphicRaycaster>();
            if (gr != null)
            {
                Destroy(gr);
                Canvas cs = obj.GetComponent<Canvas>();
                if (cs != null)
                {
                    Destroy(cs);
                }
            }

        }
    }

    private void UpdateAnimationLayer(string animationName)
    {
        GameObject obj = GameObject.Find(animationName);
        if (obj != null)
        {
            _render = obj.GetComponent<Renderer>();
            if (_render != null)
            {
                _renderOrder = _render.sortingOrder;
                _render.sortingOrder = 100;
            }
        }
    }

    private void RestoreAnimationLayer()
    {
        if (_render != null)
        {
            _render.sortingOrder = _renderOrder;
        }
    }
}

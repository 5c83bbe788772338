/*
 * Plays a story guide as a typewriter. SetData loads four text segments and starts the first, and
 * Update reveals characters each frame in proportion to elapsed time. When a line is fully shown,
 * PlayNextLine waits a second, swaps in the matching story texture and starts the next line. After
 * the last line, PopUp waits a second, saves the step, opens any next guide and destroys the
 * object. BtnClick starts PopUp at once, whatever line is showing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GuideStoryController : MonoBehaviour
{
    [Range(0.001f, 0.3f)]
    [SerializeField]
    public float m_IntervalForCharacterDisplay = 0.05f;

    public RawImage m_StoryImage;
    public Text m_Dialog;

    private string[] _Segments;

    private float _TimeUntilDisplay;
    private float _TimeElapsed = 1f;
    private string _CurrentText = string.Empty;
    private int _CurrentLine;
    private int _LastUpdateCharacter = -1;
    private int _GuideID;
    private Texture2D _Map;
    /// <summary>
    /// Cleared when Update starts a coroutine and set again at the end of PlayNextLine, so a
    /// pending line change is started only once.
    /// </summary>
    private bool _PlayNextFlag = true;

    public void SetData(int guideID)
    {
        _GuideID = guideID;
        CreateSegments();
        SetNextLine();
    }

    private void CreateSegments()
    {
        _Segments = new string[4];
        _Segments[0] = DataManager.GetDocText(188);
        _Segments[1] = DataManager.GetDocText(189);
        _Segments[2] = DataManager.GetDocText(190);
        _Segments[3] = DataManager.GetDocText(191);
    }

    void Update()
    {
        if (IsCompleteDisplayText)
        {
            if (_CurrentLine < _Segments.Length)
            {
                if (_PlayNextFlag)
                {
                    _PlayNextFlag = false;
                    StartCoroutine("PlayNextLine");
                }
            }
            else if (_PlayNextFlag)
            {
                // Once all lines are shown PopUp starts once, not on each frame of its wait.
                _PlayNextFlag = false;
                StartCoroutine("PopUp");
            }
        }
        // The count is the fraction of the line's time that has passed, times its length. A
        // 20-character line at 0.05 s per character lasts 1 s, so 0.5 s in it shows 10 characters.
        // The clamp keeps the count between 0 and the full length.
        var numberOfCharactersToShow = (int)(Mathf.Clamp01((Time.time - _TimeElapsed) / _TimeUntilDisplay) * _CurrentText.Length);
        if (numberOfCharactersToShow != _LastUpdateCharacter)
        {
            m_Dialog.text = _CurrentText.Substring(0, numberOfCharactersToShow);

            _LastUpdateCharacter = numberOfCharactersToShow;
        }
    }
        
    bool IsCompleteDisplayText { get { return Time.time > _TimeElapsed + _TimeUntilDisplay; } }

    void SetNextLine()
    {
        _CurrentText = _Segments[_CurrentLine];
        _TimeUntilDisplay = _CurrentText.Length * m_IntervalForCharacterDisplay;
        _TimeElapsed = Time.time;
        _CurrentLine++;
        _LastUpdateCharacter = -1;
    }

    public void BtnClick()
    {
        StartCoroutine("PopUp");
    }

    private IEnumerator PopUp()
    {
        yield return new WaitForSeconds(1);
        EndGuide();
    }

    private void EndGuide()
    {
        Singleton<PlayerManager>.Instance.SaveGuide(_GuideID);
        int nextGuideID = DataManager.GuideDB.GetDataByNameByID<int>(_GuideID, "NextGuideID");
        if (nextGuideID > 0)
        {
            DelegetManager.DoGuidePopUp(nextGuideID);
        }
        Destroy(gameObject);
    }

    private IEnumerator PlayNextLine()
    {
        yield return new WaitForSeconds(1f);

        if (_Map != null)
        {
            Resources.UnloadAsset(_Map);
            _Map = null;
        }

        // _CurrentLine already points one past the line about to be shown, so segment 1 pairs with
        // story02 and segment 3 with story04. The first segment keeps whatever texture
        // m_StoryImage already has.
        _Map = Resources.Load<Texture2D>(string.Format("Textures/story0{0}", (_CurrentLine) + 1));
        m_StoryImage.texture = _Map;
        SetNextLine();
        _PlayNextFlag = true;
    }
}

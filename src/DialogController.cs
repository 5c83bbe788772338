/*
 * Types out each string in m_Segments one character at a time. A click finishes the current line
 * at once, and once the line is fully shown, a click moves to the next.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{
    [SerializeField, Range(0.001f, 0.3f)]
    public float m_IntervalForCharacterDisplay = 0.05f;
    public Text m_Dialog;
    public string[] m_Segments;

    private string _CurrentText = string.Empty;
    private float _TimeUntilDisplay = 0;
    private float _TimeElapsed = 1;
    private int _CurrentLine = 0;
    private int _LastUpdateCharacter = -1;

    private bool IsCompleteDisplayText
    {
        get
        {
            return Time.time > _TimeElapsed + _TimeUntilDisplay;
        }
    }

    void Start()
    {
        // Start needs at least one entry in m_Segments.
        SetNextLine();
    }

    void Update()
    {
        if (IsCompleteDisplayText)
        {
            if (_CurrentLine < m_Segments.Length && Input.GetMouseButtonDown(0))
            {
                SetNextLine();
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // A zero duration makes the ratio below infinite once any time has passed, so Clamp01
            // gives 1 and the whole line shows.
            _TimeUntilDisplay = 0;
        }

        // For example, 20 characters at 0.05 s each take 1 s, so 0.5 s in shows 10 characters.
        int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - _TimeElapsed) / _TimeUntilDisplay) * _CurrentText.Length);
        if (displayCharacterCount != _LastUpdateCharacter)
        {
            m_Dialog.text = _CurrentText.Substring(0, displayCharacterCount);
            _LastUpdateCharacter = displayCharacterCount;
        }
    }

    void SetNextLine()
    {
        _CurrentText = m_Segments[_CurrentLine];
        _TimeUntilDisplay = _CurrentText.Length * m_IntervalForCharacterDisplay;
        _TimeElapsed = Time.time;
        _CurrentLine++;
        // Reset to -1 so the first frame of the new line always rewrites the text.
        _LastUpdateCharacter = -1;
    }
}

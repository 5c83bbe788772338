/*
 * Keeps a UI Text's content in sync with a document ID looked up through DataManager, in edit mode
 * as well as play mode. Start or assigning a new DocID raises a change flag; Update then fetches
 * the text, clearing the flag only once DocDB exists.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class LocalizationContent : MonoBehaviour
{
    [SerializeField]
    int _DocID;

    bool _DocIDChanged;
    bool _IsLoadDB = true;

    UnityEngine.UI.Text _DocText;

    public int DocID
    {
        get
        {
            return _DocID;
        }

        set
        {
            // Assigning the current ID leaves the flag alone, so no reload happens.
            if (value != _DocID)
            {
                _DocID = value;
                _DocIDChanged = true;
            }
        }
    }

    void Awake()
    {
        if (null == _DocText)
        {
            _DocText = gameObject.GetComponent<UnityEngine.UI.Text>();
        }
    }

    void Start()
    {
        _DocIDChanged = true;
    }

    void Update()
    {
        // An ID of 0 never triggers a lookup, so the text keeps whatever it already shows.
        if (true == _DocIDChanged
            && true == _IsLoadDB
            && _DocID != 0)
        {
            // Stays set while the database is not ready, so the lookup is retried on a later frame.
            _DocIDChanged = null == DataManager.DocDB;
            ChangedCurrentText();
        }
    }

    void ChangedCurrentText()
    {
        if (null != _DocText
            && null != DataManager.DocDB)
        {
            string docText = DataManager.GetDocText(_DocID);
            // A missing or empty entry blanks the label instead of keeping the previous text.
            if (false == string.IsNullOrEmpty(docText))
            {
                _DocText.text = docText;

            }
            else
            {
                _DocText.text = string.Empty;
            }
        }
    }

}

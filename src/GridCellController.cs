/*
 * One tile of a 2048-style grid: _cellNumber holds the tile value (0 when blank), and while the
 * tile is locked it holds a lock index instead and the value waits in _LockNumber. Callers fill
 * the pending fields _toIndex, _toNumber, _ToPos and _showMergeEffect, then PlayMove animates the
 * tile and SequenceData passes those fields through DelegetManager.DoGridSequenceData before
 * clearing the cell. Update counts timed locks down while the game is not stopped, and the
 * UnlockGird and MonsterSkillNumber events release locks and toggle the highlight border.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GridCellController : MonoBehaviour {
    public GameObject m_Border;
	public Sprite[] m_Sprites;
    public bool IsSelected;

    public Image m_CellImage;
    public  int _cellIndex = -1;
    public int _toNumber = 0;
    /// <summary>
    /// Target local position for PlayMove; Vector3.zero means no move, so a target exactly at the
    /// origin counts as none.
    /// </summary>
    public Vector3 _ToPos = Vector3.zero;
    public int _toIndex = -1;
    public bool _showMergeEffect = false;
    Vector3 _mergeScale = new Vector3(1.2f, 1.2f, 1.2f);
    int _LockType = 0;
    bool _IsObstruct = false;
    int _LockNumber = 0;
    int _cellNumber = 0;
    /// <summary>
    /// _LockTime is remaining whole seconds; _LockTimeDelta accumulates frame time toward the next
    /// decrement.
    /// </summary>
    int _LockTime;
    float _LockTimeDelta;

    void Awake()
    {
        Singleton<DelegetManager>.Instance.UnlockGird += UnlockImage;
        Singleton<DelegetManager>.Instance.MonsterSkillNumber += ShowBorder;
        m_Border.SetActive(false);
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.UnlockGird -= UnlockImage;
        Singleton<DelegetManager>.Instance.MonsterSkillNumber -= ShowBorder;
    }
    
    public int CellNumber
    {
        get{ return _cellNumber; }
        set{
            _cellNumber = value;
        }

    }

    public bool IsBlank
    {
        get{ return _cellNumber == 0;}
    }

    public bool IsLock
    {
        get
        {
            return _LockType > 0;
        }
    }

    public bool IsObstruct
    {
        get
        {   
            return _IsObstruct;
        }
    }
        
	public bool IsMax
    {
        get
        {
            // 2048 is treated as the top tile value.
            return _cellNumber == 2048;
        }
    }

    public Sprite GetSprite(string name)
    {
        for(int i = 0; i < m_Sprites.Length; i ++)
        {
            Sprite temp = m_Sprites[i];
            if(temp != null && temp.name == name)
            {
                return temp;   
            }
        }
        
        // Unknown names fall back to the first sprite; an empty m_Sprites array throws here.
        return m_Sprites[0];
    }

    public void CreateImage()
    {
        int random = Random.Range(0,100);
        // Random.Range with ints excludes 100, so 0-74 (75%) makes a 2 and 75-99 (25%) a 4.
        if(random < 75)
        {
            m_CellImage.sprite = GetSprite("2");
            _cellNumber = 2;
        }
        else
        {
            m_CellImage.sprite = GetSprite("4");
            _cellNumber = 4;
        }
        
        m_CellImage.SetNativeSize();
        
        // Starts at zero scale, then grows to full size and fades to opaque together over 0.08 s.
        m_CellImage.transform.localScale = Vector3.zero;
Sequence sequence = DOTween.Sequence();
        sequence.Insert(0, m_CellImage.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear));

        sequence.Insert(0, m_CellImage.DOFade(1, 0.08f).SetEase(Ease.Linear));
    }

    public void CreateImage(int number)
    {
        m_CellImage.sprite = GetSprite(number.ToString());
        _cellNumber = number;
        
        m_CellImage.SetNativeSize();
        
        m_CellImage.transform.localScale = Vector3.zero;
Sequence sequence = DOTween.Sequence();
        sequence.Insert(0, m_CellImage.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear));
        sequence.Insert(0, m_CellImage.DOFade(1, 0.08f).SetEase(Ease.Linear));
    }

    public void ChangeImage(int number)
    {
        m_CellImage.sprite = GetSprite(number.ToString());

        m_CellImage.SetNativeSize();
        _cellNumber = number;
        _toNumber = 0;
        _ToPos = Vector3.zero;
        _toIndex = -1;
        _showMergeEffect = false;
    }

    public void SetData(GridModel model)
    {
        // Values of 100000 or more are lock markers: the sprite comes from the lock type and the
        // raw number is stored as the cell value.
        if(model.CellNumber >= 100000)
        {
            switch((GunUnlockTypes)model.LockType)
            {
                case GunUnlockTypes.GULT_IceLock:
                    m_CellImage.sprite = GetSprite("LockEvil");
                    break;
                case GunUnlockTypes.GULT_WoodLock:
                    m_CellImage.sprite = GetSprite("LockWood");
                    break;
                case GunUnlockTypes.GULT_EvilLock:
                    m_CellImage.sprite = GetSprite("LockFrozen");
                    break;
            }
        }
        else
        {
            m_CellImage.sprite = GetSprite(model.CellNumber.ToString());
        }
       
        m_CellImage.SetNativeSize();
        _cellNumber = model.CellNumber;
        _toNumber = 0;
        _ToPos = Vector3.zero;
        _toIndex = -1;
        _showMergeEffect = false;
        
        _LockNumber = model.LockNumber;
        _LockType = model.LockType;
        _LockTime = model.LockTime;
        _IsObstruct = model.IsObstruct;
    }

    public void ChangeImageByLock(int type, int lockIndex, int lockNumber, int lockTime)
    {
        _LockType = type;
        switch((GunUnlockTypes)type)
        {
            case GunUnlockTypes.GULT_IceLock:
                m_CellImage.sprite = GetSprite("LockEvil");
                break;
            case GunUnlockTypes.GULT_WoodLock:
                m_CellImage.sprite = GetSprite("LockWood");
                break;
            case GunUnlockTypes.GULT_EvilLock:
                m_CellImage.sprite = GetSprite("LockFrozen");
                break;
        }
      
        
        m_CellImage.SetNativeSize();
        _LockNumber = lockNumber;
        // As in LockImage, the cell value becomes the lock index and lockNumber is the value
        // restored on unlock; _LockTimeDelta keeps its old count.
        _cellNumber = lockIndex;
        _LockTime = lockTime;
        _toNumber = 0;
        _ToPos = Vector3.zero;
        _toIndex = -1;
        _showMergeEffect = false;
    }

    public void ClearImage()
    {
        m_CellImage.sprite = GetSprite("0");
       
        m_CellImage.SetNativeSize();
        // Undoes the offset PlayMove applied to the image; _LockNumber and _IsObstruct are not
        // reset.
        m_CellImage.transform.localPosition = Vector3.zero;
        _cellNumber = 0;
        _ToPos = Vector3.zero;
        _toNumber = 0;
        _toIndex = -1;
        _showMergeEffect = false;
        _LockType = 0;
        _LockTime = 0;

        m_Border.SetActive(false);
    }

	public void LockImage(GunUnlockTypes type, int lockIndex, int lockTime)
    {
        _LockType = (int)type;
        // Saves the current value so an unlock or timeout can restore it, then overwrites
        // _cellNumber with the lock index.
        _LockNumber = _cellNumber;
        _cellNumber = lockIndex;
        _LockTime = lockTime;
        _LockTimeDelta = 0;

        switch(type)
        {
            case GunUnlockTypes.GULT_IceLock:
                m_CellImage.sprite = GetSprite("LockEvil");
                break;
            case GunUnlockTypes.GULT_WoodLock:
                m_CellImage.sprite = GetSprite("LockWood");
                break;
            case GunUnlockTypes.GULT_EvilLock:
                m_CellImage.sprite = GetSprite("LockFrozen");
                break;
        }

        m_CellImage.SetNativeSize();
    }

    void Update()
    {
        if(IsLock && _LockTime > 0 && Singleton<GlobalVariableManager>.Instance.m_StopWorking == 0)
        {
            _LockTimeDelta += Time.deltaTime;
            // The accumulator resets to zero instead of subtracting 1, so each tick takes slightly
            // more than a second; lockTime 3 expires after about 3 s of unpaused play.
            if(_LockTimeDelta > 1)
            {
                _LockTimeDelta = 0;
                _LockTime --;
                if(_LockTime == 0)
                {
                    // Restoring the saved value through ChangeImage also clears the pending move
                    // fields.
                    ChangeImage(_LockNumber);
                    _LockType = 0;
                    _LockTime = 0;
                }
            }
        }
    }

    public void ObstructImage()
    {
        _IsObstruct = true;
        m_CellImage.sprite = GetSprite("LockBlank");
        m_CellImage.SetNativeSize();
    }

    public void UnlockImage(int type)
    {
        bool releasedByEvil = false;
        // An evil unlock also releases ice and wood locks.
        if(type == (int)GunUnlockTypes.GULT_EvilLock){
            if(_LockType == (int)GunUnlockTypes.GULT_IceLock || _LockType == (int)GunUnlockTypes.GULT_WoodLock){
                releasedByEvil = true;
            }
        }

        // Any lock type also releases its own type, restoring the saved value; type 0 matches an
        // unlocked cell and just reloads the sprite for _LockNumber.
        if(_LockType == type || releasedByEvil)
        {
            ChangeImage(_LockNumber);
            _LockType = 0;
            _LockTime = 0;
            _LockTimeDelta = 0;
        }
    }

    /// <summary>
    /// Zeroes the value and pending move but, unlike ClearImage, leaves the sprite, position, lock
    /// and border alone.
    /// </summary>
    public void disapper()
    {
        _cellNumber = 0;
        _ToPos = Vector3.zero;
        _toNumber = 0;
        _toIndex = -1;
        _showMergeEffect = false;
    }

    public void PlayMove()
    {
        if(_ToPos != Vector3.zero)
        {
            m_Border.SetActive(false);
            Vector3 pos = transform.localPosition;
            Vector3 offset = _ToPos - pos;

            // Moves the cell last among its siblings so the sliding image draws above the others.
            transform.SetSiblingIndex(100);

// The image slides by the offset from this cell to the target in 0.08 s with pixel snapping, and
// hands off only when it lands.
m_CellImage.transform.DOLocalMove(offset, 0.08f, true).SetEase(Ease.Linear).OnComplete(
                                                                                  delegate(){
                                                                                      
                                                                                      SequenceData();

                                                                                  });
        }
        else if(_toNumber > 0 && _toNumber != CellNumber)
        {
            // A tile that stays put but changes value hands off at once, with no slide.
            m_Border.SetActive(false);
            SequenceData();
        }
    }

	public void SequenceData()
    {
        // Arguments are read before ClearImage runs, so the pending move and lock data reach the
        // handler before being reset.
        DelegetManager.DoGridSequenceData(_toIndex, _toNumber, _showMergeEffect, _LockType, _LockNumber, _LockTime);
        ClearImage();
    }

    public void PlayScale()
    {
        if(_showMergeEffect)
        {
            // Clearing the flag first plays the 1.2x pulse once: up then back, 0.16 s in total.
            _showMergeEffect = false;
Sequence sequence = DOTween.Sequence();
sequence.Append(m_CellImage.transform.DOScale(_mergeScale,0.08f).SetEase(Ease.Linear));
                    sequence.Append(m_CellImage.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear));
        }
    }
    
    public int LockNumber
    {
        get{ 
            return _LockNumber;
            }
    }
    
    public int LockTime
    {
        get{
            return _LockTime;
        }
    }
    
    public int LockType
    {
        get{
            return _LockType;
        }
    }


    void ShowBorder(int number, bool showFlag)
    {
        // Blank, locked and obstructed cells keep their border unchanged; others show it only when
        // their value equals number.
        if(_cellNumber > 0 && !IsLock && !_IsObstruct)
        {
            if(number == _cellNumber)
            {
                m_Border.SetActive(showFlag);
            }
            else
            {
                m_Border.SetActive(false);
            }
        }
    }

    public void CheckBorder()
    {
        if(_cellNumber > 0 && !IsLock && !_IsObstruct)
        {
            // Same rule as ShowBorder, compared with the global m_MonsterSkillNumber and showing
            // the border on a match.
            if(_cellNumber == Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber)
            {
                m_Border.SetActive(true);
            }
            else
            {
                m_Border.SetActive(false);
            }
        }
    }

    public bool CanDoubleTap()
    {
        // Only non-blank, unlocked, unobstructed tiles qualify.
        if (_cellNumber > 0 && !IsLock && !_IsObstruct)
        {
            return true;
        }
        return false;
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The board's input: starts the board with the battle scene, turns a swipe into m_SwipeDirect and a
/// double tap on a tile into anger, and keeps the guide's touch lock. The board is saved after each
/// move or tap it handles.
/// </summary>
public class GridTouchController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public GridsController m_Grids;

	private const float SWIPE_DISTANCE = 50f;		//滑动的最小距离
	private const float DOUBLE_TAP_TIME = 0.3f;	//双击的间隔
	private const float SAVE_DELAY = 0.5f;		//等待格子动画结束后保存

	private GuideLockTouchTypes _LockType = GuideLockTouchTypes.GLTT_None;
	private Vector2 _DownPos;
	private GridCellController _LastTapCell;
	private float _LastTapTime = -1;

	void Awake()
	{
		Singleton<DelegetManager>.Instance.GuideLockTouch += HandleGuideLockTouch;
	}

	void OnDestroy()
	{
		Singleton<DelegetManager>.Instance.GuideLockTouch -= HandleGuideLockTouch;
	}

	void Start()
	{
		m_Grids.OnStart();
	}

	void HandleGuideLockTouch(GuideLockTouchTypes type)
	{
		_LockType = type;
	}

	/// <summary>
	/// A guided step takes only its own touch, even while the guide pauses the battle; otherwise the
	/// board takes input while it may be swiped and the battle runs.
	/// </summary>
	bool CanTouch(GuideLockTouchTypes touch)
	{
		if(_LockType != GuideLockTouchTypes.GLTT_None)
		{
			return _LockType == touch;
		}
		return Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid
			&& Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_DownPos = eventData.position;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Vector2 delta = eventData.position - _DownPos;
		if(delta.magnitude >= SWIPE_DISTANCE)
		{
			_LastTapCell = null;
			Swipe(delta);
		}
		else
		{
			GridCellController cell = eventData.pointerEnter == null ? null : eventData.pointerEnter.GetComponentInParent<GridCellController>();
			if(cell != null && cell == _LastTapCell && Time.time - _LastTapTime <= DOUBLE_TAP_TIME)
			{
				_LastTapCell = null;
				DoubleTap(cell);
			}
			else
			{
				_LastTapCell = cell;
				_LastTapTime = Time.time;
			}
		}
	}

	void Swipe(Vector2 delta)
	{
		SwipeDirections direct;
		GuideLockTouchTypes touch = GuideLockTouchTypes.GLTT_None;
		if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
		{
			direct = delta.x > 0 ? SwipeDirections.SD_Right : SwipeDirections.SD_Left;
			if(direct == SwipeDirections.SD_Left) touch = GuideLockTouchTypes.GLTT_Left;
		}
		else
		{
			direct = delta.y > 0 ? SwipeDirections.SD_Up : SwipeDirections.SD_Down;
			if(direct == SwipeDirections.SD_Down) touch = GuideLockTouchTypes.GLTT_Down;
		}

		if(!CanTouch(touch))
		{
			return;
		}
		Singleton<GlobalVariableManager>.Instance.m_SwipeDirect = direct;
		FinishGuideTouch();
		SaveGridLater();
	}

	void DoubleTap(GridCellController cell)
	{
		int index = cell._cellIndex;
		int number = cell.CellNumber;
		if(cell.IsLock)
		{
			// A double tap breaks the lock on the tile's kind of lock.
			if(CanTouch(GuideLockTouchTypes.GLTT_Double))
			{
				DelegetManager.DoUnlockGird(cell.LockType);
				SaveGridLater();
			}
			return;
		}
		if(!cell.CanDoubleTap())
		{
			return;
		}
		if(!CanTouch(GuideLockTouchTypes.GLTT_Double))
		{
			// The tile stays as it is.
			DelegetManager.DoScaleGrid(index, number, false);
			return;
		}

		// Swiping waits until the anger lands (EnergyBarController turns it back on).
		Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
		DelegetManager.DoScaleGrid(index, number, true);
		DelegetManager.DoAddAngerBy2048(cell.transform.position, number);
		DelegetManager.DoClearGrid(index);
		if(number == Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber)
		{
			DelegetManager.DoCancelMonsterSkill(number);
		}
		FinishGuideTouch();
		SaveGridLater();
	}

	void FinishGuideTouch()
	{
		if(_LockType != GuideLockTouchTypes.GLTT_None)
		{
			_LockType = GuideLockTouchTypes.GLTT_None;
			DelegetManager.DoFinishGuide();
		}
	}

	void SaveGridLater()
	{
		CancelInvoke("SaveGrid");
		Invoke("SaveGrid", SAVE_DELAY);
	}

	void SaveGrid()
	{
		Singleton<PlayerManager>.Instance.SetGridList(m_Grids.m_GridCells);
	}
}

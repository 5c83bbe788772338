/*
 * Runs a 4x4 board of merging number tiles. Update takes a swipe direction from a shared global.
 * One of four move routines then slides and merges the numbers through m_GridArray and tells each
 * moving cell where to animate. A new tile appears in a random blank cell shortly after any move
 * that changed the board. OnStart restores a saved layout or loads a default one, then builds the
 * 2D view the moves read, so it must run before the first swipe. Other events arrive through
 * handlers registered with DelegetManager in Awake: merge results redraw cells and award gold,
 * energy and merge counts, and monster attacks clear, lock or renumber randomly chosen cells.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GridsController : MonoBehaviour
{
	/// <summary>
	/// Board width and height. m_GridArray is sized from this value when the field is initialized,
	/// so m_GridCells must hold GRID_ROW_COUNT squared cells (16 at 4) in row-major order.
	/// </summary>
	public static int GRID_ROW_COUNT = 4;


	public GridCellController[]	m_GridCells;
	/// <summary>
	/// Row-and-column view of the same cell objects as m_GridCells. It is filled by InitGridArray,
	/// and the move routines index only this array.
	/// </summary>
	private GridCellController[,]	m_GridArray		= new GridCellController[GRID_ROW_COUNT,GRID_ROW_COUNT];
	/// <summary>
	/// Cell count, cached from m_GridCells in Awake and used as the bound for every flat scan.
	/// </summary>
	private int	_Max;
	private bool	_Debug			=	false;

	public GameObject	m_MonsterSkillEffect;
	public GameObject	m_DisapearEffect;
	/// <summary>
	/// Counter behind GenerateLockIndex, so the first lock gets 100001.
	/// </summary>
	private int	_LockIndex		=	100000;
	public AudioClip	m_MoveSound;

	void Awake()
	{
		_Max	=	m_GridCells.Length;
		// Each handler added here is removed in OnDestroy, so the shared DelegetManager instance
		// stops calling this board once it is destroyed.
		Singleton<DelegetManager>.Instance.GridSequenceData	+=	RefreshGrid;
		Singleton<DelegetManager>.Instance.ClearGrid	+=	ClearGrid;
		Singleton<DelegetManager>.Instance.MonsterClearAttack+=	ClearAttackGird;
		Singleton<DelegetManager>.Instance.MonsterChangeAttack	+=	ChangeAttackGird;
		Singleton<DelegetManager>.Instance.MonsterWoodAttack	+=	WoodAttackGird;
		Singleton<DelegetManager>.Instance.MonsterIceAttack		+=	IceAttackGird;
		Singleton<DelegetManager>.Instance.MonsterEvilAttack	+=	EvilAttackGird;
		Singleton<DelegetManager>.Instance.ScaleGrid	+=	ScaleGridToOne;
		Singleton<DelegetManager>.Instance.RefreshNewGrid	+=	RefreshNewGrid;
	}

	void OnDestroy()
	{
		Singleton<DelegetManager>.Instance.GridSequenceData	-=	RefreshGrid;	
		Singleton<DelegetManager>.Instance.ClearGrid	-=	ClearGrid;
		Singleton<DelegetManager>.Instance.MonsterClearAttack-=	ClearAttackGird;
		Singleton<DelegetManager>.Instance.MonsterChangeAttack	-=	ChangeAttackGird;
		Singleton<DelegetManager>.Instance.MonsterWoodAttack	-=	WoodAttackGird;
		Singleton<DelegetManager>.Instance.MonsterIceAttack		-=	IceAttackGird;
		Singleton<DelegetManager>.Instance.MonsterEvilAttack	-=	EvilAttackGird;
		Singleton<DelegetManager>.Instance.ScaleGrid	-=	ScaleGridToOne;
		Singleton<DelegetManager>.Instance.RefreshNewGrid	-=	RefreshNewGrid;
	}

	void InitGridArray()
	{
		for(int i=0;i<GRID_ROW_COUNT;i++)
		{
			for(int j=0;j<GRID_ROW_COUNT;j++)
			{
				// Row-major index: row 1, column 2 gives 1*4+2 = 6. The same value is stored as
				// the cell's _cellIndex, which the moves hand to each moving cell as its target.
				int index	=	i*GRID_ROW_COUNT+j;
				m_GridArray[i,j]	=	m_GridCells[index];
				m_GridArray[i,j]._cellIndex	=	index;
			}
		}
	}

	/// <summary>
	/// Candidates for spawning a new tile: cells that are blank and not obstructed.
	/// </summary>
	List<int>	GetBlankGridList()
	{
		List<int> sequence	=	new List<int>();
		for(int i=0;i<_Max;i++)
		{
			GridCellController grid	=	m_GridCells[i];
			if(grid.IsBlank && !grid.IsObstruct)
			{
				sequence.Add(i);
			}
		}
		return sequence;
	}

	/// <summary>
	/// Here "normal" means holding a number, unlocked and unobstructed. Lock and change attacks
	/// pick only from these cells.
	/// </summary>
	List<int>	GetNormalGridList()
	{
		List<int> sequence	=	new List<int>();
		for(int i=0;i<_Max;i++)
		{
			GridCellController grid	=	m_GridCells[i];
			if(!grid.IsBlank && !grid.IsLock && !grid.IsObstruct)
			{
				sequence.Add(i);
			}
		}
		return sequence;
	}

	/// <summary>
	/// Locked and obstructed cells are included as long as they are not blank, so clear attacks can
	/// hit them.
	/// </summary>
	List<int>	GetNotBlankGridList()
	{
		List<int> sequence	=	new List<int>();
		for(int i=0;i<_Max;i++)
		{
			GridCellController grid	=	m_GridCells[i];
			if(!grid.IsBlank)
			{
				sequence.Add(i);
			}
		}
		return sequence;
	}

	public void OnStart()
	{
		List<GridModel> modelList	=	Singleton<PlayerManager>.Instance.GridList;
		// The saved layout is used only when it has exactly one model per cell. Any other count,
		// including an empty list, clears every cell and loads the default layout.
		if(modelList.Count == _Max)
		{
			CreateGridByModel(modelList);
		}
		else
		{
			for(int i=0;i<_Max;i++)
			{
				GridCellController grid	=	m_GridCells[i];
				grid.ClearImage();
			}
			CreateGridByDefault(Constants.m_DefaulyGrid);
		}
		// Must follow the filling of the cells, because the move routines read m_GridArray, which
		// stays empty until this call.
		InitGridArray();
	}

	/// <summary>
	/// Expects at least _Max entries. A positive entry creates that cell's tile with that value,
	/// and zero or a negative entry leaves the cell cleared.
	/// </summary>
	void CreateGridByDefault(int[] indexs)
	{
		for(int i=0;i<_Max;i++)
		{
			if(indexs[i] > 0)
			{
				GridCellController grid	=	m_GridCells[i];
				grid.CreateImage(indexs[i]);
			}
		}
	}


	void CreateGridByModel(List<GridModel> modelList)
	{
		for(int i=0;i<_Max;i++)
		{
			GridModel model	=	modelList[i];
			GridCellController grid	=	m_GridCells[i];
			grid.SetData(model);
		}
	}

	void InitGirdCell()
	{
		string str	=	string.Empty;
		if(!string.IsNullOrEmpty(str))
		{
			string[] strs	=	str.Split(';');
			for(int i=0;i<strs.Length;i++)
			{
				int index	=	System.Convert.ToInt32(strs[i]);
				m_GridCells[index-1].ObstructImage();
			}
		}
		RefreshNewGrid();
	}

	/// <summary>
	/// Spawns two starting tiles only when every cell is blank and unobstructed. Passing the same
	/// list twice works because CreateGridCell removes the index it picks, so the two tiles land on
	/// different cells. If any cell is obstructed, the blank count falls short of the total and
	/// nothing is spawned.
	/// </summary>
	void RefreshNewGrid()
	{
		List<int> sequence	=	GetBlankGridList();
		if(sequence.Count == m_GridCells.Length)
		{
			CreateGridCell(sequence);
			CreateGridCell(sequence);
		}	
	}


	void CreateGridCell(List<int> indexList)
	{
		if(indexList.Count > 0)
		{
			// With an exclusive upper bound every entry can be chosen. An empty list skips the
			// spawn, so a full board gets no new tile.
			int index	=	Random.Range(0,indexList.Count);
			int gridIndex	=	indexList[index];
			indexList.RemoveAt(index);
			GridCellController gridCell	=	m_GridCells[gridIndex];
			gridCell.CreateImage();
		}
	}

	void Update()
	{
		// Each branch resets m_SwipeDirect before moving, so one swipe is handled once even though
		// Update runs every frame.
		if(Singleton<GlobalVariableManager>.Instance.m_SwipeDirect == SwipeDirections.SD_Up)
		{
			Singleton<GlobalVariableManager>.Instance.m_SwipeDirect	=	SwipeDirections.SD_None;
			if(MoveUp() && !_Debug)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_MoveSound);
				// The sound and the spawn happen only when the move changed the board and _Debug
				// is off. The blank list is read when the 0.1 s delay ends, so it reflects the
				// board at that moment.
				StartCoroutine(Utils.DelayFunction(0.1f,delegate {
					List<int> sequence	=	GetBlankGridList();
					CreateGridCell(sequence);
				}));
			}
		}
		else if(Singleton<GlobalVariableManager>.Instance.m_SwipeDirect == SwipeDirections.SD_Down)
		{
			Singleton<GlobalVariableManager>.Instance.m_SwipeDirect	=	SwipeDirections.SD_None;
			if(MoveDown() && !_Debug)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_MoveSound);
				StartCoroutine(Utils.DelayFunction(0.1f,delegate {
					List<int> sequence	=	GetBlankGridList();
					CreateGridCell(sequence);
				}));
			}
		}
		else if(Singleton<GlobalVariableManager>.Instance.m_SwipeDirect == SwipeDirections.SD_Left)
		{
			Singleton<GlobalVariableManager>.Instance.m_SwipeDirect	=	SwipeDirections.SD_None;
			if(MoveLeft() && !_Debug)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_MoveSound);
				StartCoroutine(Utils.DelayFunction(0.1f,delegate {
					List<int> sequence	=	GetBlankGridList();
					CreateGridCell(sequence);
				}));
			}
		}
		else if(Singleton<GlobalVariableManager>.Instance.m_SwipeDirect == SwipeDirections.SD_Right)
		{
			Singleton<GlobalVariableManager>.Instance.m_SwipeDirect	=	SwipeDirections.SD_None;
			if(MoveRight() && !_Debug)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_MoveSound);
				StartCoroutine(Utils.DelayFunction(0.1f,delegate {
					List<int> sequence	=	GetBlankGridList();
					CreateGridCell(sequence);
				}));
			}
		}

	}

	/// <summary>
	/// For each column, walks the cells from row 0 toward the last row. A blank cell pulls in the
	/// first tile found further along and keeps scanning. A filled cell merges with the first tile
	/// it meets only if the numbers match and it is not IsMax, and then stops either way. Example
	/// column [2,0,2,4]: row 0 merges with row 2 to give 4, then the blank row 1 pulls the 4 from
	/// row 3, giving [4,4,0,0]. A cell is never revisited, so it cannot merge twice in one swipe.
	/// Returns whether anything moved or merged.
	/// </summary>
	bool MoveUp()
	{
		bool isMoved	=	false;
		
		for(int j=0;j<GRID_ROW_COUNT;j++)
		{
			for(int row=0;row<GRID_ROW_COUNT;row++)
			{
				int r	=	row;
				int c	=	j;
				GridCellController grid	=	m_GridArray[row,j];
				bool isMove	=	true;
				if(grid.IsObstruct)	isMove	=	false;	//如果是不能移动的块，跳出。
				while(isMove)
				{
					r++;
					if(r <GRID_ROW_COUNT)
					{
						GridCellController nextGrid	=	m_GridArray[r,c];
						if(grid.IsBlank)
						{
							if(!nextGrid.IsBlank)
							{
								// The source cell records where it travels, which cell it lands in
								// and the number it shows on arrival. The numbers themselves
								// change at once.
								nextGrid._ToPos	=	grid.transform.localPosition;
								nextGrid._toIndex	=	grid._cellIndex;
								nextGrid._toNumber	=	nextGrid.CellNumber;
								grid.CellNumber	=	nextGrid.CellNumber;
								nextGrid.CellNumber	=	0;
								isMoved		=	true;
							}
						}
						else
						{
							if(!nextGrid.IsBlank)
							{
								// Equal numbers merge into the nearer cell, doubling it. Any tile
								// that does not merge stops the scan, so a tile behind a different
								// number stays in place.
								if(!grid.IsMax && grid.CellNumber == nextGrid.CellNumber)
								{
									nextGrid._ToPos	=	grid.transform.localPosition;
									nextGrid._toIndex	=	grid._cellIndex;
									nextGrid._toNumber	=	nextGrid.CellNumber*2;
									nextGrid._showMergeEffect	=	true;
									grid.CellNumber	=	grid.CellNumber*2;
									nextGrid.CellNumber	=	0;
									isMoved	=	true;
								}
								isMove	=	false;
							}
						}
					}
					else
					{
						isMove	=	false;
					}
				}
			}
		}
		// Animations start only after every column is resolved, in the same order as the scan.
		for(int j=0;j<GRID_ROW_COUNT;j++)
		{
			for(int row=0;row<GRID_ROW_COUNT;row++)
			{
				int r	=	row;
				int c	=	j;
				GridCellController grid	=	m_GridArray[r,c];
				grid.PlayMove();
			}
		}
		return isMoved;
	}

	/// <summary>
	/// Same rules as MoveUp, but scanning each column from the last row toward row 0. Read from row
	/// 0, the column [2,0,2,4] becomes [0,0,4,4]: the bottom 4 blocks, the 2s merge into row 2, and
	/// rows 0 and 1 end up blank.
	/// </summary>
	bool MoveDown()
	{
		bool isMoved	=	false;
		
		for(int j=0;j<GRID_ROW_COUNT;j++)
		{
			for(int row=0;row<GRID_ROW_COUNT;row++)
			{
				int r	=	GRID_ROW_COUNT - 1 - row;
				int c	=	j;
				GridCellController grid	=	m_GridArray[GRID_ROW_COUNT - 1 - row,j];
				bool isMove	=	true;
				if(grid.IsObstruct)	isMove	=	false;	//如果是不能移动的块，跳出。
				while(isMove)
				{
					r--;
					if(r >= 0)
					{
						GridCellController nextGrid	=	m_GridArray[r,c];
						if(grid.IsBlank)
						{
							if(!nextGrid.IsBlank)
							{
								nextGrid._ToPos	=	grid.transform.localPosition;
								nextGrid._toIndex	=	grid._cellIndex;
								nextGrid._toNumber	=	nextGrid.CellNumber;
								grid.CellNumber	=	nextGrid.CellNumber;
								nextGrid.CellNumber	=	0;
								isMoved		=	true;
							}
						}
						else
						{
							if(!nextGrid.IsBlank)
							{
								if(!grid.IsMax && grid.CellNumber == nextGrid.CellNumber)
								{
									nextGrid._ToPos	=	grid.transform.localPosition;
									nextGrid._toIndex	=	grid._cellIndex;
									nextGrid._toNumber	=	nextGrid.CellNumber*2;
									nextGrid._showMergeEffect	=	true;
									grid.CellNumber	=	grid.CellNumber*2;
									nextGrid.CellNumber	=	0;
									isMoved	=	true;
								}
								isMove	=	false;
							}
						}
					}
					else
					{
						isMove	=	false;
					}
				}
			}
		}
		for(int j=0;j<GRID_ROW_COUNT;j++)
		{
			for(int row=0;row<GRID_ROW_COUNT;row++)
			{
				int r	=	GRID_ROW_COUNT - 1 - row;
				int c	=	j;
				GridCellController grid	=	m_GridArray[r,c];
				grid.PlayMove();
			}
		}
		return isMoved;
	}
	
	/// <summary>
	/// Same rules along each row, scanning from column 0 toward the last column, so tiles gather at
	/// column 0.
	/// </summary>
	bool MoveLeft()
	{
		bool	isMoved	=	false;
		for(int i=0;i<GRID_ROW_COUNT;i++)
		{
			for(int col=0;col<GRID_ROW_COUNT;col++)
			{
				int r	=	i;
				int c	=	col;
				GridCellController grid	=	m_GridArray[i,col];
				bool isMove	=	true;
				if(grid.IsObstruct)	isMove	=	false;	//如果是不能移动的块，跳出。
				while(isMove)
				{
					c++;
					if(c < GRID_ROW_COUNT)
					{
						GridCellController nextGrid	=	m_GridArray[r,c];
						if(grid.IsBlank)
						{
							if(!nextGrid.IsBlank)
							{
								nextGrid._ToPos	=	grid.transform.localPosition;
								nextGrid._toIndex	=	grid._cellIndex;
								nextGrid._toNumber	=	nextGrid.CellNumber;
								grid.CellNumber	=	nextGrid.CellNumber;
								nextGrid.CellNumber	=	0;
								isMoved		=	true;
							}
						}
						else
						{
							if(!nextGrid.IsBlank)
							{
								if(!grid.IsMax && grid.CellNumber == nextGrid.CellNumber)
								{
									nextGrid._ToPos	=	grid.transform.localPosition;
									nextGrid._toIndex	=	grid._cellIndex;
									nextGrid._toNumber	=	nextGrid.CellNumber*2;
									nextGrid._showMergeEffect	=	true;
									grid.CellNumber	=	grid.CellNumber*2;
									nextGrid.CellNumber	=	0;
									isMoved	=	true;
								}
								isMove	=	false;
							}
						}
					}
					else
					{
						isMove	=	false;
					}
				}
			}
		}
		for(int i=0;i<GRID_ROW_COUNT;i++)
		{
			for(int col=0;col<GRID_ROW_COUNT;col++)
			{
				int r	=	i;
				int c	=	col;
				GridCellController grid	=	m_GridArray[r,c];
				grid.PlayMove();
			}
		}
		return isMoved;
	}

	/// <summary>
	/// Same rules along each row, scanning from the last column toward column 0, so tiles gather at
	/// the last column.
	/// </summary>
	bool MoveRight()
	{
		bool	isMoved	=	false;
		for(int i=0;i<GRID_ROW_COUNT;i++)
		{
			for(int col=0;col<GRID_ROW_COUNT;col++)
			{
				int r	=	i;
				int c	=	GRID_ROW_COUNT - 1 - col;
				GridCellController grid	=	m_GridArray[i,GRID_ROW_COUNT - 1 - col];
				bool isMove	=	true;
				if(grid.IsObstruct)	isMove	=	false;	//如果是不能移动的块，跳出。
				while(isMove)
				{
					c--;
					if(c >=0)
					{
						GridCellController nextGrid	=	m_GridArray[r,c];
						if(grid.IsBlank)
						{
							if(!nextGrid.IsBlank)
							{
								nextGrid._ToPos	=	grid.transform.localPosition;
								nextGrid._toIndex	=	grid._cellIndex;
								nextGrid._toNumber	=	nextGrid.CellNumber;
								grid.CellNumber	=	nextGrid.CellNumber;
								nextGrid.CellNumber	=	0;
								isMoved		=	true;
							}
						}
						else
						{
							if(!nextGrid.IsBlank)
							{
								if(!grid.IsMax && grid.CellNumber == nextGrid.CellNumber)
								{
									nextGrid._ToPos	=	grid.transform.localPosition;
									nextGrid._toIndex	=	grid._cellIndex;
									nextGrid._toNumber	=	nextGrid.CellNumber*2;
									nextGrid._showMergeEffect	=	true;
									grid.CellNumber	=	grid.CellNumber*2;
									nextGrid.CellNumber	=	0;
									isMoved	=	true;
								}
								isMove	=	false;
							}
						}
					}
					else
					{
						isMove	=	false;
					}
				}
			}
		}
		for(int i=0;i<GRID_ROW_COUNT;i++)
		{
			for(int col=0;col<GRID_ROW_COUNT;col++)
			{
				int r	=	i;
				int c	=	GRID_ROW_COUNT - 1 - col;
				GridCellController grid	=	m_GridArray[r,c];
				grid.PlayMove();
			}
		}
		return isMoved;
	}

	/// <summary>
	/// An index outside 0 to _Max-1 is ignored. toScale marks a merge and drives the merge effect.
	/// A positive lockType redraws the cell together with its lock state; otherwise only the number
	/// changes.
	/// </summary>
	void RefreshGrid(int toIndex,int toNumber,bool toScale,int lockType,int lockNumber,int lockTime)
	{

		if(toIndex >=0 && toIndex < _Max)
		{
			m_GridCells[toIndex]._showMergeEffect	=	toScale;
			m_GridCells[toIndex].PlayScale();
			if(lockType > 0)
			{
				m_GridCells[toIndex].ChangeImageByLock(lockType,toNumber,lockNumber,lockTime);
			}
			else
			{
				m_GridCells[toIndex].ChangeImage(toNumber);
			}
			// Only merges award gold, shown 40 units above the cell, and energy. Merges that reach
			// 64 through 2048 also add one to both the lifetime count and the daily count for that
			// size. Any other value, such as 32 or 4096, adds to no count.
			if(toScale)
			{
				DelegetManager.DoAddGoldByMerge(40001,toNumber,m_GridCells[toIndex].transform.localPosition+new Vector3(0,40,0));
				DelegetManager.DoAddEnergyBy2048(toNumber);
				switch(toNumber)
				{
				case 64:
					Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_Merge64Count);
					Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_Merge64Count);
					break;
				case 128:
					Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_Merge128Count);
					Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_Merge128Count);
					break;
				case 256:
					Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_Merge256Count);
					Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_Merge256Count);
					break;
				case 512:
					Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_Merge512Count);
					Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_Merge512Count);
					break;
				case 1024:
					Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_Merge1024Count);
					Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_Merge1024Count);
					break;
				case 2048:
					Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_Merge2048Count);
					Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_Merge2048Count);
					break;
				}
			}
			m_GridCells[toIndex].CheckBorder();
		}
	}

	/// <summary>
	/// The cell's scale is reset to normal before it is cleared, and a board refill is requested
	/// afterwards.
	/// </summary>
	void ClearGrid(int index)
	{
		GridCellController grid	=	m_GridCells[index];
        grid.transform.localScale = Vector3.one;
		grid.ClearImage();
		DelegetManager.DoRefreshNewGrid();
	}

	void ClearAttackGird(int attackNum,Vector3 startPos)					//清除攻击格子
	{
		startPos.z	=	0;
		List<int> sequence	=	GetNotBlankGridList();
		int count	=	sequence.Count;
		// Hits at most attackNum cells. With 3 tiles on the board and attackNum 5, all 3 are
		// cleared; zero or less clears none.
		if(count > attackNum) count	=	attackNum;
		// The effects are parented to the object tagged BulletWindow. That object must exist
		// whenever a cell is cleared, because FindGameObjectWithTag returns null when no object
		// has the tag.
		GameObject window	=	GameObject.FindGameObjectWithTag("BulletWindow");
		for(int i=0;i<count;i++)
		{
			int maxCount	=	sequence.Count;
			// The upper bound of Random.Range with ints is exclusive, so any remaining entry may
			// be picked.
			int gridIndex	=	Random.Range(0,maxCount);
			int index		=	sequence[gridIndex];
			sequence.RemoveAt(gridIndex);
			GridCellController gridCell	=	m_GridCells[index];
			gridCell.ClearImage();
			GameObject go	=	Instantiate(m_DisapearEffect);
			go.transform.SetParent(window.transform);
			go.transform.localPosition	=	gridCell.transform.localPosition + new Vector3(0,40,0);
			go.transform.localScale		=	new Vector3(2,2,2);
			// A refill is requested after each cleared cell.
			DelegetManager.DoRefreshNewGrid();
		}
	}

	void WoodAttackGird(int attackNum,int unlockTime,Vector3 startPos)
	{
		AttackGird(attackNum,unlockTime,startPos,GunUnlockTypes.GULT_WoodLock);
	}

	void IceAttackGird(int attackNum,int unlockTime,Vector3 startPos)
	{
		AttackGird(attackNum,unlockTime,startPos,GunUnlockTypes.GULT_IceLock);
	}

	/// <summary>
	/// Locks take effect at once, with no travelling effect and an unlock time of 0. Each lock gets
	/// its own index from GenerateLockIndex.
	/// </summary>
	void EvilAttackGird(int attackNum)
	{
		List<int> sequence	=	GetNormalGridList();
		int count	=	sequence.Count;
		if(count > attackNum) count	=	attackNum;
		for(int i=0;i<count;i++)
		{
			int gridIndex	=	Random.Range(0,sequence.Count);
			int index		=	sequence[gridIndex];
			sequence.RemoveAt(gridIndex);
			GridCellController gridCell	=	m_GridCells[index];
			int lockindex	=	GenerateLockIndex();
			gridCell.LockImage(GunUnlockTypes.GULT_EvilLock,lockindex,0);
		}
	}

	/// <summary>
	/// Shared by the wood and ice attacks. Targets are drawn up front from normal cells, capped at
	/// attackNum. Each shot flies from startPos for 0.5 s, and the lock is applied only when it
	/// lands. Because go, cell and lockindex are declared inside the loop, each callback keeps its
	/// own values rather than the last iteration's.
	/// </summary>
	void AttackGird(int attackNum,int unlockTime,Vector3 startPos,GunUnlockTypes type)
	{
		List<int> sequence	=	GetNormalGridList();
		int count	=	sequence.Count;
		if(count > attackNum) count	=	attackNum;
		for(int i=0;i<count;i++)
		{
			int gridIndex	=	Random.Range(0,sequence.Count);
			int index		=	sequence[gridIndex];
			sequence.RemoveAt(gridIndex);
			GridCellController cell	=	m_GridCells[index];
			int lockindex	=	GenerateLockIndex();
			GameObject go	=	Instantiate(m_MonsterSkillEffect);
			startPos.z		=	0;
			go.transform.localPosition	=	startPos;
			Tweener	t =	go.transform.DOLocalMove(cell.transform.position,0.5f,false).SetEase(Ease.Linear);
			t.OnComplete(delegate {
				Destroy(go);
				cell.LockImage(type,lockindex,unlockTime);
			});
		}
	}

	/// <summary>
	/// Works like AttackGird, but each chosen cell gets a number drawn from drop group groupID at
	/// selection time. The number is shown only when the effect arrives.
	/// </summary>
	void ChangeAttackGird(int attackNum,int groupID,Vector3 startPos)
	{
		List<int> sequence	=	GetNormalGridList();
		int count	=	sequence.Count;
		if(count > attackNum) count	=	attackNum;
		for(int i=0;i<count;i++)
		{
			int gridIndex	=	Random.Range(0,sequence.Count);
			int index		=	sequence[gridIndex];
			sequence.RemoveAt(gridIndex);
			int newNumber	=	Singleton<DropGroupManager>.Instance.GetRandomId(groupID);
			GridCellController cell	=	m_GridCells[index];
			GameObject go	=	Instantiate(m_MonsterSkillEffect);
			startPos.z		=	0;
			go.transform.localPosition	=	startPos;
			Tweener	t =	go.transform.DOLocalMove(cell.transform.position,0.5f,false).SetEase(Ease.Linear);
			t.OnComplete(delegate {
				Destroy(go);
				cell.ChangeImage(newNumber);
			});
		}
	}

	/// <summary>
	/// Runs the same steps as ChangeAttackGird.
	/// </summary>
	void Change2048(int attackNum,int groupID,Vector3 startPos)
	{
		List<int> sequence	=	GetNormalGridList();
		int count	=	sequence.Count;
		if(count > attackNum) count	=	attackNum;
		for(int i=0;i<count;i++)
		{
			int gridIndex	=	Random.Range(0,sequence.Count);
			int index		=	sequence[gridIndex];
			sequence.RemoveAt(gridIndex);
			int newNumber	=	Singleton<DropGroupManager>.Instance.GetRandomId(groupID);
			GridCellController cell	=	m_GridCells[index];
			GameObject go	=	Instantiate(m_MonsterSkillEffect);
			startPos.z		=	0;
			go.transform.localPosition	=	startPos;
			Tweener	t =	go.transform.DOLocalMove(cell.transform.position,0.5f,false).SetEase(Ease.Linear);
			t.OnComplete(delegate {
				Destroy(go);
				cell.ChangeImage(newNumber);
			});
		}
	}
	
	/// <summary>
	/// Values are unique for the life of this controller and shared across all lock kinds.
	/// </summary>
	int GenerateLockIndex()
	{
		_LockIndex++;
		return _LockIndex;
	}

	/// <summary>
	/// Restores normal size on both the cell and its image. The number is redrawn only when isUsed
	/// is false.
	/// </summary>
	void ScaleGridToOne(int index,int number,bool isUsed)
	{
		GridCellController grid	=	m_GridCells[index];
		grid.transform.localScale	=	Vector3.one;
		grid.m_CellImage.transform.localScale	=	Vector3.one;
		if(!isUsed)
			grid.ChangeImage(number);
	}

	/// <summary>
	/// Resets only the cells' own scale, not their images' scale.
	/// </summary>
	public void ClearGridScale()
	{
		for(int i=0;i<m_GridCells.Length;i++)
		{
			GridCellController grid	=	m_GridCells[i];
			grid.transform.localScale	=	Vector3.one;
		}
	}
}

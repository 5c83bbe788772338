/*
 * Drives the battle scene's 2048 board by sending pointer-down and pointer-up events to its
 * GridTouchController, after writing the player's saved grid so the board starts from chosen
 * numbers. Build resets the game, marks every guide passed, saves a 16-cell grid and builds the
 * scene; BuildBoard resets the shared swipe and pause globals and steps one frame so the board's
 * Start reads that save. Press sends a down and an up through one event object, so a swipe is the
 * offset between the two positions and a tap is a zero offset over a cell's image. Each test then
 * reads cell numbers, blank and lock flags, and values caught by handlers added on DelegetManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The 2048 board through its input component (GridTouchController), as the battle scene joins it.
/// </summary>
public class BoardTests
{
    /// <summary>
    /// Both fields are set by BuildBoard and replaced on every rebuild, so the helpers below always
    /// act on the newest board.
    /// </summary>
    GridsController _Grids;
    GridTouchController _Touch;

    /// <summary>
    /// The order matters: guides are passed before the scene is built so none pops up, and the save
    /// is written before BuildBoard because the board reads it on its first frame.
    /// </summary>
    void Build(params int[] numbers)
    {
        TestGame.Reset();
        BattleScene.PassGuides();
        SaveBoard(numbers);
        BuildBoard();
    }

    static void SaveBoard(int[] numbers)
    {
        List<GridModel> saved = Singleton<PlayerManager>.Instance.GridList;
        saved.Clear();
        for (int i = 0; i < 16; i++)
        {
            GridModel model = new GridModel();
            // Cells past the given numbers are saved as 0; Build(2, 2) gives 2 at indexes 0 and 1
            // and 0 in the other 14 cells.
            model.SetData(i < numbers.Length ? numbers[i] : 0, i, 0, 0, false, 0);
            saved.Add(model);
        }
    }

    /// <summary>The battle scene's board; it starts on the first frame.</summary>
    void BuildBoard()
    {
        GlobalVariableManager global = Singleton<GlobalVariableManager>.Instance;
        // These globals belong to shared singletons and are reset here so that a value left by an
        // earlier test cannot block swipes or pause the board.
        global.m_CanSwipeGrid = true;
        global.m_StopWorking = 0;
        global.m_MonsterSkillNumber = 0;
        global.m_SwipeDirect = SwipeDirections.SD_None;
        _Grids = BattleScene.Build().Grids;
        _Touch = _Grids.GetComponent<GridTouchController>();
        // This first Step runs Start, which lays the saved numbers onto the cells.
        EngineHost.Step();
    }

    void Press(Vector2 down, Vector2 up, GameObject over = null)
    {
        // The same event object serves both calls, so pointerEnter still names the cell when the
        // up event is sent.
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = down;
        data.pointerEnter = over;
        ExecuteEvents.Execute(_Touch.gameObject, data, ExecuteEvents.pointerDownHandler);
        data.position = up;
        ExecuteEvents.Execute(_Touch.gameObject, data, ExecuteEvents.pointerUpHandler);
    }

    void Swipe(Vector2 direction)
    {
        // Vector2.left gives a down at (0, 0) and an up at (-200, 0).
        Press(Vector2.zero, direction * 200);
    }

    void DoubleTap(int index)
    {
        GameObject cell = _Grids.m_GridCells[index].m_CellImage.gameObject;
        // The two taps on one cell are one frame apart; the last test here shows that a full
        // second between them is not taken as a double tap.
        Press(Vector2.zero, Vector2.zero, cell);
        EngineHost.Step();
        Press(Vector2.zero, Vector2.zero, cell);
    }

    int Number(int index)
    {
        return _Grids.m_GridCells[index].CellNumber;
    }

    [Fact]
    public void ASwipeMergesTilesAndTheMergesGoldAndEnergyArrive()
    {
        Build(2, 2);
        int gold = 0, energy = 0;
        Singleton<DelegetManager>.Instance.AddGoldByMerge += (id, number, pos) => gold = number;
        Singleton<DelegetManager>.Instance.AddEnergyBy2048 += number => energy = number;

        Swipe(Vector2.left);
        EngineHost.Run(1);

        // The two 2s merge into a 4 at index 0; a second tile is then added, which is why two
        // tiles are counted below.
        Assert.Equal(4, Number(0));
        Assert.Equal(4, gold);
        Assert.Equal(4, energy);
        // The new tile and the merged one are both on the board, and the board was saved.
        int tiles = 0;
        foreach (GridCellController cell in _Grids.m_GridCells) if (!cell.IsBlank) tiles++;
        Assert.Equal(2, tiles);
        Assert.Equal(4, Singleton<PlayerManager>.Instance.GridList[0].CellNumber);
    }

    [Fact]
    public void TheBoardIsSavedAndComesBackOnTheNextStart()
    {
        // A left swipe moves the 8 to index 0 and the 16 to index 1.
        Build(0, 8, 0, 16);
        Swipe(Vector2.left);
        EngineHost.Run(1);

        // A restart: the profile is read again and a new board starts from it.
        EngineHost.Reset();
        // The in-memory list is cleared before Init, so the numbers checked below can only come
        // from what the swipe saved to the profile.
        Singleton<PlayerManager>.Instance.GridList.Clear();
        Singleton<PlayerManager>.Instance.Init();
        BuildBoard();
        Assert.Equal(8, Number(0));
        Assert.Equal(16, Number(1));
    }

    [Fact]
    public void ADoubleTapGivesAngerClearsTheTileAndCancelsTheSkillOnItsNumber()
    {
        Build(8, 16);
        int anger = 0, cancelled = 0;
        Singleton<DelegetManager>.Instance.AddAngerBy2048 += (pos, number) => anger = number;
        Singleton<DelegetManager>.Instance.CancelMonsterSkill += number => cancelled = number;
        // With the skill number at 16, tapping the 8 cancels nothing, while tapping the 16 cancels
        // with 16.
        Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = 16;

        DoubleTap(0);
        Assert.Equal(8, anger);
        Assert.Equal(0, cancelled);
        Assert.True(_Grids.m_GridCells[0].IsBlank);
        // Swiping waits for the anger to land.
        Assert.False(Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid);
        Swipe(Vector2.left);
        Assert.Equal(SwipeDirections.SD_None, Singleton<GlobalVariableManager>.Instance.m_SwipeDirect);

        // The flag is set back to true so the next double tap and swipe are taken.
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
        DoubleTap(1);
        Assert.Equal(16, anger);
        Assert.Equal(16, cancelled);

        // Two taps too far apart are no double tap.
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
        Build(8);
        GameObject first = _Grids.m_GridCells[0].m_CellImage.gameObject;
        Press(Vector2.zero, Vector2.zero, first);
        EngineHost.Run(1);
        Press(Vector2.zero, Vector2.zero, first);
        Assert.Equal(8, Number(0));
    }

    [Fact]
    public void AGuideLockTakesOnlyItsTouchAndFinishesTheGuide()
    {
        // The two 2s sit at indexes 0 and 4, so a down swipe merges them into a 4 at index 12.
        Build(2, 0, 0, 0, 2);
        int finished = 0;
        Singleton<DelegetManager>.Instance.FinishGuide += () => finished++;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 1;   // the guide pauses the battle
        // With the battle paused, this lock lets only a down swipe through; the left swipe and
        // double tap below change nothing.
        DelegetManager.DoGuideLockTouch(GuideLockTouchTypes.GLTT_Down);

        Swipe(Vector2.left);
        DoubleTap(0);
        Assert.Equal(SwipeDirections.SD_None, Singleton<GlobalVariableManager>.Instance.m_SwipeDirect);
        Assert.Equal(2, Number(0));
        Assert.Equal(0, finished);

        Swipe(Vector2.down);
        // The guide finishes during the swipe itself, before any frame runs.
        Assert.Equal(1, finished);
        EngineHost.Run(1);
        Assert.Equal(4, Number(12));

        // Without the lock the paused battle takes no swipe.
        Swipe(Vector2.up);
        Assert.Equal(SwipeDirections.SD_None, Singleton<GlobalVariableManager>.Instance.m_SwipeDirect);
    }

    [Fact]
    public void ADoubleTapGuideChainedToAnotherKeepsTheNextStepsLock()
    {
        TestGame.Reset();
        for (int row = 0; row < DataManager.GuideDB.GetDataCount(); row++)
        {
            int id = DataManager.GuideDB.GetDataByNameByRow<int>(row, "ID");
            // Guides 23 and 43 stay unpassed so that both can still pop up.
            if (id != 23 && id != 43) Singleton<PlayerManager>.Instance.SaveGuide(id);
        }
        SaveBoard(new[] { 8, 8, 8 });
        BuildBoard();
        GData guides = DataManager.GuideDB;                // guide 43 made a second double-tap step after 23
        // The guide table is edited in memory so that 23 leads to 43 and 43 is also a double-tap
        // step.
        guides.GetDataLineByID(23).m_Line[guides.GetFieldByName("NextGuideID")] = 43;
        guides.GetDataLineByID(43).m_Line[guides.GetFieldByName("GuideType")] = (int)GuideTypes.GT_DoubleClick;

        DelegetManager.DoGuidePopUp(23);
        DoubleTap(0);
        // One frame lets guide 23 be saved as passed and guide 43 take over the lock, which then
        // lets the next double tap clear cell 1.
        EngineHost.Step();
        Assert.True(Singleton<PlayerManager>.Instance.IsPassGuideID(23));
        DoubleTap(1);
        Assert.True(_Grids.m_GridCells[1].IsBlank);
        EngineHost.Step();
        Assert.True(Singleton<PlayerManager>.Instance.IsPassGuideID(43));
    }

    [Fact]
    public void ADoubleTapOnALockedTileUnlocksItsKindOfLock()
    {
        Build(8, 4);
        _Grids.m_GridCells[0].LockImage(GunUnlockTypes.GULT_IceLock, 100001, 30);
        _Grids.m_GridCells[1].LockImage(GunUnlockTypes.GULT_WoodLock, 100002, 30);

        // The ice-locked 8 is unlocked and keeps its number, while the wood lock on cell 1 stays.
        DoubleTap(0);
        Assert.False(_Grids.m_GridCells[0].IsLock);
        Assert.Equal(8, Number(0));
        Assert.True(_Grids.m_GridCells[1].IsLock);
    }
}

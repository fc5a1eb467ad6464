/*
 * Turns mouse input into colored pipe lines drawn between pairs of same-colored holes on the
 * board. A press picks the tile whose color sets the line for the whole gesture. Each drag steps
 * from that tile toward a target, appending tiles through AddPipe; cutting another color's line
 * parks its tail in standingByList, and that tail is restored if the drag leaves it. Release
 * cancels the parked tiles, may snap to an adjacent hole, recolors floors and saves an undo step.
 * pipeLines is built by Init, so Init must run before Reset or StartLogic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class _Logic : MonoBehaviour
{
    [SerializeField] bool smartConnect;
    [SerializeField] Jump undoBtnJump;

    [SerializeField] Hint hint;
    [SerializeField] UndoFunction undo;

    public System.Action OnDidDown;
    public System.Action OnDidDrag;
    public System.Action OnDidUp;

    /// <summary>
    /// Reset sets this to zero.
    /// </summary>
    public static int moveCount;

    /// <summary>
    /// tileIndexOnMouse is -1 when no tile is under the pointer.
    /// </summary>
    bool IsMouseOnTile { get { return tileIndexOnMouse != -1; } }
    Tile ThisT { get { return TileUtil.GetTile(tileIndexOnMouse); } }
    int MaxColorIdx { get { return PlaySceneHandler.CurrentLevel.flows.Length; } }

    /// <summary>
    /// Rebuilt on every access: one list of tile indexes per flow of the current level, in the same
    /// order as pipeLines.
    /// </summary>
    List<List<int>> FullFlows {
        get {
            var flows = PlaySceneHandler.CurrentLevel.flows;
            return flows.Select(l => TileUtil.GetFullFlow(l).Select(b => (int)b).ToList()).ToList();
        }
    }

    // PUBLIC INTERFACE ////////////////////////////////////////
    public void Init()
    {
        // Both lists hold one line per flow and are indexed by color index. Reset only clears
        // them, so Reset fails if Init has not built them first.
        pipeLines = new List<List<Tile>>();
        savedPipeLines = new List<List<Tile>>();
        for(int i = 0; i < MaxColorIdx; i++)
        {
            pipeLines.Add(new List<Tile>());
            savedPipeLines.Add(new List<Tile>());
        }
        hint.Reset();

        Reset();
    }
    public void Reset()
    {
        pipeLines.ForEach(l => l.Clear());
        savedPipeLines.ForEach(l => l.Clear());
        removedList.Clear();
        downT = null;
        targetT = null;
        prevColorIdx = -1;
        didSmartConnect = false;
		moveCount = 0;
        undo.Reset();
    }
	public void StartLogic () {
        // Removing before adding keeps repeated StartLogic calls from subscribing each handler
        // twice.
        InputManager.onMouseDown -= OnMouseDown;
        InputManager.onMouseDrag -= OnMouseDrag;
        InputManager.onMouseUp -= OnMouseUp;

        InputManager.onMouseDown += OnMouseDown;
        InputManager.onMouseDrag += OnMouseDrag;
        InputManager.onMouseUp += OnMouseUp;
	}
    public void EndLogic()
    {
        InputManager.onMouseDown -= OnMouseDown;
        InputManager.onMouseDrag -= OnMouseDrag;
        InputManager.onMouseUp -= OnMouseUp;
    }
    public bool UseHint()
    {
        return hint.Use(pipeLines);
    }
    ////////////////////////////////////////////////////////////
    void OnMouseDown(Vector3 pos)
    {
        // A press starts a line only where CanAddPipe allows it: on a hole or on a pipe.
        if (!IsMouseOnTile || !CanAddPipe(ThisT))
            return;
        downT = ThisT;
        didSmartConnect = false;
        // The IsDoubleClick getter also records this press's time, so it is read once per press.
        if (IsDoubleClick)
            DoubleClick();

        if (CanAddPipe(downT))
            AddPipe(downT);

        if (OnDidDown != null) OnDidDown();
    }
    void OnMouseDrag(Vector3 pos)
    {
        if (!IsMouseOnTile) return;
        // After a smart connect, further drag events are ignored until the next press.
        if (didSmartConnect) return;

        if (downT == null) return;

        // Only an unset target is taken from the pointer; DoubleClick sets it to the other hole
        // before calling this method.
        if (targetT == null)
            targetT = ThisT;
        if (targetT == downT) return;

        var chaser = downT;
        // Each drag event walks at most 30 steps, each asking TileUtil for the next tile from
        // chaser toward targetT.
        for (int i = 0; i < 30; i++)
        {
            var nextT = TileUtil.GetSmartNextTile(chaser, targetT);
            // When the chaser's line already has both holes, the step is taken from its
            // second-to-last tile instead. Such a line holds at least two tiles, so Count - 2 is
            // valid.
            if(IsConnectedBothHole(chaser.ColorIdx))
            {
                var list = pipeLines[chaser.ColorIdx];
                var secondToTheLast = list[list.Count - 2];
                var localNextT = TileUtil.GetSmartNextTile(secondToTheLast, targetT);
                if (CanAddPipe(secondToTheLast, localNextT))
                {
                    AddPipe(secondToTheLast);
                    nextT = localNextT;
                }
                else
                {
                    break;
                }
            }

            if (CanAddPipe(chaser, nextT))
            {
                AddPipe(nextT);
                chaser = nextT;
            }
            else
                break;
            // A line ends at a hole, so the walk stops there or on reaching the target.
            if (chaser.IsHole)
                break;
            if (chaser == targetT)
                break;
        }
        
        // If the drawn line no longer covers any parked tile, the parked tiles go back to their
        // own lines.
        if(!StepOnStandingBy)
            RestoreStandingBy();
        if (OnDidDrag != null) OnDidDrag();
    }
    void OnMouseUp(Vector3 pos)
    {
        if (downT == null) return;
        
        // A press without a real drag leaves a one-tile line, which is removed.
        if(pipeLines[downT.ColorIdx].Count<2)
        {
            RemovePipeUpto(downT);
            return;
        }

        if (triggerDisconnectSound)
        {
            BMSoundHelper.Play("disconnect");
            triggerDisconnectSound = false;
            undoBtnJump.Do();
        }
            
        // True when every line holds both its holes and every floor is colored; this is logged
        // under the pack name and level index.
        if (AllHoleConnectedButNotCleared)
        {
            string key = String.Format("{0}_{1}", PlaySceneHandler.CurrentPack.name, PlaySceneHandler.levelIdx);
            DWATTHelper.logEvent("AllHoleConnectedButNotCleared", key);
            undoBtnJump.Do();
        }

        // Parked tiles are settled before the hole snap and floor refresh. undo.Save runs last, so
        // the snapshot holds the final state.
        CancleAllStandBy();

        if (StopNearHole)
            ConnectToHole();

        RefreshFloors();
        downT = null;
        targetT = null;

        undo.Save();
    }

    /// <summary>
    /// Tail of another color's line, cut by the current drag and waiting to be restored or
    /// cancelled.
    /// </summary>
    List<Tile> standingByList = new List<Tile>();
    /// <summary>
    /// Tiles cut by RemovePipeUpto, cleared or uncolored by the next RefreshPipes call.
    /// </summary>
    List<Tile> removedList = new List<Tile>();
    public List<List<Tile>> pipeLines;
    public List<Tile> trackLog;
    List<List<Tile>> savedPipeLines;

    Tile downT;
    Tile targetT;

    /// <summary>
    /// AddPipe declares a local with the same name, which shadows this field.
    /// </summary>
    int prevColorIdx = -1;
    bool didSmartConnect;
    bool triggerDisconnectSound;
    
    bool CanAddPipe(Tile thisT, Tile nextT = null, bool CanCross = true)
    {
        if (nextT == null)
        {
            if (thisT.IsHole) return true;
            if (thisT.IsOccupied) return true;
            return false;
        }

        else if(nextT != null)
        {
            // A step onto a hole is allowed only when the hole has the color being drawn.
            if (nextT.IsHole && nextT.holeColorIdx != thisT.ColorIdx)
                return false;
            // A wall between the two tiles blocks the step.
            if (TileUtil.BlockedByWall(thisT, nextT))
                return false;


            return true;
        }
        
        return false;
    }

    void AddPipe(Tile thisT)
    {
        // The tile goes to the line being drawn, the pressed tile's color.
        if (pipeLines[downT.ColorIdx].Contains(thisT))
            return;

        // The tile's color is read before cutting, because the cut resets tiles to -1.
        int prevColorIdx = thisT.ColorIdx;
        if(thisT.IsOccupied)
        {
            // A tile of another color means the drag crosses that line, so its tail is parked and
            // the disconnect sound is queued for release.
            if (prevColorIdx != downT.ColorIdx)
            {
                triggerDisconnectSound = true;
                StandingByLine(thisT);
            }
            else
                // 꼬리물기면 원래 선을 다 날리고 다시 그림
                pipeLines[prevColorIdx].ForEach(t => t.UnColorFloor());

            RemovePipeUpto(thisT);
            if(hint.IsOn(prevColorIdx))
                hint.Hide(prevColorIdx);
        }
        
        // Appends to the pressed color's line, then relinks every tile of that line.
        pipeLines[downT.ColorIdx].Add(thisT);
        RefreshPipes(downT.ColorIdx);
    }
    /// <summary>
    /// Cuts the line that holds the tile just before the tile; the tile and the rest of the line go
    /// to removedList. A crossed tile already has color -1, so the line is found by the tile.
    /// </summary>
    void RemovePipeUpto(Tile thisT)
    {
        var pipeLine = pipeLines.First(l => l.Contains(thisT));
        int tileReturnIdx = pipeLine.IndexOf(thisT);
        var realList = pipeLine.Take(tileReturnIdx);
        removedList = pipeLine.Skip(tileReturnIdx).ToList();
        pipeLines[pipeLines.IndexOf(pipeLine)] = realList;
    }
    void StandingByLine(Tile thisT)
    {
        var pipeLine = pipeLines[thisT.ColorIdx];
        int idx = pipeLine.IndexOf(thisT);
        // Tiles parked by an earlier cut are appended back first, so a second cut parks the whole
        // tail again.
        if (standingByList.Count > 0)
            standingByList.ForEach(t => pipeLine.Add(t));
        // From the cut tile to the end, tiles are parked and given color -1.
        standingByList = pipeLine.Skip(idx).ToList();
        standingByList.ForEach(t =>
        {
            t.BeStandingBy();
            t.Set(null, null, -1);
        });
    }
    void RefreshPipes(int colorIdx=-1)
    {
        // With -1, each line is refreshed in turn; the first pass clears removedList.
        if (colorIdx == -1)
        {
            for (int i = 0; i < pipeLines.Count; i++)
                RefreshPipes(i);
        }

        if (colorIdx == -1) return;
        var pipeLine = pipeLines[colorIdx];
        for(int i = 0; i < pipeLine.Count; i++)
        {
            var prev = i > 0 ? pipeLine[i-1] : null;
            // Links each tile to its neighbours. For [A,B,C]: A gets (null,B), B gets (A,C), C
            // gets (B,null); a single tile gets neither.
            var next = pipeLine.Count == 1 ? null : pipeLine.Count - 1 == i ? null : pipeLine[i + 1];

            pipeLine[i].Set(prev, next, colorIdx);
        }

        // apply change; a removed tile that this line took again keeps its links
        removedList.Where(t => !pipeLine.Contains(t)).ForEach(t => t.Set(null, null, -1));
        removedList.Where(t => !t.isStandingBy).ForEach(t => t.UnColorFloor());
        removedList.Clear();
    }

    bool IsDoubleClick
    {
        get
        {
            // Two presses less than 250 ms apart count as a double click.
            var timeDelta = System.DateTime.Now - prevClickTime;
            prevClickTime = System.DateTime.Now;
            return tileIndexOnMouse != -1 && timeDelta.TotalMilliseconds < 250.0;
        }
    }
    System.DateTime prevClickTime = new System.DateTime();
    void DoubleClick()
    {
        // With smartConnect, the drag logic runs toward the other hole at once. Otherwise, if only
        // one line is unfinished, that line is filled along its full flow.
        if(smartConnect)
        {
            targetT = AnotherHole;

            OnMouseDrag(Vector3.zero);
            didSmartConnect = true;
        }
        else if(RemainLastLine)
        {
            CompleteLine(downT.ColorIdx);
        }
    }
    /// <summary>
    /// The empty hole of the pressed color other than the pressed tile.
    /// </summary>
    Tile AnotherHole { get { return Board.tileList.First(t => t.holeColorIdx == downT.ColorIdx && t.IsEmpty && t != downT); } }
    bool RemainLastLine
    {
        get
        {
            var matrix = PlaySceneHandler.CurrentLevel.flows;
            // A line counts as complete when its tile indexes match a full flow. With 4 flows and
            // 3 matches this returns true.
            int completedLineCount =
                pipeLines
                    .Where(p => FullFlows.Any(l => p.Select(t => t.index).ToList().IsSameList(l)))
                    .Count();
            return completedLineCount == pipeLines.Count - 1;
        }
    }
    void CompleteLine(int colorIdx)
    {
        // Each tile goes through AddPipe, so lines of other colors in the way are cut.
        FullFlows[colorIdx].ForEach(i => AddPipe(TileUtil.GetTile(i)));
        RefreshPipes(colorIdx);

        ShineTiles(colorIdx);
        RefreshFloors();
    }
    void ConnectToHole()
    {
        // Appended without CanAddPipe; StopNearHole has already checked adjacency and walls.
        pipeLines[downT.ColorIdx].Add(AnotherHole);
        RefreshPipes(downT.ColorIdx);
    }
    bool IsConnectedBothHole(int colorIdx)
    {
        var pipeLine = pipeLines[colorIdx];
        // Exactly two hole tiles means the line joins both ends.
        return pipeLine.Where(t => t.IsHole).Count() == 2;
    }
    bool StepOnStandingBy
    {
        get { return pipeLines[downT.ColorIdx].Any(t => t.isStandingBy); }
    }
    void RestoreStandingBy()
    {
        standingByList.ForEach(t =>
        {
            t.RestoreStandingBy();
            pipeLines[t.ColorIdx].Add(t);
        });
        standingByList.Clear();
    }
    bool AllHoleConnectedButNotCleared
    {
        get
        {
            for(int i = 0; i < pipeLines.Count; i++)
            {
                if (!IsConnectedBothHole(i))
                    return false;
            }
            if (Board.tileList.Any(t => !t.IsFloorColored))
                return false;

            return true;
        }
    }
    void CancleAllStandBy()
    {
        // Tiles of another color lose their color here; tiles of the drawn color keep it.
        Board.tileList.Where(t => t.isStandingBy).ForEach(t =>
        {
            if (t.ColorIdx != downT.ColorIdx) // 내 색깔이라면 t가 같은 idx를 가지고 있기 때문에 넣어줄 필요 없음 (의도되지 않은 비어있기 때문에)
                t.Set(null, null, -1);

            t.CancleStandingBy();
        });
        standingByList.Clear();

        RefreshFloors();
    }
    bool StopNearHole
    {
        get {
            if (AnotherHole == null || !IsMouseOnTile) return false;
            if (!TileUtil.IsNearBy(ThisT.index, AnotherHole.index)) return false;
            if (TileUtil.BlockedByWall(ThisT, AnotherHole)) return false;

            return true;
        }
    }
    
    void RefreshFloors()
    {
        // A floor is colored exactly when its tile is occupied.
        Board.tileList.Where(t => t.IsOccupied).ForEach(t => t.ColorFloor());
        Board.tileList.Where(t => !t.IsOccupied).ForEach(t => t.UnColorFloor());
    }
    void ShineTiles(int colorIdx)
    {
        // Stopping by name first keeps only one shine coroutine running.
        StopCoroutine("CoShineTiles");
        StartCoroutine("CoShineTiles", colorIdx);
    }
    IEnumerator CoShineTiles(int colorIdx)
    {
        var pipeList = pipeLines[colorIdx];
        for (int i = 0; i < pipeList.Count; i++)
        {
            pipeList[i].ShineCover();
            // Tiles light 0.03 s apart, so ten tiles take about 0.3 s, followed by a 1 s wait.
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(1f);
    }



    /// <summary>
    /// Static, so code outside this class can set the tile under the pointer; -1 means none.
    /// </summary>
    static public int tileIndexOnMouse = -1;

}

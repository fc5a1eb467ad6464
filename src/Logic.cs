/*
 * Turns pointer input into pipe paths on a flow puzzle board, keeping one tile list per flow color
 * in pipeLines. StartLogic subscribes the three handlers to InputManager and EndLogic removes
 * them; StartLogic unsubscribes first, so repeated calls never register a handler twice. A press
 * snapshots every line and starts or trims the pressed color's line. A drag extends it toward the
 * pointer, cutting other colors into a standing-by list that is given back if the line retreats. A
 * release commits the snapshot for a one-step Undo when the line changed, and counts moves.
 * Initialize sizes the lists by the level's flow count before any input arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Logic : MonoBehaviour
{
	/// <summary>
	/// Index of the tile under the pointer; the press and drag handlers ignore input while it is
	/// -1.
	/// </summary>
	public static int tileIndexOnMouse = -1;

	[SerializeField]
	private Jump undoBtnJump;

	[SerializeField]
	private Hint hint;

	/// <summary>
	/// Counts moves across the scene; a change counts only when its color differs from the last
	/// committed one, so repeated edits of one color stay a single move.
	/// </summary>
	public static int moveCount;
	public Action OnDidDown;
	public Action OnDidDrag;
	public Action OnDidUp;

	/// <summary>
	/// Undo snapshot: the lines as they were at the press of the last committed gesture.
	/// </summary>
	public List<List<Tile>> savedPipeLines;
	/// <summary>
	/// Snapshot taken at each press; release promotes it to savedPipeLines only if the pressed
	/// color's line changed, and clears it.
	/// </summary>
	private List<List<Tile>> standingSavedLines;

	public List<List<Tile>> pipeLines;
	public bool canUndo;

	private int savedMoveCount;
	private int standSaveMoveCount;

	public int colorIdx = -1;

	public bool activateAnyTile;
	private bool triggerDisconnectSound;
	private bool clickDifferentColor;
	private bool didSmartConnect;
	private bool didCompleteOneLine;

	private Tile clickedT;
	private Tile prevT;
	private bool decideSave;

	/// <summary>
	/// Color of the last committed gesture; prevSavedColorIdx keeps the one before it so Undo can
	/// step back a color.
	/// </summary>
	private int savedColorIdx = -1;
	private int prevSavedColorIdx = -1;
	private int standSaveColorIdx = -1;

	public bool smartConnect = true;
	
	/// <summary>
	/// Tiles cut from another color's line during the current drag, held so they can be handed back
	/// if the dragged line moves off them.
	/// </summary>
	private List<Tile> standingByList = new List<Tile>();

	/// <summary>
	/// The last two press times; DoubleClickTile compares them against a 250 ms window.
	/// </summary>
	private DateTime prevClickTime = DateTime.Now;
	private DateTime thisClickTime = DateTime.Now;

	public void Initialize()
	{
		var flowLength = PlaySceneHandler.CurrentLevel.flows.Length;

		pipeLines = new List<List<Tile>>();
		savedPipeLines = new List<List<Tile>>();

		for (var i = 0; i < flowLength; i++)
		{
			pipeLines.Add(new List<Tile>());
			savedPipeLines.Add(new List<Tile>());
		}

		hint.Reset();

		colorIdx = -1;
		Logic.moveCount = 0;

		didCompleteOneLine = false;
		canUndo = false;

		savedColorIdx = -1;
	}

	public void StartLogic()
	{
		InputManager.onMouseDown -= onMouseDown;
		InputManager.onMouseDrag -= OnMouseDrag;
		InputManager.onMouseUp -= OnMouseUp;

		InputManager.onMouseDown += onMouseDown;
		InputManager.onMouseDrag += OnMouseDrag;
		InputManager.onMouseUp += OnMouseUp;
	}

	public void EndLogic()
	{
		InputManager.onMouseDown -= onMouseDown;
		InputManager.onMouseDrag -= OnMouseDrag;
		InputManager.onMouseUp -= OnMouseUp;
	}

	public bool UseHint()
	{
		var hintUsed = hint.Use(pipeLines);
		return hintUsed;
	}

	public void ResetHint()
	{
		hint.Reset();
	}

	/// <summary>
	/// Counts a move unless the same color is completed again while its line already has two or
	/// more tiles. Every line is cut from the first of its tiles on the flow's full path, then this
	/// color's line is rebuilt from that path.
	/// </summary>
	public void CompletePipeLine(int _colorIdx)
	{
		if (colorIdx != _colorIdx || pipeLines[_colorIdx].Count <= 1)
		{
			Logic.moveCount++;
		}

		colorIdx = _colorIdx;

		var flows = PlaySceneHandler.CurrentLevel.flows;
		var flow = flows[colorIdx];

		var fullFlow = TileUtil.GetFullFlow(flow);

		for (var i = 0; i < pipeLines.Count; i++)
		{
			for (var j = 0; j < fullFlow.Count; ++j)
			{
				var tile = TileUtil.GetTile(fullFlow[j]);
				if(pipeLines[i].Contains(tile))
				{
					// The tiles are uncolored before the cut, since after it they are no longer in
					// the list; the cut tail loses its links.
					pipeLines[i].ForEach(t => t.UnColorFloor());
					DeletePipeThisAndAfter(tile, i).ForEach(t => t.Set(null, null, -1));
				}
			}
		}

		// The color's own line was cut in the loop as well, so it is emptied and refilled in path
		// order.
		pipeLines[_colorIdx].Clear();
		fullFlow.ByteToInt().ForEach(i => pipeLines[_colorIdx].Add(TileUtil.GetTile(i)));

		clickDifferentColor = false;
		RefreshPipes(_colorIdx);
		ShineTiles(_colorIdx);

		// Only lines of two or more tiles get colored floors; a lone pressed hole keeps a plain
		// floor.
		pipeLines.ForEach(pipeLine =>
		{
			if(pipeLine.Count > 1)
			{
				pipeLine.ForEach(t => t.ColorFloor());
			}
		});

		// OnMouseUp returns early while this is set; the next drag clears it.
		didCompleteOneLine = true;
		OnDidUp();
	}

	/// <summary>
	/// Lists are cleared in place, so the number of colors stays the same; colorIdx is -1 before
	/// OnMouseUp runs.
	/// </summary>
	public void ResetPipeLines()
	{
		savedMoveCount = 0;
		savedColorIdx = -1;
		pipeLines.ForEach(p => p.Clear());
		savedPipeLines.ForEach(p => p.Clear());
		colorIdx = -1;
		Logic.moveCount = 0;
		canUndo = false;

		hint.Refresh();
		
		OnMouseUp(Vector3.zero);

		didCompleteOneLine = false;
	}

	/// <summary>
	/// Restores the one snapshot committed at the last release; canUndo stays false until another
	/// release commits a change.
	/// </summary>
	public void Undo()
	{
		if (this.savedPipeLines == null)
		{
			return;
		}
		this.pipeLines = TileUtil.CopyPipeLines(this.savedPipeLines);
		this.colorIdx = savedColorIdx;

		// When the restored line has at most one tile, the saved color steps back one, so the next
		// release compares against the color committed before.
		if (this.pipeLines[this.colorIdx].Count <= 1)
		{
			this.savedColorIdx = this.prevSavedColorIdx;
		}

		Logic.moveCount = savedMoveCount;
		savedPipeLines.ForEach(p => p.Clear());
		savedMoveCount = 0;
		RefreshPipeLines();
		activateAnyTile = false;
		canUndo = false;

		PlaySceneHandler.Instance.playSceneUI.Refresh();

		pipeLines.ForEach(pipeLine =>
		{
			if(pipeLine.Count > 1)
			{
				pipeLine.ForEach(t => t.ColorFloor());
			}
		});
	}

	/// <summary>
	/// Only holes and tiles already in a line start a gesture; presses off the board or on empty
	/// non-hole tiles are ignored.
	/// </summary>
	private void onMouseDown(Vector3 pos)
	{
		if(tileIndexOnMouse == -1)
		{
			return;
		}

		Tile tile = TileUtil.GetTile(tileIndexOnMouse);

		if(tile == null)
		{
			return;
		}

		if (tile.IsEmpty && tile.IsHole == false)
		{
			return;
		}

		didSmartConnect = false;
		prevClickTime = thisClickTime;
		thisClickTime = DateTime.Now;

		if (tile.IsEmpty && tile.IsHole == false)
		{
			return;
		}

		// Latches true once a press hits a color other than the current one; only CompletePipeLine
		// resets it.
		if(clickDifferentColor == false)
		{
			clickDifferentColor = !(tile.ColorIdx == colorIdx);
		}

		colorIdx = tile.ColorIdx;
		// Taken before any change, so release can compare against it and keep it as the undo
		// state.
		standingSavedLines = TileUtil.CopyPipeLines(pipeLines);
		standSaveMoveCount = Logic.moveCount;
		standSaveColorIdx = colorIdx;

		// A hole restarts its color's line from that hole; a piped tile has its line cut and
		// re-added so the line ends at the pressed tile.
		if (tile.IsHole)
		{
			pipeLines[colorIdx].Clear();
			AddPipe(tile, colorIdx);
			clickedT = tile;
		}

		if (tile.IsHole == false)
		{
			pipeLines[colorIdx].ForEach(t => t.UnColorFloor());
			DeletePipeThisAndAfter(tile, colorIdx);
			AddPipe(tile, colorIdx);
			clickedT = tile;
		}

		// Same tile as the last release within 250 ms. If every other flow already matches its
		// full path, this one is completed from level data; otherwise the line walks toward its
		// other hole, and didSmartConnect makes the drag handler ignore the rest of the gesture.
		if(DoubleClickTile(tile))
		{
			if(RemainLastPipeLine())
			{
				standingSavedLines = null;
				CompletePipeLine(tile.ColorIdx);
			}
			else if(smartConnect)
			{
				GoAcross(tile);
				didSmartConnect = true;
			}
		}

		if (hint.IsOn(colorIdx))
		{
			hint.Hide(colorIdx);
		}

		if(OnDidDown != null)
		{
			OnDidDown();
		}
	}

	/// <summary>
	/// Walks from clickedT toward the pointer tile one neighbor per step, at most 30 steps per
	/// event, trying the primary axis and then the other; it stops at a same-color hole or the
	/// pointer tile.
	/// </summary>
	private void OnMouseDrag(Vector3 pos)
	{
		if(tileIndexOnMouse == -1)
		{
			return;
		}

		if(colorIdx == -1)
		{
			return;
		}

		if(clickedT == null)
		{
			return;
		}

		if(didSmartConnect == true)
		{
			return;
		}

		var tile = TileUtil.GetTile(tileIndexOnMouse);

		if (tile.IsHole && tile.ColorIdx != colorIdx)
		{
			return;
		}

		var thisT = clickedT;
		Tile nextT = null;
		var actMax = 30;

		for (int act = 0; act < actMax; ++act)
		{
			nextT = TileUtil.GetNextNearTile(thisT, tile);

			if (CanAddPipe(thisT, nextT) == false)
			{
				nextT = TileUtil.GetNextnearTileFromAnotherAxis(thisT, tile);
				if (CanAddPipe(thisT, nextT) == false)
				{
					break;
				}
			}

			// A line that already holds both holes is redirected: DragTo on the second-to-last
			// tile trims the end hole off, then the line steps toward the pointer. Example:
			// A-B-C-H becomes A-B-C, then gains the next tile.
			if(IsConnectedBothHole(colorIdx))
			{
				var secondToTheLast = pipeLines[colorIdx][pipeLines[colorIdx].Count - 2];
				var localNextT = TileUtil.GetNextNearTile(secondToTheLast, tile);

				if(CanAddPipe(secondToTheLast, localNextT))
				{
					DragTo(secondToTheLast);
					DragTo(localNextT);
					nextT = localNextT;
				}
				else
				{
					localNextT = TileUtil.GetNextnearTileFromAnotherAxis(secondToTheLast, tile);
					if(CanAddPipe(secondToTheLast, localNextT))
					{
						DragTo(secondToTheLast);
						DragTo(localNextT);
						nextT = localNextT;
					}
					else
					{
						break;
					}
				}
			}
			else
			{
				DragTo(nextT);
			}

			thisT = nextT;

			if(nextT.IsHole && nextT.ColorIdx == colorIdx)
			{
				break;
			}

			if(thisT == tile)
			{
				break;
			}
		}

		clickedT = thisT;

		// Once the dragged line covers no standing-by tile, the cut tiles go back to their lines
		// and the disconnect sound is cancelled.
		if(standingByList.Count > 0)
		{
			if(pipeLines[colorIdx].All(t => t.isStandingBy == false))
			{
				triggerDisconnectSound = false;
				RestoreStandingByPipes();
			}
		}

		didCompleteOneLine = false;

		if(OnDidDrag != null)
		{
			OnDidDrag();
		}
	}

	private void OnMouseUp(Vector3 pos)
	{
		if(colorIdx == -1)
		{
			return;
		}

		if(standingSavedLines == null)
		{
			return;
		}

		if(didCompleteOneLine)
		{
			didCompleteOneLine = false;
			return;
		}

		// Commits only when the pressed color's line changed. Example: red drag, red drag, blue
		// drag gives two moves, because the second red edit matches savedColorIdx.
		if (standingSavedLines != null && TileUtil.IsSameTileList(standingSavedLines[colorIdx], pipeLines[colorIdx]) == false)
		{
			if (this.savedColorIdx != this.standSaveColorIdx)
			{
				Logic.moveCount++;
			}
			
			if (this.savedPipeLines != null)
			{
				this.prevSavedColorIdx = savedColorIdx;
				this.savedColorIdx = standSaveColorIdx;
			}
			
			this.savedPipeLines = TileUtil.CopyPipeLines(this.standingSavedLines);
			this.savedMoveCount = standSaveMoveCount;
			this.standingSavedLines = null;
			this.standSaveColorIdx = -1;
			this.standSaveMoveCount = 0;

			canUndo = true;
		}

		if(triggerDisconnectSound)
		{
			BMSoundHelper.Play("disconnect");
			triggerDisconnectSound = false;

			undoBtnJump.Do();
		}

		// Fires when every line holds both its holes and every tile's floor is colored.
		if(AllHoleConnectedButNotCleared())
		{
			var p = PlaySceneHandler.CurrentPack.name + "_" + PlaySceneHandler.levelIdx;
			DWATTHelper.logEvent("AllHoleConnectedButNotCleared", p);
			undoBtnJump.Do();
		}

		// Ends the standing-by state; held tiles of other colors lose their pipe and empty floors
		// are uncolored.
		CancleAllStandingBy();

		// When the line ends one step from its free hole with no wall between, the hole is
		// appended.
		if(StopNearHole())
		{
			ConnectHole();
		}

		pipeLines.ForEach(pipeLine =>
		{
			if(pipeLine.Count > 1)
			{
				pipeLine.ForEach(t => t.ColorFloor());
			}
		});

		// Sound and shine play only when this gesture added a tile and the line holds both holes.
		if (IsConnectedBothHole(colorIdx) && activateAnyTile)
		{
			BMSoundHelper.Play("connect");
			ShineTiles(colorIdx);
			activateAnyTile = false;
		}

		// Kept for double-click detection on the next press.
		prevT = clickedT;

		clickedT = null;

		if(OnDidUp != null)
		{
			OnDidUp();
		}
	}

	/// <summary>
	/// Ignores a tile already in the line, and stops growth once a line of two or more tiles ends
	/// on a hole; then relinks the color's tiles.
	/// </summary>
	private void AddPipe(Tile tile, int _colorIdx)
	{
		if(pipeLines[_colorIdx].Contains(tile))
		{
			return;
		}

		if(pipeLines[_colorIdx].Count > 1 && pipeLines[_colorIdx][pipeLines[_colorIdx].Count - 1].IsHole)
		{
			return;
		}

		pipeLines[_colorIdx].Add(tile);
		RefreshPipes(_colorIdx);
	}

	/// <summary>
	/// Splits at the tile: the line keeps the tiles before it and the tile plus its tail are
	/// returned. Example: [A,B,C,D] cut at C leaves [A,B] and returns [C,D].
	/// </summary>
	private List<Tile> DeletePipeThisAndAfter(Tile tile, int _colorIdx)
	{
		var idx = pipeLines[_colorIdx].IndexOf(tile);

		var deletedPipe = pipeLines[_colorIdx].Skip(idx);
		pipeLines[_colorIdx] = pipeLines[_colorIdx].Take(idx);

		return deletedPipe;
	}

	/// <summary>
	/// Finds the other empty hole of the pressed tile's color and steps toward it over empty tiles,
	/// up to 30 steps, stopping at the first blocked or non-empty tile.
	/// </summary>
	private void GoAcross(Tile thisT)
	{
		var anotherHole = Board.tileList.First(t => t != thisT && t.holeColorIdx == thisT.ColorIdx && t.IsEmpty);

		if( anotherHole == null)
		{
			return;
		}

		var actMax = 30;

		for (int act = 0; act < actMax; ++act)
		{
			var nextT = TileUtil.GetSmartNextTile(thisT, anotherHole);

			if(CanAddPipe(thisT, nextT) && nextT.IsEmpty)
			{
				DragTo(nextT);
				thisT = nextT;
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Entering another color's tile cuts that line there and holds the tail as standing by. Tiles
	/// held from an earlier cut are first appended to the line being cut, so they fall into the new
	/// tail. Entering a tile of the own color trims the line back to it.
	/// </summary>
	private void DragTo(Tile thisT)
	{
		if(thisT.IsOccupied && thisT.ColorIdx != colorIdx)
		{
			if(hint.IsOn(thisT.ColorIdx))
			{
				hint.Hide(thisT.ColorIdx);
			}

			triggerDisconnectSound = true;

			if(standingByList.Count > 0)
			{
				standingByList.ForEach(t => pipeLines[thisT.ColorIdx].Add(t));
			}

			standingByList = DeletePipeThisAndAfter(thisT, thisT.ColorIdx);
			standingByList.Where(t => t.isStandingBy == false).ForEach(t => t.BeStandingBy());
			standingByList.ForEach(t => t.Set(null, null, -1));
		}

		if(thisT.IsOccupied && thisT.ColorIdx == colorIdx)
		{
			pipeLines[colorIdx].ForEach(t => t.UnColorFloor());
			DeletePipeThisAndAfter(thisT, colorIdx);

			if (hint.IsOn(thisT.ColorIdx))
			{
				hint.Hide(thisT.ColorIdx);
			}
		}

		AddPipe(thisT, colorIdx);
		activateAnyTile = true;
	}

	/// <summary>
	/// Links each tile to its neighbors in the list; a single tile gets none. Tiles still carrying
	/// this color but no longer listed are cleared, and colored empty floors that are not standing
	/// by lose their color.
	/// </summary>
	private void RefreshPipes(int _colorIdx)
	{
		if(_colorIdx == -1)
		{
			return;
		}

		var pipeLine = pipeLines[_colorIdx];
		for(var i=0; i<pipeLine.Count; ++i)
		{
			var pt = (i > 0) ? pipeLine[i - 1] : null;
			var nt = ((pipeLine.Count == 1) ? null : (i == (pipeLine.Count - 1)) ? null : pipeLine[i + 1]);

			pipeLine[i].Set(pt, nt, _colorIdx);
		}

		Board.tileList.Where(t => t.pipeColorIdx == _colorIdx && pipeLine.Contains(t) == false).ForEach(t => t.Set(null, null, -1));
		Board.tileList.Where(t => t.IsFloorColored && t.IsEmpty && t.isStandingBy == false).ForEach(t => t.UnColorFloor());
	}

	private void RefreshPipeLines()
	{
		for (var i = 0; i < this.pipeLines.Count; ++i)
		{
			this.RefreshPipes(i);
		}
	}

	/// <summary>
	/// Each held tile is restored and appended to the end of the line of the color it reports.
	/// </summary>
	private void RestoreStandingByPipes()
	{
		standingByList.ForEach(t=>
		{
			t.RestoreStandingBy();
			pipeLines[t.ColorIdx].Add(t);
		});

		standingByList.Clear();
	}

	private void CancleAllStandingBy()
	{
		var standingLTs = Board.tileList.Where(t => t.isStandingBy);
		standingLTs.ForEach(t =>
		{
			if(t.ColorIdx != colorIdx)
			{
				t.Set(null, null, -1);	
			}

			t.CancleStandingBy();
		});

		standingByList.Clear();

		var emptyTs = Board.tileList.Where(t => t.IsEmpty);
		emptyTs.ForEach(t => t.UnColorFloor());
	}

	/// <summary>
	/// Appends the current color's empty hole, as checked by StopNearHole.
	/// </summary>
	private void ConnectHole()
	{
		var holeT = Board.tileList.First(t => t.ColorIdx == colorIdx && t.IsHole && t.IsEmpty);
		pipeLines[colorIdx].Add(holeT);
		RefreshPipes(colorIdx);
	}

	private void ShineTiles(int _colorIdx)
	{
		// Started and stopped by name, so a shine already running ends before a new one starts.
		StopCoroutine("CoShineTiles");
		StartCoroutine("CoShineTiles", _colorIdx);
	}

	private bool DoubleClickTile(Tile tile)
	{
		var dateSpan = thisClickTime - prevClickTime;

		if (tile == prevT && dateSpan.TotalMilliseconds < 250)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Counts lines equal to some flow's full path; true when exactly one flow is left. Example: 5
	/// flows with 4 matching lines gives true.
	/// </summary>
	private bool RemainLastPipeLine()
	{
		var flows = PlaySceneHandler.CurrentLevel.flows;
		var completedLines = 0;

		for (var i = 0; i < pipeLines.Count; i++)
		{
			if (i == flows.Length)
			{
				break;
			}

			for (var j = 0; j < flows.Length; j++)
			{
				var flowTileList = new List<Tile>();
				TileUtil.GetFullFlow(flows[j]).ByteToInt().ForEach(idx => flowTileList.Add(TileUtil.GetTile(idx)));

				if(flowTileList.IsSameList(pipeLines[i]))
				{
					completedLines++;
					break;
				}
			}
		}

		return completedLines == (flows.Length - 1);
	}

	private bool CanAddPipe(Tile thisT, Tile nextT)
	{
		// empty
		if(nextT == null)
		{
			return false;
		}

		// itself
		if(nextT == thisT)
		{
			return false;
		}
		
		// you can't occupy hole that has other color
		if(nextT.IsHole && nextT.ColorIdx != colorIdx)
		{
			return false;
		}

		// a line passes the wall
		if(TileUtil.BlockedByWall(thisT, nextT))
		{
			return false;
		}

		// nextT === empty
		// nextT === hole with same color
		// nextT === occupied with same color

		return true;
	}

	/// <summary>
	/// True when exactly two tiles of the line are holes.
	/// </summary>
	private bool IsConnectedBothHole(int _colorIdx)
	{
		return pipeLines[_colorIdx].Where(t => t.IsHole).Count == 2;
	}

	private bool AllHoleConnectedButNotCleared()
	{
		for (int i = 0; i < pipeLines.Count; ++i)
		{
			if (IsConnectedBothHole(i) == false)
			{
				return false;
			}
		}

		if (Board.tileList.Any(t => t.IsFloorColored == false))
		{
			return false;
		}

		return true;
	}

	

	/// <summary>
	/// Applies only after this gesture added a tile and when the line ends on an occupied tile that
	/// is not a hole.
	/// </summary>
	private bool StopNearHole()
	{
		if (activateAnyTile == false)
		{
			return false;
		}

		if(pipeLines[colorIdx].Count < 2)
		{
			return false;
		}

		var lastT = pipeLines[colorIdx].Last(t => true);
		if(lastT.IsEmpty)
		{
			return false;
		}

		if(lastT.IsHole)
		{
			return false;
		}

		var holeT = Board.tileList.First(t => t.ColorIdx == colorIdx && t.IsHole && t.IsEmpty);

		if(holeT == null)
		{
			return false;
		}
		
		if(TileUtil.BlockedByWall(lastT, holeT))
		{
			return false;
		}

		return TileUtil.IsNearBy(lastT.index, holeT.index);
	}

	/// <summary>
	/// Shines the line's tiles in order 0.03 s apart, so 10 tiles take about 0.3 s; the final 1 s
	/// wait only delays the coroutine's end.
	/// </summary>
	private IEnumerator CoShineTiles(int _colorIdx)
	{
		var pipeList = pipeLines[_colorIdx];

		for(var i=0; i<pipeList.Count; ++i)
		{
			pipeList[i].ShineCover();
			yield return new WaitForSeconds(0.03f);
		}

		yield return new WaitForSeconds(1);
	}

	/// <summary>
	/// Logs one row per color listing the tile indexes of each line.
	/// </summary>
	private void PrintPipeLines(string prefix, List<List<Tile>> list)
	{
		string s = prefix + "\n";

		for(int i=0; i<list.Count; ++i)
		{
			s += "colorIdx : " + i + "\t";
			foreach(var t in list[i])
			{
				s += t.index;
				s += " ";
			}
			s += "\n";
		}

		Debug.Log(s);
	}
}

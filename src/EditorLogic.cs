/*
 * Turns mouse input on the editor board into edits of the level held by EditorSceneHandler. Once
 * StartLogic has run, Update checks the five static mode flags each frame. With a flag set, a
 * press toggles one wall, frame or block on the tile under the mouse, and onDragging limits each
 * press to one toggle. With no flag set, dragging draws the path of line lineNumber tile by tile:
 * IsValid vetoes steps, CreatePipe links each tile to the previous one, and SaveFlow writes the
 * path into the level's flows with straight runs shortened. Pressing a tile that already carries a
 * line first cuts that line back to it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Data;

public class EditorLogic : MonoBehaviour {
    
	/// <summary>
	/// Set in Awake so other components can reach this one; the last instance to wake replaces any
	/// earlier one.
	/// </summary>
	public static EditorLogic Instance;
	/// <summary>
	/// Index of the tile under the mouse, or -1 for none. Every edit branch in Update ignores -1,
	/// and Update sets it back to -1 on release.
	/// </summary>
	public static int tileIndexOnMouse;
	/// <summary>
	/// The line being drawn; it indexes both the level's flows array and tile colorIdx values.
	/// </summary>
	public static int lineNumber = 0;
	public static int maxLineNumber = 1;
    public static Color lineColor = Color.white;
	
	/// <summary>
	/// While any of these is true, presses edit walls, frames or blocks instead of drawing lines.
	/// </summary>
	public static bool putRightWall = false;
	public static bool putUpWall = false;
	public static bool putBlock = false;
	public static bool putUpFrame = false;
	public static bool putRightFrame = false;
	private bool isLogicStarted;
	/// <summary>
	/// True from the first edit of a press until the button is released. It blocks repeat toggles
	/// and tells IsValid that a line is being extended.
	/// </summary>
	private bool onDragging;
	/// <summary>
	/// Last tile added to the current line, or null before a line starts; null marks the next tile
	/// as the first.
	/// </summary>
	private EditorTileProperty prevT;
	private EditorTileProperty thisT;
	/// <summary>
	/// Cached by StartLogic for neighbour tests and direction lookup, while the wall code reads
	/// CurrentLevel.width.
	/// </summary>
	private int widthNumber;
	/// <summary>
	/// Uncompressed tile indices of the line being drawn, in drawing order.
	/// </summary>
	private List<int> thisFlow;
	private List<byte[]> flowList;

	private void Awake () {
		Instance = GetComponent<EditorLogic>();
	}
	
	/// <summary>
	/// Must run before Update does anything. The loop raises maxLineNumber to lineNumber when it is
	/// lower (1 becomes 3 for lineNumber 3) and otherwise leaves it alone.
	/// </summary>
	public void StartLogic () {
		thisFlow = new List<int>();
        while(maxLineNumber < lineNumber) {
            maxLineNumber += 1;
        }
        widthNumber = EditorBoardDrawer.Instance.widthNumber;
		isLogicStarted = true;
	}
	 
	/// <summary>
	/// Stores a wall between the tile under the mouse and the tile one row up as the pair [i, i +
	/// width]; with width 5, tile 7 gives [7, 12]. If the pair already exists, it returns before
	/// touching the list or the tile.
	/// </summary>
	private void AddUpWall (EditorTileProperty thisT) {
        Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
		int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
		var wallList = thisLevel.walls.ToList();
		bool hasSameWall = wallList.Any(a => {
			return (a[0] == (byte)tileIndexOnMouse && a[1] == (byte) (tileIndexOnMouse + maxX));
		});
		
		if (hasSameWall) {
			return;
		}
		
		wallList.Add(new byte[] { (byte)tileIndexOnMouse, (byte)(tileIndexOnMouse + maxX) });
		thisLevel.walls = wallList.ToArray();
        thisT.hasUpWall = true;
		thisT.UpdateUI();
    }
   
   /// <summary>
   /// Works like AddUpWall for the right-hand neighbour, stored as [i, i + 1], e.g. [7, 8].
   /// </summary>
   private void AddRightWall (EditorTileProperty thisT) {
	   Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;

		var wallList = thisLevel.walls.ToList();
		bool hasSameWall = wallList.Any(a => {
			return (a[0] == (byte)tileIndexOnMouse && a[1] == (byte) (tileIndexOnMouse + 1));
		});
		
		if (hasSameWall) {
			return;
		}
		
		wallList.Add(new byte[] { (byte)tileIndexOnMouse, (byte)(tileIndexOnMouse + 1) });
		thisLevel.walls = wallList.ToArray();
        thisT.hasRightWall = true;
		thisT.UpdateUI();
    }
	
	/// <summary>
	/// Finds the [i, i + width] pair by content through AccessOpt.IsSameList, because the stored
	/// arrays are not the toDel object.
	/// </summary>
	private void DeleteUpWall (EditorTileProperty thisT) {
        Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
        int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
		List<byte> toDel = new List<byte> { (byte)tileIndexOnMouse, (byte)(tileIndexOnMouse + maxX)};
		
		var wallList = thisLevel.walls.ToList();
		// This placeholder is in no list. If nothing matches, the Remove below leaves the list
		// unchanged, but hasUpWall is still cleared.
		byte[] toDelPtr = new byte[0];
		
		wallList.ForEach(l => {
			if (AccessOpt.IsSameList(l.ToList(), toDel)) {
				toDelPtr = l;
			}
		});
		
		wallList.Remove(toDelPtr);
		thisLevel.walls = wallList.ToArray();
        thisT.hasUpWall = false;
		thisT.UpdateUI();
    }
   
   /// <summary>
   /// Works like DeleteUpWall for the [i, i + 1] pair.
   /// </summary>
   private void DeleteRightWall (EditorTileProperty thisT) {
	   Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
		List<byte> toDel = new List<byte> { 
			(byte)tileIndexOnMouse,
			(byte)(tileIndexOnMouse + 1)
		};
		
		var wallList = thisLevel.walls.ToList();
		byte[] toDelPtr = new byte[0];
		
		wallList.ForEach(l => {
			if (AccessOpt.IsSameList(l.ToList(), toDel)) {
				toDelPtr = l;
			}
		});
		
		wallList.Remove(toDelPtr);
		thisLevel.walls = wallList.ToArray();
        thisT.hasRightWall = false;
		thisT.UpdateUI();
    }
	
	/// <summary>
	/// Frames use the same pair format as walls but live in artWalls, so they never match wall
	/// entries.
	/// </summary>
	private void AddUpFrame (EditorTileProperty thisT) {
        Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
		int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
		var wallList = thisLevel.artWalls.ToList();
		bool hasSameWall = wallList.Any(a => {
			return (a[0] == (byte)tileIndexOnMouse && a[1] == (byte) (tileIndexOnMouse + maxX));
		});
		
		if (hasSameWall) {
			return;
		}
		
		wallList.Add(new byte[] { (byte)tileIndexOnMouse, (byte)(tileIndexOnMouse + maxX) });
		thisLevel.artWalls = wallList.ToArray();
        thisT.hasUpFrame = true;
		thisT.UpdateUI();
    }
   
   /// <summary>
   /// Works like AddRightWall, but for artWalls and hasRightFrame.
   /// </summary>
   private void AddRightFrame (EditorTileProperty thisT) {
	   Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;

		var wallList = thisLevel.artWalls.ToList();
		bool hasSameWall = wallList.Any(a => {
			return (a[0] == (byte)tileIndexOnMouse && a[1] == (byte) (tileIndexOnMouse + 1));
		});
		
		if (hasSameWall) {
			return;
		}
		
		wallList.Add(new byte[] { (byte)tileIndexOnMouse, (byte)(tileIndexOnMouse + 1) });
		thisLevel.artWalls = wallList.ToArray();
        thisT.hasRightFrame = true;
		thisT.UpdateUI();
    }
	
	/// <summary>
	/// Works like DeleteUpWall, but for artWalls and hasUpFrame.
	/// </summary>
	private void DeleteUpFrame (EditorTileProperty thisT) {
		 Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
		int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
		List<byte> toDel = new List<byte> { (byte)tileIndexOnMouse, (byte)(tileIndexOnMouse + maxX)};
		
		var wallList = thisLevel.artWalls.ToList();
		byte[] toDelPtr = new byte[0];
		
		wallList.ForEach(l => {
			if (AccessOpt.IsSameList(l.ToList(), toDel)) {
				toDelPtr = l;
			}
		});
		
		wallList.Remove(toDelPtr);
		thisLevel.artWalls = wallList.ToArray();
        thisT.hasUpFrame = false;
		thisT.UpdateUI();
    }
   
   /// <summary>
   /// Works like DeleteRightWall, but for artWalls and hasRightFrame.
   /// </summary>
   private void DeleteRightFrame (EditorTileProperty thisT) {
	   Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
		List<byte> toDel = new List<byte> { 
			(byte)tileIndexOnMouse,
			(byte)(tileIndexOnMouse + 1)
		};
		
		var wallList = thisLevel.artWalls.ToList();
		byte[] toDelPtr = new byte[0];
		
		wallList.ForEach(l => {
			if (AccessOpt.IsSameList(l.ToList(), toDel)) {
				toDelPtr = l;
			}
		});
		
		wallList.Remove(toDelPtr);
		thisLevel.artWalls = wallList.ToArray();
        thisT.hasRightFrame = false;
		thisT.UpdateUI();
    }

    /// <summary>
    /// Branches run in order each frame. Once a press has toggled something, each later mode branch
    /// returns early; the release check at the end takes effect only when the button is up.
    /// </summary>
    void Update() {
        if (!isLogicStarted) {
            return;
        }
		if (Input.GetMouseButton(0) && tileIndexOnMouse != -1 && putRightWall) {
			if (onDragging) {
				return;
			}
			Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
            thisT = GetTileWithIndex(tileIndexOnMouse);
            // Wall modes skip tiles with a frame, and frame modes skip tiles with a wall, so one
            // tile never gets both through this code.
            if (thisT.hasRightFrame || thisT.hasUpFrame) {
                return;
            }
            if (thisT.hasBlock) {
                return;
            }

            int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
			// walls may be null on a fresh level, and the helpers call ToList on it.
			if (thisLevel.walls == null) {
				thisLevel.walls = new byte[0][];
			}
			if (thisT.hasRightWall) {
				DeleteRightWall (thisT);
			}
			
			else if (!thisT.hasRightWall && thisT.index%maxX != (maxX-1)) {
				// Reached only outside the last column: with width 5, tile 9 gives 9 % 5 = 4 =
				// width - 1, so it is skipped.
				AddRightWall(thisT);
			}
			// This is set even when nothing changed, so the press counts as used until release.
			onDragging = true;
		}
		
		if (Input.GetMouseButton(0) && tileIndexOnMouse != -1 && putUpWall) {
			if (onDragging) {
				return;
			}
			Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
            thisT = GetTileWithIndex(tileIndexOnMouse);
            if (thisT.hasRightFrame || thisT.hasUpFrame) {
                return;
            }
            if (thisT.hasBlock) {
                return;
            }

            int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
			if (thisLevel.walls == null) {
				thisLevel.walls = new byte[0][];
			}
			if (thisT.hasUpWall) {
				DeleteUpWall (thisT);
			}
			
			else if (!thisT.hasUpWall && thisT.index/maxX != (thisLevel.height-1)) {
				// Skipped on the top row: with width 5 and height 4, tile 17 gives 17 / 5 = 3 =
				// height - 1.
				AddUpWall(thisT);
			}
			onDragging = true;
		}
		
		
		// Set Block 
		if (Input.GetMouseButton(0) && tileIndexOnMouse != -1 && putBlock) {
			if (onDragging) {
				return;
			}

            Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
            thisT = GetTileWithIndex(tileIndexOnMouse);
			if (thisLevel.blocks == null) {
				thisLevel.blocks = new int[0];
			}
            // Toggles the block: a listed index is removed, and any other index is appended.
            if (thisLevel.blocks.Contains(tileIndexOnMouse)) {
                var blocks = thisLevel.blocks.ToList();
                blocks.Remove(tileIndexOnMouse);
                thisLevel.blocks = blocks.ToArray();
                thisT.hasBlock = false;
                thisT.UpdateUI ();
            } else {
                var blocks = thisLevel.blocks.ToList();
                blocks.Add(tileIndexOnMouse);
                thisLevel.blocks = blocks.ToArray();
                thisT.hasBlock = true;
                thisT.UpdateUI();
            }
			onDragging = true;
		}
		
		if (Input.GetMouseButton(0) && tileIndexOnMouse != -1 && putRightFrame) {
			if (onDragging) {
				return;
			}
			Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
            thisT = GetTileWithIndex(tileIndexOnMouse);
            if (thisT.hasRightWall || thisT.hasUpWall) {
                return;
            }
            if (thisT.hasBlock) {
                return;
            }

            int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
			if (thisLevel.artWalls == null) {
				thisLevel.artWalls = new byte[0][];
			}
			if (thisT.hasRightFrame) {
				DeleteRightFrame (thisT);
			}
			
			else if (!thisT.hasRightFrame && thisT.index%maxX != (maxX-1)) {
				AddRightFrame (thisT);
			}
			onDragging = true;
		}
		
		if (Input.GetMouseButton(0) && tileIndexOnMouse != -1 && putUpFrame) {
			if (onDragging) {
				return;
			}
			Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
            thisT = GetTileWithIndex(tileIndexOnMouse);
            if (thisT.hasRightWall || thisT.hasUpWall) {
                return;
            }
            if (thisT.hasBlock) {
                return;
            }

            int maxX = EditorSceneHandler.Instance.CurrentLevel.width;
			if (thisLevel.artWalls == null) {
				thisLevel.artWalls = new byte[0][];
			}
			if (thisT.hasUpFrame) {
				DeleteUpFrame (thisT);
			}
			
			else if (!thisT.hasUpFrame && thisT.index/maxX != (thisLevel.height-1)) {
				AddUpFrame (thisT);
			}
			onDragging = true;
		}
		
		
		// Line drawing runs only when no mode flag is set.
		if (Input.GetMouseButton(0) && tileIndexOnMouse != -1) {
			if (putRightWall || putUpWall || putBlock || putUpFrame || putRightFrame) {
				return;
			}
			
			thisT = GetTileWithIndex(tileIndexOnMouse);
			
			// The mouse rests on one tile for many frames; this stops that tile from being added
			// again.
			if (thisT == prevT) {
				return;
			}

            if (thisT.hasBlock) {
                return;
            }

			// Cuts the clicked line back to this tile before validation decides whether a new step
			// follows.
			if (ClickOccupied()) {
				DeleteFlow();
			}

			if (!IsValid()) {
				return;
			}
			
			CreatePipe();
			SaveFlow();
			
			// The next step must be adjacent to this tile.
			prevT = thisT;
			onDragging = true;
			EditorSceneHandler.Instance.RefreshUI();
		}
		
		// Release resets the drag, so the next press starts a new toggle or a new line.
		if (onDragging && !Input.GetMouseButton(0)) {
			tileIndexOnMouse = -1;
			onDragging = false;
			prevT = null;
		}
	}
	
	/// <summary>
	/// While extending, the next tile must be empty. A press may not start on an ended tile. A line
	/// may start only if no board tile already has its colour, and each later tile must touch
	/// prevT.
	/// </summary>
	private bool IsValid () {
		// 로직 버그를 방지해주기 위한 용도.
		
		if (onDragging && !thisT.IsEmpty) {
			return false;
		}
		
		if (!onDragging && thisT.IsEnded) {
			return false;
		}
		
		if (prevT == null) {
			if (EditorBoardDrawer.tileList.Any(t => t.colorIdx == lineNumber)) {
				return false;
			}
		}
		
		if (prevT != null && !IsNearFromPrev ()) {
			return false;
		}
		
		return true;
	}
	
	private bool IsNearFromPrev () {
		// With width 5, tile 7 accepts only 6, 8, 2 and 12; a side step stays in its row, so 4 does
		// not accept 5.
		int diff = thisT.index - prevT.index ;
		return ((diff == 1 || diff == -1) && thisT.index / widthNumber == prevT.index / widthNumber) || diff == widthNumber || diff == -widthNumber;
	}
	
	/// <summary>
	/// The first tile becomes a hole and clears thisFlow. Each later tile gets connect_from equal
	/// to prevT's new connect_to, which AccessOpt.GetDirTo gives for the step from prevT to thisT.
	/// </summary>
	private void CreatePipe () {
		// 첫 시작일때.
		if (prevT == null) {
			thisT.isHole = true;
			thisFlow.Clear ();
			thisT.colorIdx = lineNumber;
        }
		
        if (prevT != null) {

            prevT.connect_to = AccessOpt.GetDirTo (prevT.index, thisT.index, widthNumber);
			thisT.connect_from = prevT.connect_to;

            thisT.colorIdx = lineNumber;
            // prevT is redrawn because its outgoing link has just changed.
            prevT.UpdateUI ();       
		}
		thisFlow.Add (thisT.index);
		thisT.UpdateUI ();
	}
	
	/// <summary>
	/// Pads flows with empty arrays until index lineNumber exists, then stores the shortened
	/// thisFlow there. With two flows and lineNumber 3, entries 2 and 3 are added. flows must be
	/// non-null, since ToList is called on it.
	/// </summary>
	private void SaveFlow () {
		Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
        flowList = thisLevel.flows.ToList();
        if (lineNumber > (thisLevel.flows.Length - 1)) {
            for (int i = 0; i < (lineNumber + 1);i++) {
				if (i > (thisLevel.flows.Length-1)) {
					flowList.Add (new byte[0]);
				}
            }
        }
		// The whole line is rewritten on every step, replacing the previous entry.
		flowList[lineNumber] = DownSizeFlow (thisFlow);
        thisLevel.flows = flowList.ToArray ();
	}
	
	/// <summary>
	/// Drops each middle tile whose incoming and outgoing steps are equal, keeping the ends and the
	/// corners. With width 5, [0, 1, 2, 7] loses 1 (steps 1 and 1) but keeps 2 (steps 1 and 5),
	/// giving [0, 2, 7]. Steps are read from the untouched flow, and removals go to the copy.
	/// </summary>
	private byte[] DownSizeFlow(List<int> flow) {
		
		
		if (flow.Count < 3) {
			return flow.Select(i => (byte)i).ToArray();
		}
		var rtList = new List<int>(flow);
		for (int i = 2; i < flow.Count; i++) {
			int step1 = flow[i-1] - flow[i-2];
			int step2 = flow[i] - flow[i-1];
			if (step1 == step2) {
				rtList.Remove (flow[i-1]);
			}
		}
		return rtList.Select(i => (byte)i).ToArray();
	}
	
	/// <summary>
	/// Linear search of the drawn tiles; FirstOrDefault gives null when no tile has the index.
	/// </summary>
	private EditorTileProperty GetTileWithIndex(int index) {
		return EditorBoardDrawer.tileList.FirstOrDefault(t => t.index == index);
	}
	
	/// <summary>
	/// Empties the stored path of one line and refreshes the UI. An index past the end of flows is
	/// ignored.
	/// </summary>
	public void RemoveOneLine (int _lineNumber) {
		Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;

		if (_lineNumber > (thisLevel.flows.Length - 1)) {
			return;
		}
		thisLevel.flows[_lineNumber] = new byte[0];
		EditorSceneHandler.Instance.RefreshUI ();
    }
	
	
	/// <summary>
	/// Only the first tile of a press counts, so dragging over occupied tiles does not cut lines.
	/// </summary>
	private bool ClickOccupied () {
		return (prevT == null && thisT.IsOccupied);
	}
	
	/// <summary>
	/// Pops tiles off the end of the list that TileUtil.GetFullFlow returns for this line,
	/// resetting each one, until the clicked tile is last. The clicked tile keeps its state. A
	/// stored flow of length 1 is left alone.
	/// </summary>
	private void DeleteFlow() {
        Data.Level thisLevel = EditorSceneHandler.Instance.CurrentLevel;
		byte[] flow = thisLevel.flows[thisT.colorIdx];
		if (flow.Length == 1) {
			return;
		}
		
		int width = EditorSceneHandler.Instance.CurrentLevel.width;
        List<byte> fullFlow = TileUtil.GetFullFlow(flow, width);

        // If the clicked tile never comes up, the loop empties the whole list.
        while(fullFlow.Count > 0) {
            if (thisT.index == fullFlow[fullFlow.Count-1]) {
                break;
            }

            EditorTileProperty temp = GetTileWithIndex(fullFlow[fullFlow.Count-1]);
            temp.ResetValue ();
            temp.UpdateUI ();
			fullFlow.RemoveAt (fullFlow.Count-1);
			// Written back after every pop, so the stored flow becomes this full list rather than
			// DownSizeFlow's shortened form.
			thisLevel.flows[thisT.colorIdx] = fullFlow.ToArray ();
		}
	}
}

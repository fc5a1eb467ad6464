using System;
using UnityEngine;
using Data;

/// <summary>
/// One cell of the editor board: the line through it, its walls, frames and block, and the
/// sprites that show them.
/// </summary>
public class EditorTileProperty : BMRecycler {

	[SerializeField]
	private tk2dSprite bg;
	// Shown on an end of a line.
	[SerializeField]
	private tk2dSprite hole;
	// Line pieces from the centre toward each side, in DIR order: LEFT, RIGHT, UP, DOWN.
	[SerializeField]
	private tk2dSprite[] lines;
	[SerializeField]
	private GameObject rightWall;
	[SerializeField]
	private GameObject upWall;
	[SerializeField]
	private GameObject rightFrame;
	[SerializeField]
	private GameObject upFrame;
	[SerializeField]
	private GameObject block;

	public int index;
	public int colorIdx = -1;
	public bool isHole;
	// connect_from is the step from the previous cell into this one, connect_to the step from
	// this one to the next.
	public DIR connect_from;
	public DIR connect_to;
	public bool hasRightWall;
	public bool hasUpWall;
	public bool hasBlock;
	public bool hasUpFrame;
	public bool hasRightFrame;

	public bool IsEmpty { get { return colorIdx == -1; } }
	public bool IsOccupied { get { return colorIdx != -1; } }
	/// <summary>
	/// A hole, or a coloured cell not joined on both sides (a lone cell counts as an end).
	/// </summary>
	public bool IsEnded { get { return IsOccupied && (isHole || connect_from == DIR.NULL || connect_to == DIR.NULL); } }

	/// <summary>
	/// Clears the line from the cell and gives it the walls, frames and block that the level being
	/// edited holds for its index. DeleteFlow clears a line this way without losing the walls on
	/// its cells, and DrawBoard gets a pooled tile with none of the last board's walls left.
	/// </summary>
	public void ResetValue () {
		colorIdx = -1;
		isHole = false;
		connect_from = DIR.NULL;
		connect_to = DIR.NULL;

		Level level = EditorSceneHandler.Instance.CurrentLevel;
		hasRightWall = HasPair(level.walls, true);
		hasUpWall = HasPair(level.walls, false);
		hasRightFrame = HasPair(level.artWalls, true);
		hasUpFrame = HasPair(level.artWalls, false);
		hasBlock = level.blocks != null && Array.IndexOf(level.blocks, index) != -1;
	}

	/// <summary>
	/// Read as DrawWalls reads a pair: a gap of 1 is the right side of its first cell, a larger gap
	/// the up side.
	/// </summary>
	private bool HasPair (byte[][] pairs, bool right) {
		if (pairs == null) {
			return false;
		}
		foreach (byte[] p in pairs) {
			if (p[0] == index && (right ? p[1] - p[0] == 1 : p[1] - p[0] > 1)) {
				return true;
			}
		}
		return false;
	}

	public void UpdateUI () {
		Color color = IsOccupied ? (Color)CommonData.tileColor[colorIdx] : Color.gray;

		hole.gameObject.SetActive(IsEnded);
		hole.color = color;
		for (int i = 0; i < lines.Length; i++) {
			DIR dir = (DIR)(i + 1);
			lines[i].gameObject.SetActive(IsOccupied && (dir == connect_to || dir == Opposite(connect_from)));
			lines[i].color = color;
		}

		rightWall.SetActive(hasRightWall);
		upWall.SetActive(hasUpWall);
		rightFrame.SetActive(hasRightFrame);
		upFrame.SetActive(hasUpFrame);
		block.SetActive(hasBlock);
	}

	// The piece toward the previous cell points against the step that came in.
	private static DIR Opposite (DIR dir) {
		switch (dir) {
		case DIR.LEFT: return DIR.RIGHT;
		case DIR.RIGHT: return DIR.LEFT;
		case DIR.UP: return DIR.DOWN;
		case DIR.DOWN: return DIR.UP;
		default: return DIR.NULL;
		}
	}

	public void SetBGScale (float scale) {
		bg.transform.localScale = Vector3.one * scale;
	}

	void OnMouseEnter () {
		EditorLogic.tileIndexOnMouse = index;
	}

	void OnMouseExit () {
		EditorLogic.tileIndexOnMouse = -1;
	}
}

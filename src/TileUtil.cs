using System;
using System.Collections.Generic;

/// <summary>
/// Index and neighbour helpers on the board Board.Load builds: index = row * Board.maxX + column,
/// and rows grow upward, so UP is index + Board.maxX.
/// </summary>
public static class TileUtil
{
	/// <summary>
	/// The floor tile with this index; null off the board, on a block cell or on an empty cell.
	/// </summary>
	public static Tile GetTile(int index)
	{
		if (index < 0)
		{
			return null;
		}

		var tileList = Board.tileList;

		for (var i = 0; i < tileList.Count; i++)
		{
			if (tileList[i] != null && tileList[i].index == index)
			{
				return tileList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Index of the cell next to index in dir, or -1 off the board; rows do not wrap.
	/// </summary>
	public static int GetNearIndex(int index, DIR dir)
	{
		var width = Board.maxX;

		if (index < 0 || width <= 0)
		{
			return -1;
		}

		var x = index % width;
		var y = index / width;

		switch (dir)
		{
			case DIR.LEFT:
				return x == 0 ? -1 : index - 1;
			case DIR.RIGHT:
				return x == width - 1 ? -1 : index + 1;
			case DIR.UP:
				return y >= Board.maxY - 1 ? -1 : index + width;
			case DIR.DOWN:
				return y == 0 ? -1 : index - width;
			default:
				return -1;
		}
	}

	public static DIR GetDir(int from, int to)
	{
		return AccessOpt.GetDirTo(from, to, Board.maxX);
	}

	/// <summary>
	/// prevDir is the way into the tile and nextDir the way out; UP then LEFT is a left turn.
	/// </summary>
	public static bool IsLeftHand(DIR prevDir, DIR nextDir)
	{
		switch (prevDir)
		{
			case DIR.UP:
				return nextDir == DIR.LEFT;
			case DIR.LEFT:
				return nextDir == DIR.DOWN;
			case DIR.DOWN:
				return nextDir == DIR.RIGHT;
			case DIR.RIGHT:
				return nextDir == DIR.UP;
			default:
				return false;
		}
	}

	public static List<byte> GetFullFlow(byte[] flow)
	{
		return GetFullFlow(flow, Board.maxX);
	}

	/// <summary>
	/// Expands a flow stored as corners into every cell it passes, the rule of
	/// EditorBoardDrawer.GetFullFlow: a step of width while the gap is at least a row, else 1.
	/// </summary>
	public static List<byte> GetFullFlow(byte[] flow, int width)
	{
		var fullFlow = new List<byte>();

		if (flow.Length == 0)
		{
			return fullFlow;
		}

		fullFlow.Add(flow[0]);

		for (var i = 0; i < flow.Length - 1; i++)
		{
			int fromIdx = flow[i];

			// Every step reaches a new cell between two byte indices, so a segment has fewer than
			// 256 steps, however tall the board.
			for (var j = 0; fromIdx != flow[i + 1] && j <= byte.MaxValue; j++)
			{
				var dif = flow[i + 1] - fromIdx;

				if (dif > 0)
				{
					fromIdx += dif >= width ? width : 1;
				}
				else
				{
					fromIdx -= -dif >= width ? width : 1;
				}

				fullFlow.Add((byte)fromIdx);
			}
		}

		return fullFlow;
	}

	/// <summary>
	/// The neighbour one step toward target along the axis with the larger gap (x on a tie); null
	/// when from is target or no floor tile lies there.
	/// </summary>
	public static Tile GetNextNearTile(Tile from, Tile target)
	{
		if (from == null || target == null || from == target)
		{
			return null;
		}

		var dx = target.index % Board.maxX - from.index % Board.maxX;
		var dy = target.index / Board.maxX - from.index / Board.maxX;

		if (Math.Abs(dx) >= Math.Abs(dy))
		{
			return StepX(from, dx);
		}

		return StepY(from, dy);
	}

	/// <summary>
	/// The neighbour one step toward target along the other axis than GetNextNearTile takes; null
	/// when target lies straight along the first axis.
	/// </summary>
	public static Tile GetNextnearTileFromAnotherAxis(Tile from, Tile target)
	{
		if (from == null || target == null || from == target)
		{
			return null;
		}

		var dx = target.index % Board.maxX - from.index % Board.maxX;
		var dy = target.index / Board.maxX - from.index / Board.maxX;

		if (Math.Abs(dx) >= Math.Abs(dy))
		{
			return StepY(from, dy);
		}

		return StepX(from, dx);
	}

	static Tile StepX(Tile from, int dx)
	{
		if (dx == 0)
		{
			return null;
		}

		return from.GetNear(dx > 0 ? DIR.RIGHT : DIR.LEFT);
	}

	static Tile StepY(Tile from, int dy)
	{
		if (dy == 0)
		{
			return null;
		}

		return from.GetNear(dy > 0 ? DIR.UP : DIR.DOWN);
	}

	static readonly DIR[] nearDirs = { DIR.LEFT, DIR.RIGHT, DIR.UP, DIR.DOWN };

	/// <summary>
	/// First step of a shortest route from from to target. Walls, blocks, occupied tiles and other
	/// holes are not passed (target may be occupied or a hole). Among equal routes the step
	/// GetNextNearTile, then GetNextnearTileFromAnotherAxis, would take is preferred. Null when
	/// from is target or no route exists.
	/// </summary>
	public static Tile GetSmartNextTile(Tile from, Tile target)
	{
		if (from == null || target == null || from == target)
		{
			return null;
		}

		// Distances are counted back from target, so each neighbour of from shows its route length.
		var distance = new Dictionary<Tile, int>();
		var queue = new Queue<Tile>();

		distance[target] = 0;
		queue.Enqueue(target);

		while (queue.Count > 0)
		{
			var tile = queue.Dequeue();

			for (var i = 0; i < nearDirs.Length; i++)
			{
				var near = tile.GetNear(nearDirs[i]);

				if (near == null || near == from || distance.ContainsKey(near))
				{
					continue;
				}

				if (near.IsOccupied || near.IsHole || BlockedByWall(tile, near))
				{
					continue;
				}

				distance[near] = distance[tile] + 1;
				queue.Enqueue(near);
			}
		}

		var candidates = new List<Tile>();
		candidates.Add(GetNextNearTile(from, target));
		candidates.Add(GetNextnearTileFromAnotherAxis(from, target));

		for (var i = 0; i < nearDirs.Length; i++)
		{
			candidates.Add(from.GetNear(nearDirs[i]));
		}

		Tile best = null;
		var bestDistance = int.MaxValue;

		for (var i = 0; i < candidates.Count; i++)
		{
			var near = candidates[i];

			if (near == null || distance.ContainsKey(near) == false || BlockedByWall(from, near))
			{
				continue;
			}

			if (distance[near] < bestDistance)
			{
				best = near;
				bestDistance = distance[near];
			}
		}

		return best;
	}

	/// <summary>
	/// True when a wall lies between neighbours a and b; a right wall is kept on the left tile and
	/// an up wall on the lower one. Tiles that are not neighbours are never blocked.
	/// </summary>
	public static bool BlockedByWall(Tile a, Tile b)
	{
		if (a == null || b == null || IsNearBy(a.index, b.index) == false)
		{
			return false;
		}

		switch (GetDir(a.index, b.index))
		{
			case DIR.RIGHT:
				return a.hasRightWall;
			case DIR.LEFT:
				return b.hasRightWall;
			case DIR.UP:
				return a.hasUpWall;
			case DIR.DOWN:
				return b.hasUpWall;
			default:
				return false;
		}
	}

	/// <summary>
	/// True for cells side by side in a row or one above the other; the last cell of a row is not
	/// next to the first cell of the row above.
	/// </summary>
	public static bool IsNearBy(int i, int j)
	{
		var width = Board.maxX;
		var dif = j - i;

		if (dif == width || dif == -width)
		{
			return true;
		}

		return (dif == 1 || dif == -1) && i / width == j / width && i >= 0 && j >= 0;
	}

	/// <summary>
	/// New lists holding the same Tile objects, so later edits of either side leave the other as it
	/// was.
	/// </summary>
	public static List<List<Tile>> CopyPipeLines(List<List<Tile>> pipeLines)
	{
		if (pipeLines == null)
		{
			return null;
		}

		var copy = new List<List<Tile>>();

		for (var i = 0; i < pipeLines.Count; i++)
		{
			copy.Add(pipeLines[i] == null ? null : new List<Tile>(pipeLines[i]));
		}

		return copy;
	}

	/// <summary>
	/// Same tiles in the same order.
	/// </summary>
	public static bool IsSameTileList(List<Tile> a, List<Tile> b)
	{
		if (a == null || b == null)
		{
			return a == b;
		}

		if (a.Count != b.Count)
		{
			return false;
		}

		for (var i = 0; i < a.Count; i++)
		{
			if (a[i] != b[i])
			{
				return false;
			}
		}

		return true;
	}
}

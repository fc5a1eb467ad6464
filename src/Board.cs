/*
 * Builds the tile grid for a level and scales it to the screen. Load records the level size,
 * returns the previous tiles to the pool, then takes a pooled "tile" object for every cell on each
 * flow's full path and for each block index. Each tile is placed on a grid two units apart,
 * centred on the root, and gets its wall flags from the wall pairs that start at its cell. The
 * tile and block lists are static, so other classes such as Hint read whatever the last Load
 * built. Stretch sizes the board transform to the camera width.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Data;

public class Board : MonoBehaviour
{
	/// <summary>
	/// Cached size of the "BG" renderer; zero means it has not been measured yet.
	/// </summary>
	Vector3 stretchSize = Vector3.zero;

	public static int maxX;
	public static int maxY;
	public static List<Tile> tileList = new List<Tile>();
	public static List<Tile> blockList = new List<Tile>();

	/// <summary>
	/// Distinct columns used by any flow cell; with width 5, cells 3 and 7 give columns 3 and 2.
	/// </summary>
	List<int> occupiedColumn;

	Level level;
	int getXSync;

	public void Load(Transform tileRoot, Level _level)
	{
		level = _level;
		maxX = level.width;
		maxY = level.height;

		// 첫번째 열 부터가 아닌 단색 만으로 이루어진 열 제거시 조각 유실.
		occupiedColumn = level.flows.SelectMany( a => a ).Select( b => b % level.width ).Distinct().ToList();

		// Must follow the occupiedColumn assignment, since GetXSync reads it; Max and Min throw if
		// no flow has any cell.
		getXSync = GetXSync;

		Clear();

		byte[][] flows = level.flows;
		byte[][] walls = level.walls;
		byte[][] artWalls = level.artWalls;

		for ( int i = 0; i < flows.Length; i++ )
		{
			// Flows with no cells add no tiles.
			if ( flows[i].Length == 0 ) continue;

			List<byte> fullFlow = TileUtil.GetFullFlow( flows[i] );

			for ( int j = 0; j < fullFlow.Count; j++ )
			{
				int index = fullFlow[j];

				bool hasUpWall = false;
				bool hasRightWall = false;
				bool hasRightArtWall = false;
				bool hasUpArtWall = false;

				// InitBoard
				GameObject obj = BMPool.GetItem( "tile", tileRoot );

				SetTileLocation( obj.transform, index );
				Tile t = obj.GetComponent<Tile>();
				t.transform.localScale = Vector3.one;

				// GetSideWalls
				if ( walls != null ) walls.Where( a => a[0] == index ).ForEach( a => {
					if ( a[1] - a[0] == 1 ) hasRightWall = true;
					if ( a[1] - a[0] > 1 ) hasUpWall = true;
				} );

				if ( artWalls != null ) artWalls.Where( a => a[0] == index ).ForEach( a => {
					if ( a[1] - a[0] == 1 ) hasRightArtWall = true;
					if ( a[1] - a[0] > 1 ) hasUpArtWall = true;
				} );

				t.index = index;
				t.hasUpWall = hasUpWall;
				t.hasRightWall = hasRightWall;
				t.hasUpArtWall = hasUpArtWall;
				t.hasRightArtWall = hasRightArtWall;
				t.holeColorIdx = DataUtil.GetHoleColorIdx( level, index );

				t.Initialize();

				tileList.Add( t );
			}
		}

		int[] blocks = level.blocks;
		if ( blocks != null )
		{
			for ( int i = 0; i < blocks.Length; i++ )
			{
				int index = blocks[i];

				// InitBoard
				GameObject obj = BMPool.GetItem( "tile", tileRoot );

				SetTileLocation( obj.transform, index );
				Tile t = obj.GetComponent<Tile>();
				t.transform.localScale = Vector3.one;
				t.index = index;
				t.Initialize();
				// The block flag is set only after Initialize, and RefreshBlock then draws it.
				t.hasBlock = true;
				t.RefreshBlock();
				blockList.Add( t );
			}
		}
		
		if ( level.isArtLevel ) tileList.ForEach( t => t.RefreshFrame() );
		
		tileList.ForEach( t => t.RefreshWall() );

		
		// Tiles span 2 × max units, so dividing 5 by the larger side makes the board 10 units
		// across; a 5×7 level gets 5/7, and art levels shrink to 9 units.
		tileRoot.localScale = Vector3.one * 5f / ( maxX >= maxY ? maxX : maxY ) * ( level.isArtLevel ? 0.9f : 1f );
	}

	public void Initialize()
	{
		// Refreshes only tileList, not blockList, and checks for art mode through
		// PlaySceneHandler.CurrentLevel, not the stored level.
		tileList.ForEach( t => {
			t.Initialize();
			t.RefreshPipe();
			t.RefreshWall();
			t.RefreshBlock();

			if ( PlaySceneHandler.CurrentLevel.isArtLevel ) t.RefreshFrame();
		} );
	}

	void Clear()
	{
		tileList.ForEach( t => t.Initialize() );
		tileList.ForEach( t => BMPool.Abandon( t.gameObject ) );
		tileList.ForEach( t => t.State = RECYCLE_STATE.PREPARED );
		blockList.ForEach( t => BMPool.Abandon( t.gameObject ) );
		blockList.ForEach( t => t.State = RECYCLE_STATE.PREPARED );

		blockList.Clear();
		tileList.Clear();
	}

	void SetTileLocation( Transform tile, int index )
	{
		// With maxX 5 and maxY 7, index 12 is column 2, row 2, so x = -4 + 4 = 0 and y = -6 + 4 =
		// -2.
		int xIdx = index % maxX;
		int yIdx = index / maxX;

		// Art levels shift by getXSync, one unit or half a tile.
		float firstX = -( maxX - 1 ) + ( level.isArtLevel ? getXSync : 0 );
		float firstY = -( maxY - 1 );

		float x = firstX + xIdx * 2f;
		float y = firstY + yIdx * 2f;

		tile.localPosition = new Vector3( x, y, -1f );
	}

	int GetXSync
	{
		get {
			// leftCount is the number of empty columns after the highest occupied one, rightCount
			// the number before the lowest. With width 6 and columns 1 to 3, that is 2 against 1,
			// so the result is 1.
			int leftCount = ( level.width - occupiedColumn.Max() - 1 );
			int rightCount = ( occupiedColumn.Min() );

			return leftCount > rightCount ? 1 : rightCount > leftCount ? -1 : 0;
		}
	}
	
	public void Stretch(tk2dCamera cam, Transform boardTfm)
	{
		// Resets to one first so the first measurement is taken at unit scale.
		boardTfm.localScale = Vector3.one;
		if (stretchSize == Vector3.zero) {
			var bg = AccessOpt.GetChildOrNull(boardTfm.gameObject, "BG");
			stretchSize = bg.GetComponent<Renderer>().bounds.size;
		}

		var ratio = cam.ScreenExtents.width / stretchSize.x;
		// Screen width 20 over a background width of 10 gives a scale of 2.04 once the 2% margin
		// is added.
		boardTfm.localScale = Vector3.one * ratio * 1.02f;
	}
}

/*
 * Gives and tracks hints. Use finds the first flow whose current pipe line differs from the
 * level's full path, has Logic complete it, lights the tiles of that hole colour and records it.
 * Hide turns off a colour's light, and Refresh completes and lights every hinted and hidden colour
 * again. Tiles come from Board's static tileList, so Board.Load must have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class Hint : MonoBehaviour
{
	[SerializeField] Logic logic;

	List<int> hintList = new List<int>();
	/// <summary>
	/// The Contains check keeps duplicates out.
	/// </summary>
	List<int> hideList = new List<int>();

	public bool Use(List<List<Tile>> pipeLines)
	{
		byte[][] flow = PlaySceneHandler.CurrentLevel.flows;

		int hintColor = -1;

		for ( int i = 0; i < flow.Length; i++ ) {
			List<byte> fullFlow = TileUtil.GetFullFlow( flow[i] );
			List<Tile> fulls = fullFlow.Select( t => TileUtil.GetTile( t ) ).ToList();

			// pipeLines is indexed alongside flows and needs an entry for every flow.
			if ( AccessOpt.IsSameList( fulls, pipeLines[i] ) == false ) {

				hintColor = i;
				break;
			}
		}

		// Returns false when every pipe line already matches its flow.
		if ( hintColor == -1 ) return false;

		logic.CompletePipeLine( hintColor );
		Board.tileList.Where( t => t.holeColorIdx == hintColor ).ForEach( t => t.ActivateHint( true ) );
		hintList.Add ( hintColor );

		return true;
	}

	public void Reset()
	{
		Board.tileList.ForEach( t => t.ActivateHint( false ) );
		hintList.Clear();
		hideList.Clear();
	}

	public void Hide( int hintColor )
	{
		if ( !hideList.Contains( hintColor ) ) hideList.Add( hintColor );

		Board.tileList.Where( t => t.holeColorIdx == hintColor ).ForEach( t => t.ActivateHint( false ) );
	}

	public void Refresh()
	{
		for( int i = 0; i < hintList.Count; i++ )
		{
			logic.CompletePipeLine( hintList[i] );
			Board.tileList.Where( t => t.holeColorIdx == hintList[i] ).ForEach( t => t.ActivateHint( true ) );
		}

		for( int i = 0; i < hideList.Count; i++ )
		{
			logic.CompletePipeLine( hideList[i] );
			Board.tileList.Where( t => t.holeColorIdx == hideList[i] ).ForEach( t => t.ActivateHint( true ) );
		}

		// Hidden colours are lit only once more, then forgotten.
		hideList.Clear();
	}

	public bool IsOn( int colorIdx )
	{
		// Hide does not remove a colour from hintList, so hidden hints still count as on.
		return hintList.Contains( colorIdx );
	}
}

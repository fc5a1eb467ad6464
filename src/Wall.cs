/*
 * Shows a tile's up and right wall pieces plus the "snail" joint pieces where walls meet. These
 * are computed from the hasUpWall and hasRightWall flags of the tile and its neighbours. Refresh
 * binds the tile and then sets every piece, and Clear hides them all.
 */
using UnityEngine;

public class Wall : MonoBehaviour {

	[SerializeField]
	private GameObject wall_up;

	[SerializeField]
	private GameObject wall_right;

	[SerializeField]
	private GameObject snail_up;

	[SerializeField]
	private GameObject snail_right;

	[SerializeField]
	private GameObject snail_rightDown;

	private Tile thisT;

	public void Refresh(Tile _thisT)
	{
		thisT = _thisT;

		wall_up.SetActive(thisT.hasUpWall);
		wall_right.SetActive(thisT.hasRightWall);
		snail_up.SetActive(HasUpSnail);
		snail_right.SetActive(HasRightSnail);
		snail_rightDown.SetActive(HasRightDownSnail);
	}

	public void Clear()
	{
		wall_up.SetActive(false);
		wall_right.SetActive(false);
		snail_up.SetActive(false);
		snail_right.SetActive(false);
		snail_rightDown.SetActive(false);
	}

	/// <summary>
	/// A right-wall joint appears where the right wall meets an up wall, either this tile's or the
	/// right neighbour's.
	/// </summary>
	bool HasRightSnail
	{
		get {
			if (thisT.hasRightWall == false)
				return false;

			if (thisT.hasUpWall == true)
				return true;

			Tile rightT = thisT.GetNear(DIR.RIGHT);
			if (rightT != null && rightT.hasUpWall == true)
				return true;

			return false;	
		}
	}

	/// <summary>
	/// Public because HasRightDownSnail reads it on another tile. The joint appears where the up
	/// wall meets the left neighbour's or the left-up tile's right wall.
	/// </summary>
	public bool HasUpSnail
	{
		get {
			if (thisT.hasUpWall == false)
				return false;

			Tile leftT = thisT.GetNear(DIR.LEFT);
			if (leftT != null && leftT.hasRightWall == true)
				return true;

			Tile leftUpT = leftT == null ? null : leftT.GetNear(DIR.UP);
			if (leftUpT != null && leftUpT.hasRightWall == true)
				return true;

			return false;
		}
	}

	bool HasRightDownSnail
	{
		get {
			Tile downT = thisT.GetNear(DIR.DOWN);
			Tile rightDownT = downT == null ? null : downT.GetNear(DIR.RIGHT);

			// The right wall meets the down neighbour's up wall. The joint is skipped when the
			// down-right tile's own up-wall joint already covers that spot.
			if (thisT.hasRightWall == true && downT != null && downT.hasUpWall == true)
			{
				if(rightDownT != null && rightDownT.hasUpWall == true && rightDownT.wall.HasUpSnail)
					return false;
				
				return true;
			}

			return false;
		}
	}
}

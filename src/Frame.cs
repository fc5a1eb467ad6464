/*
 * Decides which of a tile's twelve border sprites to show, from the art-wall flags of the tile and
 * its neighbours and from whether a neighbour exists at all. Init binds the owning tile, and every
 * property is then computed live from it. Refresh reads neighbours' Frame properties rather than
 * their sprite states, so its result does not depend on the order in which tiles refresh. It does
 * require each neighbour's Frame to have been bound with Init first. Clear hides every sprite.
 */
using UnityEngine;

public class Frame : MonoBehaviour {

	[SerializeField]
	private GameObject frameR;

	[SerializeField]
	private GameObject frameL;

	[SerializeField]
	private GameObject frameT;

	[SerializeField]
	private GameObject frameB;

	[SerializeField]
	private GameObject frameRT;

	[SerializeField]
	private GameObject frameLT;

	[SerializeField]
	private GameObject frameLB;

	[SerializeField]
	private GameObject frameRB;

	[SerializeField]
	private GameObject frameRTT;

	[SerializeField]
	private GameObject frameRTR;

	[SerializeField]
	private GameObject frameRBR;

	[SerializeField]
	private GameObject frameRBB;

	[SerializeField]
	private tk2dSprite bg_dark;

	private Tile thisT;

	public void Init(Tile _thisT)
	{
		thisT = _thisT;
	}

	private Tile Top { get { return thisT.GetNear(DIR.UP); } }
	private Tile Down { get { return thisT.GetNear(DIR.DOWN); } }
	private Tile Left { get { return thisT.GetNear(DIR.LEFT); } }
	private Tile Right { get { return thisT.GetNear(DIR.RIGHT); } }

	/// <summary>
	/// Only right and up art walls are stored on a tile, so the left edge is read from the left
	/// neighbour's right wall. A missing neighbour also counts as an edge.
	/// </summary>
	public bool HasLeft
	{
		get
		{
			return Left == null || Left.hasRightArtWall;
		}
	}
	public bool HasRight
	{
		get
		{
			// A missing right neighbour draws an edge even when this tile has no right art wall.
			return Right == null || thisT.hasRightArtWall;
		}
	}
	public bool HasUp
	{
		get
		{
			return Top == null || thisT.hasUpArtWall;
		}
	}
	public bool HasDown
	{
		get
		{
			// The bottom edge is the down neighbour's up wall, mirroring HasLeft.
			return Down == null || Down.hasUpArtWall;
		}
	}

	/// <summary>
	/// The corner appears only where both edges stop here. Neither the right neighbour's top edge,
	/// the top neighbour's right edge, nor the up-right tile's bottom edge may continue past the
	/// corner.
	/// </summary>
	public bool HasRT
	{
		get
		{
			return HasRight && HasUp && (Right == null || Right.frame.HasUp == false) && (Top == null || Top.frame.HasRight == false)
				&& (RightUp == null || RightUp.frame.HasDown == false);
		}
	}

	public bool HasLT
	{
		get
		{
			return HasLeft && HasUp && (Left == null || Left.frame.HasUp == false) && (Top == null || Top.frame.HasLeft == false)
				&& (LeftUp == null || (LeftUp.frame.HasDown == false && LeftUp.frame.HasRight == false));
		}
	}

	public bool HasRB
	{
		get
		{
			return HasRight && HasDown && (Right == null || Right.frame.HasDown == false) && (Down == null || Down.frame.HasRight == false);
		}
	}

	public bool HasLB
	{
		get
		{
			return HasLeft && HasDown && (Left == null || Left.frame.HasDown == false) && (Down == null || Down.frame.HasLeft == false);
		}
	}

	/// <summary>
	/// Diagonals are derived from the index, with rows maxX apart and up being +maxX. A cell in the
	/// last column has no right diagonal (-1). With maxX 5, index 7 gives 13 up-right and 3
	/// down-right, and index 9 gives -1.
	/// </summary>
	private int RightUpIdx { get { return thisT.index % Board.maxX == Board.maxX - 1 ? -1 : thisT.index + 1 + Board.maxX; } }
	private int RightDownIdx { get { return thisT.index % Board.maxX == Board.maxX - 1 ? -1 : thisT.index + 1 - Board.maxX; } }
	private int LeftUpIdx { get { return thisT.index % Board.maxX == 0 ? -1 : thisT.index - 1 + Board.maxX; } }
	private int LeftDownIdx { get { return thisT.index % Board.maxX == 0 ? -1 : thisT.index - 1 - Board.maxX; } }

	private Tile RightUp { get { return TileUtil.GetTile(RightUpIdx); } }
	private Tile RightDown { get { return TileUtil.GetTile(RightDownIdx); } }
	private Tile LeftUp { get { return TileUtil.GetTile(LeftUpIdx); } }
	private Tile LeftDown { get { return TileUtil.GetTile(LeftDownIdx); } }
	
	/// <summary>
	/// True only when no floor tile is there and the cell is not a block either.
	/// </summary>
	private bool TopIsNull { get { return (Top == null && !thisT.IsBlock(DIR.UP)); } }
	private bool DownIsNull { get { return (Down == null && !thisT.IsBlock(DIR.DOWN)); } }
	private bool LeftIsNull { get { return (Left == null && !thisT.IsBlock(DIR.LEFT)); } }
	private bool RightIsNull { get { return (Right == null && !thisT.IsBlock(DIR.RIGHT)); } }

	public void Refresh()
	{
		//L
		bool isSiblingDouble = Left != null ? Left.frame.HasRight : false;
		frameL.SetActive(HasLeft && isSiblingDouble == false);
		frameT.SetActive(HasUp);

		//B
		isSiblingDouble = Down != null ? Down.frame.HasUp : false;
		frameB.SetActive(HasDown && isSiblingDouble == false);

		//R
		frameR.SetActive(HasRight);

		//RT
		frameRT.SetActive(HasRT);

		//LT
		frameLT.SetActive(HasLT);

		//RB
		frameRB.SetActive(HasRB && !(RightDown != null ? (RightDown.frame.HasLeft || RightDown.frame.HasUp) : false));

		//LB
		frameLB.SetActive(HasLB && !(LeftDown != null ? (LeftDown.frame.HasRight || LeftDown.frame.HasUp) : false));

		//RTT
		frameRTT.SetActive(HasUp && RightUp != null && RightUp.frame.HasLeft && !HasRight && !RightUp.frame.HasDown && !(Top != null && Top.frame.HasRB));

		//RTR
		frameRTR.SetActive(HasRight && RightUp != null && RightUp.frame.HasDown && !HasUp && !Top.frame.HasRight && !(Right != null && Right.frame.HasLT));

		//RBR
		frameRBR.SetActive(HasRight && RightDown != null && RightDown.frame.HasUp && !HasDown && !Down.frame.HasRight && !(Right != null && Right.frame.HasLB));

		//RBB
		frameRBB.SetActive(HasDown && RightDown != null && RightDown.frame.HasLeft && !HasRight && !RightDown.frame.HasUp && !(Down != null && Down.frame.HasRT));

		// Refreshed tiles use a slightly smaller background scale than cleared ones (0.57 against
		// 0.575).
		bg_dark.scale = new Vector3(0.57f, 0.57f, 1f);
	}

	bool RTTSync { get { return frameRTT.activeSelf && thisT.hasRightArtWall && Right != null && Right.hasUpArtWall && Board.maxX < 11; } }
	bool RTRSync { get { return frameRTR.activeSelf && thisT.hasUpArtWall && Top != null && Top.hasRightArtWall && Board.maxX < 11; } }
	bool RBRSync { get { return frameRBR.activeSelf && thisT.hasRightArtWall && RightDown != null && RightDown.hasUpArtWall && Board.maxX < 11; } }
	bool RBBSync { get { return frameRBB.activeSelf && Board.maxX < 11; } }

	public void Clear()
	{
		frameR.SetActive(false);
		frameL.SetActive(false);
		frameT.SetActive(false);
		frameB.SetActive(false);
		frameRT.SetActive(false);
		frameLT.SetActive(false);
		frameLB.SetActive(false);
		frameRB.SetActive(false);
		frameRTT.SetActive(false);
		frameRTR.SetActive(false);
		frameRBR.SetActive(false);
		frameRBB.SetActive(false);

		bg_dark.scale = new Vector3(0.575f, 0.575f, 1f);
	}
}

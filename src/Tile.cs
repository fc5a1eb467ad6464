/*
 * One grid cell. It holds its pipe links to the previous and next tiles, its colour, and its wall,
 * block and hole flags, and it drives its Pipe, Frame and Wall children. Set records the links and
 * marks a change, and RefreshPipe redraws only when something changed. BeStandingBy snapshots the
 * links and colour, RestoreStandingBy reapplies that snapshot, and CancleStandingBy discards it.
 * The cover coroutines animate a highlight over the tile, and mouse hover publishes the index to
 * Logic.tileIndexOnMouse.
 */
using UnityEngine;
using System.Collections;

public class Tile : BMRecycler {

	[SerializeField]
	private Pipe pipe;

	[SerializeField]
	public Frame frame;

	[SerializeField]
	public Wall wall;

	[SerializeField]
	private tk2dSprite floor;

	[SerializeField]
	private tk2dSprite cover;

	[SerializeField]
	private tk2dSprite bg_blue;

	[SerializeField]
	private GameObject block;

	[SerializeField]
	private GameObject hint;

	[SerializeField]
	float colorSpeed;	

	public int		index;
	public bool 	isStandingBy;
	public bool 	hasRightWall;
	public bool	 	hasUpWall;
	public bool 	hasBlock;
	public bool 	hasRightArtWall;
	public bool 	hasUpArtWall;

	Tile 			prev_standingBy;
	Tile 			next_standingBy;

	public int holeColorIdx = -1;
	public int pipeColorIdx = -1;

	public int prevIdx_test;
	public int nextIdx_test;

	Tile prev;
	Tile next;
	bool changed;
	Coroutine shine;

	public float shineSpeed = 0.2f;
	public float shineDeg = 0.6f;
	public int pipeColorIdx_standingBy = -1;

	public bool IsHole { get { return holeColorIdx != -1; } }

	/// <summary>
	/// Occupancy is defined purely by links: one link makes an end, two links make a through-pipe.
	/// </summary>
	public bool IsEmpty { get { return prev == null && next == null; } }
	public bool IsOccupied { get { return prev != null || next != null; } }
	public bool IsConnecting { get { return prev != null && next != null; } }
	public bool IsEnded { get { return IsOccupied && IsConnecting == false; } }

	/// <summary>
	/// The pipe colour wins, and a hole's colour is the fallback. For example, hole 2 with no pipe
	/// gives 2, and pipe 3 over hole 2 gives 3.
	/// </summary>
	public int ColorIdx { get { return pipeColorIdx == -1 ? holeColorIdx : pipeColorIdx; } }

	public bool IsFloorColored { get { return floor.color.a != 0.0f; } }

	public void Initialize()
	{
		Set(null, null, -1);
		frame.Clear();
		frame.Init(this);
		wall.Clear();

		hasBlock = false;
		block.SetActive(false);
		// Forced so the final RefreshPipe redraws even if Set saw no difference.
		changed = true;

		// The standing-by flag is cleared before uncolouring, since UnColorFloor keeps the floor
		// while standing by.
		CancleStandingBy();
		UnColorFloor();
		if (shine != null)
			StopCoroutine(shine);

		cover.color = new Color(1, 1, 1, 0);

		// Hole state must be applied here because RefreshPipe only touches the pipe pieces.
		pipe.SetHole(IsHole, holeColorIdx);

		hint.SetActive(false);

		RefreshPipe();
	}

	public void RefreshWall(){ wall.Refresh(this); }
	public void RefreshFrame(){ frame.Refresh(); }
	public void RefreshBlock(){ block.SetActive(hasBlock); }

	// Neighbour cells never wrap across rows; GetNear finds floor tiles only, IsBlock block cells.
	public Tile GetNear(DIR dir){ return TileUtil.GetTile(TileUtil.GetNearIndex(index, dir)); }
	public bool IsBlock(DIR dir){ int near = TileUtil.GetNearIndex(index, dir); return near != -1 && Board.blockList.Exists(t => t.index == near); }

	public void Set(Tile _prev, Tile _next, int _colorIdx)
	{
		if (prev != _prev || next != _next || pipeColorIdx != _colorIdx)
			changed = true;

		prev = _prev;
		next = _next;
		// These mirror the link indices as plain ints, readable without the Tile references.
		prevIdx_test = prev == null ? -1 : prev.index;
		nextIdx_test = next == null ? -1 : next.index;

		pipeColorIdx = _colorIdx;

		RefreshPipe();
	}

	public void RefreshPipe()
	{
		if (changed == false)
			return;

		// A blocked cell never shows a pipe. changed stays true, so the pipe redraws once the
		// block is removed.
		if (hasBlock)
		{
			pipe.Clear();
			return;
		}

		pipe.SetColor(ColorIdx);

		int prevIdx = prev == null ? -1 : prev.index;
		int nextIdx = next == null ? -1 : next.index;

		pipe.Set(prevIdx, index, nextIdx);

		changed = false;
	}

	public void BeStandingBy()
	{
		isStandingBy = true;
		// The snapshot includes the colour, so RestoreStandingBy can undo both links and colour in
		// one Set.
		pipeColorIdx_standingBy = pipeColorIdx;

		prev_standingBy = prev;
		next_standingBy = next;
	}

	public void CancleStandingBy()
	{
		isStandingBy = false;
		pipeColorIdx_standingBy = -1;

		prev_standingBy = null;
		next_standingBy = null;

		UnColorFloor();
	}

	public void RestoreStandingBy()
	{ 
		Set(prev_standingBy, next_standingBy, pipeColorIdx_standingBy);
		isStandingBy = false;
	}

	public void ColorFloor()
	{
		if (ColorIdx == -1)
			return;

		Color32 colorOrigin = CommonData.tileColor[ColorIdx];

		// Alpha 130 of 255 keeps the floor tint translucent.
		floor.color = new Color32(colorOrigin.r, colorOrigin.g, colorOrigin.b, 130);
	}

	public void UnColorFloor()
	{
		// A standing-by tile keeps its tinted floor until CancleStandingBy clears the flag.
		if (isStandingBy)
			return;

		floor.color = new Color(1, 1, 1, 0);
	}

	public void ShineCover()
	{
		// Any running shine is stopped first so only one coroutine writes the cover colour.
		if (null != shine)
			StopCoroutine(shine);
		
		shine = StartCoroutine(CoShine());
	}

	public void ShineColoredCover()
	{
		if (null != shine)
			StopCoroutine(shine);

		// With no colour, the stopped shine leaves the cover at whatever alpha it had reached.
		if (ColorIdx == -1)
			return;

		shine = StartCoroutine(CoShine(true));
	}
	
	IEnumerator CoShine(bool OnColor = false)
	{
		float alpha = 0;

		if (ColorIdx == -1)
			yield break;

		Color color = CommonData.tileColor[ColorIdx];

		Color originColor = OnColor ? new Color(color.r, color.g, color.b, 0) : new Color(1, 1, 1, 0);
		Color shineColor = OnColor ? new Color(color.r, color.g, color.b, shineDeg * 2) : new Color(1, 1, 1, shineDeg);

		// Alpha rises by shineSpeed each frame and then falls back. At 0.2 that is about five
		// frames each way. Color.Lerp clamps its factor, so overshooting 1 or 0 cannot push the
		// colour past either end.
		while (alpha < 1)
		{
			if (alpha > 1)
				alpha = 1;

			cover.color = Color.Lerp(originColor, shineColor, alpha);

			alpha += shineSpeed;
			yield return null;
		}

		while (alpha > 0)
		{
			if (alpha < 0)
				alpha = 0;

			cover.color = Color.Lerp(originColor, shineColor, alpha);

			alpha -= shineSpeed;
			yield return null;
		}
	}

	void OnMouseEnter()
	{
		if (hasBlock)
			return;

		// Blocked cells never publish their index, but leaving any tile always resets it to -1.
		Logic.tileIndexOnMouse = index;
	}

	void OnMouseExit()
	{
		 Logic.tileIndexOnMouse = -1;
	}

	public void ActivateHint(bool active)
	{
		hint.SetActive(active);
	}

	public void ColorCover(Color color)
	{
		StartCoroutine(CoColorCover(color));
	}

	public void ResetCover()
	{
		cover.color = new Color(0, 0, 0, 0);
		// This puts the cover back at its resting depth after CoColorCover moved it to z -10.
		cover.transform.localPosition = new Vector3(0, 0, -0.1f);
	}

	IEnumerator CoColorCover(Color color)
	{
		cover.transform.localPosition = new Vector3(0, 0, -10);
		float alpha = 0;

		Color startColor = new Color(color.r, color.g, color.b, 0);

		// Alpha is capped at 1, so the loop stops there whatever shineSpeed is.
		while (alpha != 1)
		{
			if (alpha > 1)
				alpha = 1;

			cover.color = Color.Lerp(startColor, color, alpha);

			// The links are cleared every frame of the fade, so the tile keeps no pipe while being
			// covered.
			Set(null, null, -1);

			alpha = Mathf.Min(alpha + shineSpeed, 1f);
			yield return null;
		}
	}
}

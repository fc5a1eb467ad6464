/*
 * Draws one tile's pipe segment as an end cap, a straight piece or a bent piece, oriented from the
 * direction the pipe enters and the direction it leaves. The owning tile calls SetColor and then
 * Set. Both return early when their inputs match the cached values, so repeated calls are cheap.
 * Reset drops the cached colour and neighbours so the next calls redraw, and the hole sprite is
 * handled separately by SetHole.
 */
using UnityEngine;

public class Pipe : MonoBehaviour { 

	int colorIdx = -1;
	int prevIdx = -1;
	int thisIdx = -1;
	int nextIdx = -1;

	[SerializeField]
	private GameObject straight;

	[SerializeField]
	private GameObject bent;

	[SerializeField]
	private GameObject end;

	[SerializeField]
	private GameObject hole;

	[SerializeField]
	private tk2dSprite straight_sprite;

	[SerializeField]
	private tk2dSprite end_sprite;

	[SerializeField]
	private tk2dSprite end_ring_in_sprite;

	[SerializeField]
	private tk2dSprite end_ring_out_sprite;

	[SerializeField]
	private tk2dSprite bent_sprite;

	[SerializeField]
	private tk2dSprite bent_ring_sprite;

	[SerializeField]
	private tk2dSprite bent_ring_sprite1;

	[SerializeField]
	private tk2dSprite bent_ring_sprite2;

	[SerializeField]
	private tk2dSprite bent_ring_sprite3;

	[SerializeField]
	private tk2dSprite hole_sprite;

	[SerializeField]
	private GameObject endRingIn;

	[SerializeField]
	private GameObject endRingOut;

	[SerializeField]
	private GameObject bentRingIn_from;
	[SerializeField]
	private GameObject bentRingIn_to;

	[SerializeField]
	private GameObject bentRingOut_from;
	[SerializeField]
	private GameObject bentRingOut_to;

	public void Reset()
	{
		colorIdx = -1;
		prevIdx = -1;
		nextIdx = -1;
	}

	public void Clear()
	{
		straight.SetActive(false);
		bent.SetActive(false);
		end.SetActive(false);
		hole.SetActive(false);
	}

	/// <summary>
	/// The hole sprite is only renamed when shown, so holeColorIdx is not read for non-holes.
	/// </summary>
	public void SetHole(bool isHole, int holeColorIdx)
	{
		hole.SetActive(isHole);

		if(isHole)
			hole_sprite.spriteName = CommonData.hole_spriteNames[holeColorIdx];
	}

	public void SetColor(int _colorIdx)
	{
		// -1 means no colour, and the previous sprites are kept.
		if (colorIdx == _colorIdx || _colorIdx == -1)
			return;

		colorIdx = _colorIdx;

		straight_sprite.spriteName = CommonData.straight_spriteNames[colorIdx];
		bent_sprite.spriteName = CommonData.bent_spriteNames[colorIdx];
		end_sprite.spriteName = CommonData.end_spriteNames[colorIdx];
		end_ring_in_sprite.spriteName = CommonData.ring_spriteNames[colorIdx];
		end_ring_out_sprite.spriteName = CommonData.ring_spriteNames[colorIdx];
		bent_ring_sprite.spriteName = CommonData.ring_spriteNames[colorIdx];
		bent_ring_sprite1.spriteName = CommonData.ring_spriteNames[colorIdx];
		bent_ring_sprite2.spriteName = CommonData.ring_spriteNames[colorIdx];
		bent_ring_sprite3.spriteName = CommonData.ring_spriteNames[colorIdx];
	}

	public void Set(int _prevIdx, int _thisIdx, int _nextIdx)
	{
		if (prevIdx == _prevIdx && nextIdx == _nextIdx && thisIdx == _thisIdx)
			return;

		prevIdx = _prevIdx;
		nextIdx = _nextIdx;
		thisIdx = _thisIdx;
			
		// Directions point along the flow: prev→this and this→next. Either side is DIR.NULL when
		// there is no link. With no links at all, none of the three pieces is shown.
		DIR prevDir = prevIdx == -1 ? DIR.NULL : TileUtil.GetDir(prevIdx, thisIdx);
		DIR nextDir = nextIdx == -1 ? DIR.NULL : TileUtil.GetDir(thisIdx, nextIdx);

		bool isConnected = prevDir != DIR.NULL && nextDir != DIR.NULL;
		bool isStraight = isConnected && prevDir == nextDir;
		bool isBent = isConnected && !isStraight;
		// An end is exactly one link present.
		bool isEnd = prevDir == DIR.NULL && nextDir != DIR.NULL || prevDir != DIR.NULL && nextDir == DIR.NULL;

		end.SetActive(isEnd);
		straight.SetActive(isStraight);
		bent.SetActive(isBent);

		Vector3 prevAngle = GetAngleVector(prevDir);

		// At the start of a pipe, the cap is flipped vertically and rotated toward the next tile
		// instead of the (null) previous one.
		end.transform.localScale = new Vector3(1, (isEnd && prevDir == DIR.NULL) ? -1 : 1, 1);
		end.transform.localRotation = Quaternion.Euler(prevAngle);

		if (isEnd && prevDir == DIR.NULL)
			end.transform.localRotation = Quaternion.Euler(GetAngleVector(nextDir));

		// Ring direction follows the sign of the index step. Index 7 to next 8 is positive, so the
		// in-ring shows. A tail end has next -1, which always gives a negative step, so the
		// out-ring shows.
		if(isEnd)
		{
			endRingIn.SetActive(_nextIdx - _thisIdx > 0);
			endRingOut.SetActive(_nextIdx - _thisIdx < 0);
		}

		if(isBent)
		{
			bentRingIn_from.SetActive(_thisIdx - _prevIdx > 0);
			bentRingIn_to.SetActive(_nextIdx - _thisIdx > 0);
			bentRingOut_from.SetActive(_thisIdx - _prevIdx < 0);
			bentRingOut_to.SetActive(_nextIdx - _thisIdx < 0);
		}

		straight.transform.localRotation = Quaternion.Euler(prevAngle);
		bent.transform.localRotation = Quaternion.Euler(prevAngle);

		// Turning one way or the other is expressed by mirroring the bent piece on x, while y
		// stays flipped.
		bool isLeftHand = TileUtil.IsLeftHand(prevDir, nextDir);

		bent.transform.localScale = new Vector3(isLeftHand ? -1 : 1, -1, 1);
	}

	/// <summary>
	/// Rotations about z with DOWN as 0. NULL falls to the default and gets the same zero angle as
	/// DOWN.
	/// </summary>
	private Vector3 GetAngleVector(DIR direction)
	{
		switch (direction)
		{
			case DIR.DOWN:
				return new Vector3(0, 0, 0);
			case DIR.RIGHT:
				return new Vector3(0, 0, 90);
			case DIR.UP:
				return new Vector3(0, 0, 180);
			case DIR.LEFT:
				return new Vector3(0, 0, -90);
			default:
				return Vector3.zero;
		}
	}
}

/*
 * Plays the level-clear sequence over the board. Show starts a coroutine that fades a black
 * curtain to 80% opacity, shrinks the tile root to 90% of its fitted scale, plays the clear sound
 * and starts one shine coroutine per pipe line. It then clears the curtain and invokes the
 * caller's callback. Reset puts the tile root and curtain back to their starting state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtClear : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite artClearCurtain;

	[SerializeField]
	private Logic logic;

	[SerializeField]
	private Transform tileRoot;

	[SerializeField]
	private float fadeSpeed = 0.05f;

	[SerializeField]
	private float boardZoomSpeed = 0.01f;

	[SerializeField]
	private float shineSpeed = 0.03f;

	[SerializeField]
	private float delayBeforeShine = 0.5f;

	[SerializeField]
	private float delayAfterShine = 1f;

	private WaitForEndOfFrame wfef = new WaitForEndOfFrame();

	/// <summary>
	/// Fits the board to its larger side, with a 0.9 margin: for maxX 5 and maxY 7 it gives 5 / 7 *
	/// 0.9, about 0.643 on each axis.
	/// </summary>
	private Vector3 OriginScale
	{
		get
		{
			return Vector3.one * 5f / ((Board.maxX < Board.maxY) ? Board.maxY : Board.maxX) * 0.9f;
		}
	}

	public void Reset()
	{
		tileRoot.localPosition = Vector3.zero;
		tileRoot.localScale = OriginScale;
		artClearCurtain.color = new Color(0f, 0f, 0f, 0f);
	}

	public void Show(Action callback)
	{
		StartCoroutine(CoShowArtClear(callback));
	}

	private IEnumerator CoShowArtClear(Action callback)
	{
		float alpha = 0f;
		tileRoot.localPosition = new Vector3(0f, 0f, -10f);
		// Both loops step once per frame, so the speeds are per-frame increments: 0.05 takes about
		// 20 frames and 0.01 about 100.
		while (alpha < 1f)
		{
			if (alpha > 1f)
			{
				alpha = 1f;
			}
			artClearCurtain.color = Color.Lerp(new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 0.8f), alpha);
			alpha += fadeSpeed;
			yield return wfef;
		}
		alpha = 0f;
		while (alpha < 1f)
		{
			if (alpha > 1f)
			{
				alpha = 1f;
			}
			tileRoot.localScale = Vector3.Lerp(OriginScale, OriginScale * 0.9f, alpha);
			alpha += boardZoomSpeed;
			yield return wfef;
		}
		BMSoundHelper.Play("15_clear_level", false, 1f);
		yield return new WaitForSeconds(delayBeforeShine);
		// Each line's shine runs as its own coroutine without being awaited, so all lines shine at
		// once, and delayAfterShine alone decides when the curtain clears.
		for (int i = 0; i < logic.pipeLines.Count; i++)
		{
			ShineTiles(i);
		}
		yield return new WaitForSeconds(delayAfterShine);
		artClearCurtain.color = new Color(0f, 0f, 0f, 0f);
		callback();
	}

	private void ShineTiles(int _colorIdx)
	{
		StopCoroutine("CoShineTiles");
		StartCoroutine(CoShineTiles(_colorIdx));
	}

	private IEnumerator CoShineTiles(int _colorIdx)
	{
		List<Tile> pipeList = logic.pipeLines[_colorIdx];
		// Tiles light one after another, shineSpeed seconds apart, in the list's order.
		for (int i = 0; i < pipeList.Count; i++)
		{
			pipeList[i].ShineColoredCover();
			yield return new WaitForSeconds(shineSpeed);
		}
		yield return new WaitForSeconds(1f);
	}
}

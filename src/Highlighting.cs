/*
 * Plays a one-shot pulse over a tile: the sprite grows from startScale to endScale while its tile
 * color fades from startColorTransparent alpha to fully clear. Show moves it onto the tile and
 * restarts the pulse, but for a ColorIdx of -1 it only moves. Hide stops the pulse and makes the
 * sprite invisible.
 */
using UnityEngine;
using System.Collections;

public class Highlighting : BMRecycler {

	Coroutine highlight;
	public float speed = 0.1f;
	public float startScale = 0.5f, endScale = 1.5f, startColorTransparent = 0.6f;
	WaitForEndOfFrame wfef = new WaitForEndOfFrame();

	public void Show(Tile tile) {

		// set position
		var tPos = tile.transform.position;
		transform.position = new Vector3(tPos.x, tPos.y, -10f);

		int colorIdx = tile.ColorIdx;
		if (colorIdx == -1) {
			return;
		}


		if (highlight != null) {
			StopCoroutine (highlight);
		}
		highlight = StartCoroutine (CoHighlight (colorIdx));
	}

	public void Hide() {
		if (highlight != null) {
			StopCoroutine (highlight);
		}
		GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
	}


	IEnumerator CoHighlight(int colorIdx) {

		Color color = (colorIdx == -1) ? Color.grey : CommonData.tileColor [colorIdx];
		var startColor = new Color(color.r, color.g, color.b, startColorTransparent);
		var endColor = new Color(color.r, color.g, color.b, 0f);

		GetComponent<tk2dSprite>().color = startColor;
		var diff = 0f;
		// diff rises by speed each frame, so with 0.1 the pulse lasts about ten frames before
		// settling on endColor.
		while (diff < 1f) {
			
			if (diff > 1f)
				diff = 1f;
			
			transform.localScale = Vector3.Lerp (Vector3.one * startScale, Vector3.one * (endScale), diff);

			GetComponent<tk2dSprite>().color = Color.Lerp (startColor, endColor, diff);

			diff += speed;
			yield return wfef;
		}

		GetComponent<tk2dSprite>().color = endColor;
	}
}

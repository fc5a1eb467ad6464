/*
 * Shows a translucent circle at the pointer that grows to full size, tinted with the color of the
 * tile under the mouse, and shrinks away on ZoomOut. ZoomIn and ZoomOut share the zoom handle and
 * the scale field, so each stops the running animation and carries on from the current scale.
 * Thick relies on colorIdx and clickedT left by ZoomIn. ResetProperty returns everything to zero
 * scale and no color.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Circle : BMRecycler {

	Coroutine zoom;

	public float zoomSpeed = 0.05f;
	float scale = 0;
	public float thickDeg = 0.5f;
	WaitForEndOfFrame wfef = new WaitForEndOfFrame();

	int colorIdx = -1;
	Tile clickedT;

	public void ResetProperty() {
		zoom = null;
		scale = 0;
		colorIdx = -1;
		transform.localScale = Vector3.zero;
	}

	public void ZoomIn() {

		// if circle is zooming, then restart
		if (zoom != null) {
			StopCoroutine (zoom);
		}

		// Returning here after the stop leaves the circle frozen at whatever scale it had reached.
		if (Logic.tileIndexOnMouse == -1) {
			return;
		}

		clickedT = Board.tileList.FirstOrDefault (t => t.index == Logic.tileIndexOnMouse);
		// No matching tile gives -1, which CoZoomIn draws as grey and Thick ignores.
		colorIdx = (clickedT == null) ? -1 : clickedT.ColorIdx;

		zoom = StartCoroutine (CoZoomIn (colorIdx));
	}

	IEnumerator CoZoomIn(int _colorIdx) {

		colorIdx = _colorIdx;
		Color color = (colorIdx == -1) ? Color.grey : CommonData.tileColor [colorIdx];
		GetComponent<tk2dSprite>().color = new Color (color.r, color.g, color.b, 0.3f);

		// Float sums can pass 1, so scale is clamped and drawn once at exactly 1 before breaking;
		// with zoomSpeed 0.05 that takes about twenty frames.
		while (scale != 1) {

			if (scale > 1)
				scale = 1;

			transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one, scale);
			if (scale == 1)
				break;
			scale += zoomSpeed;
			yield return wfef;
		}
	}

	public void FollowMouse () {
		Vector3 tPosition = InputHandler.GetMousePos ();
		tPosition.z = -10f;
		transform.localPosition = tPosition;  
	}
	public void ZoomOut() {

		// if circle is zooming, then restart
		if (zoom != null) {
			StopCoroutine (zoom);
		}
			
		zoom = StartCoroutine (CoZoomOut());
	}

	IEnumerator CoZoomOut() {

		while (scale != 0) {
			if (scale < 0) {
				scale = 0;
			}
			transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one, scale);
			if (scale == 0)
				break;
			scale -= zoomSpeed;
			yield return wfef;
		}
		// Forces a zero scale after the loop ends.
		transform.localScale = Vector3.zero;
	}
		
	public void Thick() {

		if (colorIdx == -1) {
			return;
		}
		if (clickedT == null) {
			return;
		}
		// The wider alpha applies only when exactly two occupied tiles have a hole of this color.
		bool longPipeAccepted = Board.tileList.Where (t => t.holeColorIdx == colorIdx && t.IsOccupied).Count () == 2;
		Color color = CommonData.tileColor [colorIdx];
		GetComponent<tk2dSprite>().color = new Color (color.r, color.g, color.b, longPipeAccepted ? thickDeg : 0.3f);

	}


}

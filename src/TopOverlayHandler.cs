/*
 * A zoom slider. zoomValue, between 3 and 15, maps linearly onto the position of a circle on a
 * 4.8-wide bar centered at 0, and the same value sets the play camera's zoom factor.
 */
using UnityEngine;

public class TopOverlayHandler : MonoBehaviour, IUIOverlay {

	[SerializeField]
    private GameObject bar;

	[SerializeField]
    private GameObject circle;

    [SerializeField]
    private tk2dCamera playSceneCam;

    float zoomValue;

	private const float barWidth = 4.8f;

    float minZV = 3f;
    float maxZV = 15f;
	public void DoDataExchange() {
	}

	public void OnEnterUIOveray(object param) {
        // Each entry starts at the minimum zoom.
        zoomValue = minZV;
        UpdateUI();
	}

	public void OnLeaveUIOveray() {
	}

    void UpdateUI() {

        if (zoomValue < minZV) zoomValue = minZV;
        if (zoomValue > maxZV) zoomValue = maxZV;

        // A zoomValue of 9 gives zoom 0.5 and a circle x of 0.
        float zoom = (zoomValue - minZV) / (maxZV - minZV);
        circle.transform.localPosition = new Vector3(zoom * barWidth - (barWidth / 2f), 0f, -1.1f);

        playSceneCam.ZoomFactor = zoomValue;
    }

    void OnDownBar()
    {
        float newX = InputHandler.GetMousePos().x;
        float halfWidth = barWidth / 2f;
        if (newX < -halfWidth) newX = -halfWidth;
        if (newX > halfWidth) newX = halfWidth;

        circle.transform.localPosition = new Vector3(newX, 0f, -1.1f);

        // This is the inverse mapping: an x of 1.2 gives zoom 0.75 and a zoomValue of 12.
        float zoom = (newX + halfWidth) / barWidth;
        zoomValue = zoom * (maxZV - minZV) + minZV;

        UpdateUI();
    }
}

using System;
using UnityEngine;

/// <summary>
/// Turns the pointer's button 0 into events each frame, with the pointer in world units: down
/// when pressed, drag and press every frame it is held (the press frame too), up when released.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static event Action<Vector3> onMouseDown;
	public static event Action<Vector3> onMouseDrag;
	public static event Action<Vector3> onMouseUp;
	public static event Action<Vector3> onMousePress;

	void Update()
	{
		if (Input.GetMouseButtonDown(0) && onMouseDown != null)
			onMouseDown(InputHandler.GetMousePos());

		if (Input.GetMouseButton(0))
		{
			if (onMouseDrag != null)
				onMouseDrag(InputHandler.GetMousePos());
			if (onMousePress != null)
				onMousePress(InputHandler.GetMousePos());
		}

		if (Input.GetMouseButtonUp(0) && onMouseUp != null)
			onMouseUp(InputHandler.GetMousePos());
	}
}

using UnityEngine;

public static class InputHandler
{
	/// <summary>
	/// The pointer in world units of the main camera, on the z = 0 plane.
	/// </summary>
	public static Vector3 GetMousePos()
	{
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		return new Vector3(pos.x, pos.y, 0f);
	}
}

/*
 * Spins the object about its local z axis by speed degrees every frame, so the spin rate depends
 * on the frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed = 10;
    
	private float angle = 0;

    private void Update()
    {
        angle += speed;
        // Resets to 0 instead of subtracting 360. With speed 10, the angle reaches 360 and then
        // jumps from 370 to 0.
        if (angle > 360)
            angle = 0;
            
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }
}

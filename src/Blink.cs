/*
 * Starts the imported Blink extension on this object once, at Start, with the serialized
 * frequency.
 */
using UnityEngine;
using SeltaVex;

public class Blink : MonoBehaviour
{
    [SerializeField] float blinkfreq = 1.0f;

    void Start()
    {
        gameObject.Blink(blinkfreq);
    }
}

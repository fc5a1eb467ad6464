// Stands in for the SeltaVex extension library: GameObject.Blink. Nothing is drawn, so blinking
// only keeps the on/off phase on a Blinker component.
using UnityEngine;

namespace SeltaVex
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Starts blinking at freq on/off cycles a second (again on the same Blinker if called twice).
		/// </summary>
		public static void Blink(this GameObject go, float freq)
		{
			Blinker blinker = go.GetComponent<Blinker>();
			if (blinker == null)
				blinker = go.AddComponent<Blinker>();
			blinker.freq = freq;
		}
	}

	public class Blinker : MonoBehaviour
	{
		public float freq;
		public bool visible = true;

		void Update()
		{
			visible = freq <= 0f || (int)(Time.time * freq * 2f) % 2 == 0;
		}
	}
}

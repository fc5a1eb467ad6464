/*
 * Plays a looping finger hint while showing and stops itself once the tiles with index 16, 17 and
 * 18 are all occupied. Show and Stop toggle the flag that Update polls every frame.
 */
using UnityEngine;

public class GuideFinger : MonoBehaviour {

	[SerializeField]
	private Effect effect;

	[SerializeField]
	private Animator anim;

	[SerializeField]
	private tk2dSprite sprite;

	[SerializeField]
	float animSpeed = 0.5f;

	[SerializeField]
	float fadeInTime = 0.3f;

	[SerializeField]
	float fadeOutTime = 0.5f;

	bool showing;

	public void Show()
	{
		anim.speed = animSpeed;
		anim.SetTrigger("start");

		showing = true;
	}

	public void Stop()
	{
		// Alpha 0 hides the sprite, and Rebind returns the animator to its default state so a
		// later Show starts fresh.
		sprite.color = new Color(1, 1, 1, 0);
		anim.Rebind();

		showing = false;
	}

	void FadeIn()
	{
		effect.FadeIn( gameObject, fadeInTime );
	}

	void FadeOut()
	{
		effect.FadeOut( gameObject, fadeOutTime );
	}

	void Update()
	{
		if (showing == false)
			return;

		bool isDone = Board.tileList.Where(t => t.index >= 16 && t.index <= 18).All(t => t.IsOccupied);
		if (isDone)
			Stop();
	}
}

/*
 * Gives a tk2d UI item a press animation. On press the scale snaps to the scale captured in Awake
 * and tweens up to onUpScale. On release it tweens back to that captured scale. Handlers are
 * attached in OnEnable and removed in OnDisable, so repeated enabling never subscribes them twice.
 */
using UnityEngine;
using Holoville.HOTween;

public class ButtonScaleUp : tk2dUIBaseItemControl
{
    public Vector3 onUpScale = new Vector3(1.1f, 1.1f, 1.1f);
    public float tweenDuration = 0.1f;

	private Vector3 onOrgScale;
	private Vector3 tweenTargetScale = Vector3.one;
	
	private void Awake()
	{
		onOrgScale = transform.localScale;
	}
	
	private void OnEnable()
	{
		if (uiItem)
		{
	        uiItem.OnDown += ButtonDown;
	        uiItem.OnUp += ButtonUp;
		}
		
		// Restores the captured scale so a button disabled mid-tween comes back at rest size.
		transform.localScale = onOrgScale;
	}

    private void OnDisable()
    {
		if (uiItem)
		{
	        uiItem.OnDown -= ButtonDown;
	        uiItem.OnUp -= ButtonUp;
		}
    }
    
    private void ButtonDown()
    {
        // Snapping first means every press tweens from the rest size, even while a release tween
        // is still running.
        transform.localScale = onOrgScale;
        tweenTargetScale = onUpScale;
		TweenButton();
    }

    private void ButtonUp()
    {
        tweenTargetScale = onOrgScale;
		TweenButton();
    }
    
    private void TweenButton()
    {
		TweenParms parms = new TweenParms().Prop("localScale", tweenTargetScale).Id(gameObject.name).Ease(EaseType.Linear, 1.2f, 0.15f);
		HOTween.To (uiItem.transform, tweenDuration, parms);
    }
}

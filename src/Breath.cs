/*
 * Plays a squash-and-stretch loop on the local scale. Each cycle tweens to (xScale, yScale, 1)
 * over delay seconds, then back to (1, 1, 1) over another delay seconds, for 30 loops. Show kills
 * any running sequence before building a new one, and Stop kills it.
 */
using UnityEngine;
using Holoville.HOTween;

public class Breath : MonoBehaviour
{
    [SerializeField] private float xScale = 1.05f;
    [SerializeField] private float yScale = 0.95f;
    [SerializeField] private float delay = 1f;
    
    private Holoville.HOTween.Sequence seq;
    
    public void Show()
    {
        if (seq != null)
            seq.Kill();
        
        seq = new Holoville.HOTween.Sequence();
        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(xScale, yScale, 1.0f)).Id(gameObject.name).Ease(EaseType.EaseOutSine);
        TweenParms parms2 = new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Id(gameObject.name).Ease(EaseType.EaseOutSine);
        
        seq.Insert (0.0f, HOTween.To(transform, delay, parms));
        // Inserted at time delay, so it begins as the first tween ends. One cycle takes 2 × delay,
        // which is 2 s by default.
        seq.Insert (delay, HOTween.To(transform, delay, parms2));

        seq.loops = 30;
        seq.Play ();
    }
    
    public void Stop()
    {
        if (seq != null)
           seq.Kill(); 
    }
}

/*
 * Plays a hop on the local position. It moves up by targetPos with an ease-out over upDur, then
 * drops back to the rest position with a bounce over downDur. The rest position is captured on the
 * first Do and reused. A call made mid-jump kills the old sequence and restarts from rest, not
 * from the current height.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class Jump : MonoBehaviour
{
    [SerializeField] private Vector3 targetPos;
    [SerializeField] private float upDur = 0.2f;
    [SerializeField] private float downDur = 1f;
    
    public Action callback;
    
    private Holoville.HOTween.Sequence seq;
    private Vector3 prevPos;
    
    public void Do()
    {
        // A zero vector is treated as not yet captured.
        if (prevPos == Vector3.zero)
            prevPos = transform.localPosition;
        
        if (seq != null)
            seq.Kill();
        
        transform.localPosition = prevPos;
        Vector3 upPos = prevPos + targetPos;
        
        seq = new Holoville.HOTween.Sequence();
        TweenParms upParms = new TweenParms().Prop("localPosition", upPos).Id(gameObject.name).Ease(EaseType.EaseOutQuad);
        TweenParms downParms = new TweenParms().Prop("localPosition", prevPos).Id(gameObject.name).Ease(EaseType.EaseOutBounce);
        
        seq.Insert (0.0f, HOTween.To(transform, upDur, upParms));
        seq.Insert (upDur, HOTween.To(transform, downDur, downParms));
        
        // Snaps back to rest 0.1 s after the bounce ends. With the default durations this happens
        // at 1.3 s.
        seq.InsertCallback(upDur + downDur + 0.1f, () =>
        {
            transform.localPosition = prevPos;
        });

        seq.Play ();
    }
}

/*
 * Fades or recolors a tk2dSprite on another object through coroutines run on this component. Each
 * frame the blend factor grows by 1/(60·dur), so dur counts frames at 60 per second rather than
 * real time. With dur 0.5 the factor rises by 1/30 per frame, and the effect ends after 30 frames.
 * Each call starts its own coroutine without stopping earlier ones, so overlapping calls on one
 * sprite all write its color.
 */
using System.Collections;
using UnityEngine;

public class Effect : MonoBehaviour
{
    public void FadeIn(GameObject go, float dur)
    {
        StartCoroutine(CoFadeIn(go, dur));
    }

    private IEnumerator CoFadeIn(GameObject go, float dur)
    {
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        WaitForEndOfFrame wfef = new WaitForEndOfFrame();

        // A negative dur gives a negative speed, which is replaced by 0.01 so the loop still ends,
        // after 100 frames. A dur of 0 gives an infinite speed and ends the fade in one frame.
        float speed = 1f / 60f / dur;
        if (speed <= 0f)
            speed = 0.01f;
        
        float alpha = 0;
        while (alpha < 1f)
        {
            if (alpha > 1f)
                alpha = 1f;
            
            alpha += speed;
            // Color.Lerp clamps the factor, so overshooting past 1 on the last step still gives
            // full opacity.
            sprite.color = Color.Lerp(new Color (1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), alpha);
            yield return wfef;
        }
    }

    public void FadeOut(GameObject go, float dur)
    {
        StartCoroutine(CoFadeOut(go, dur));
    }

    private IEnumerator CoFadeOut(GameObject go, float dur)
    {
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        WaitForEndOfFrame wfef = new WaitForEndOfFrame();

        float speed = 1f / 60f / dur;
        if (speed <= 0f)
            speed = 0.01f;
        
        float alpha = 0;
        while (alpha < 1f)
        {
            if (alpha > 1f)
                alpha = 1f;
            
            alpha += speed;
            // Always fades from opaque white, whatever color the sprite had before.
            sprite.color = Color.Lerp(new Color (1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), alpha);
            yield return wfef;
        }
    }

    public void ChangeColor(GameObject go, float dur, Color color)
    {
        StartCoroutine(CoChangeColor(go, dur, color));
    }

    private IEnumerator CoChangeColor(GameObject go, float dur, Color targetColor)
    {
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        WaitForEndOfFrame wfef = new WaitForEndOfFrame();

        float speed = 1f / 60f / dur;
        
        if (speed <= 0f)
            speed = 0.01f;
        
        float alpha = 0;
        // The start color is read once, so the blend runs from the original color rather than from
        // the previous frame's color.
        Color prevColor = sprite.color;
        while (alpha < 1f)
        {
            if (alpha > 1f)
                alpha = 1f;
            
            alpha += speed;
            sprite.color = Color.Lerp(prevColor, targetColor, alpha);
            yield return wfef;
        }
    }
}

/*
 * Plays a timed clear effect on the tile root. It fades a curtain in, shrinks the board, plays a
 * clear sound, then colours each pipe line's tiles one by one before calling the caller's
 * callback. Reset puts the tile root, curtain and every tile cover back, and PlaySceneHandler
 * calls it when the clear popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TemporaryEffect : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite artClearCurtain;
    [SerializeField]
    private Logic logic;
    [SerializeField]
    private Transform tileRoot;
    /// <summary>
    /// One WaitForEndOfFrame instance is reused by both loops, so each step waits one frame.
    /// </summary>
    private WaitForEndOfFrame wfef = new WaitForEndOfFrame();   
    /// <summary>
    /// Tile indices that get a fixed cover colour in CoColorCovers; any index not listed gets the
    /// default colour.
    /// </summary>
    private int [] greens = { 77, 76, 67, 58, 49, 50 };
    private int [] yellows = { 48 };
    private int [] whites = { 51, 42, 24 };
    private int [] purples = { 46, 37, 28, 19, 11, 3 };
    
    public void Show(Action callback)
    {
        StartCoroutine(CoShowTemporaryEffect(callback));
    }

    public void Reset ()
    {
        tileRoot.localPosition = Vector3.zero;
        tileRoot.localScale = Vector3.one;
        artClearCurtain.color = new Color(0, 0, 0, 0);
        Board.tileList.ForEach(t => t.ResetCover());
    }

    IEnumerator CoShowTemporaryEffect(Action callback)
    {
        float alpha = 0;
        float fadeSpeed = 0.03f;
        float boardZoomSpeed = 0.03f;
        float shineSpeed = 0.09f;
        float delayBeforeShine = 0.5f;
        float delayAfterShine = 3f;
        // Moves the tile root to z -10 for the effect; Reset returns it to zero.
        tileRoot.localPosition = new Vector3(0, 0, -10);

        // Steps alpha by 0.03 each frame, so the curtain fades from clear to 0.8 opacity over
        // about 34 frames; frame rate, not time, sets the length.
        while (alpha < 1)
        {
            if (alpha > 1) alpha = 1;
            artClearCurtain.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.8f), alpha);
            alpha += fadeSpeed;
            yield return wfef;
        }

        alpha = 0;
        // Shrinks the tile root from 0.9 to 0.8 at the same per-frame rate; starting at 0.9
        // replaces whatever scale it had before.
        while (alpha < 1)
        {
            if (alpha > 1) alpha = 1;
            tileRoot.localScale = Vector3.Lerp(Vector3.one * 0.9f, Vector3.one * 0.8f, alpha);
            alpha += boardZoomSpeed;
            yield return wfef;
        }

        BMSoundHelper.Play("15_clear_level", false, 1f);
        yield return new WaitForSeconds(delayBeforeShine);
        // Each call starts its own coroutine without waiting, so all lines colour together and the
        // wait below overlaps them.
        for (int i = 0; i < logic.pipeLines.Count; i++)
        {
            ColorCovers(i);
        }

        yield return new WaitForSeconds(delayAfterShine);
        artClearCurtain.color = new Color(0, 0, 0, 0);
        callback();
    }

    private void ColorCovers(int _colorIdx)
    {
        StopCoroutine("CoColorCovers");
        StartCoroutine(CoColorCovers(_colorIdx));
    }

    IEnumerator CoColorCovers(int _colorIdx)
    {
        List<Tile> pipeList = logic.pipeLines[_colorIdx];

        // Colours tiles in pipe-line order, one every 0.03 s: a 10-tile line takes about 0.3 s,
        // then waits a further second.
        for (int i = 0; i < pipeList.Count; i++)
        {
            int index = pipeList[i].index;
            Color color = 
                greens.Contains(index) ? new Color32 (85, 165, 0, 255) :
                yellows.Contains(index) ? new Color32 (255, 228, 0, 255) :
                whites.Contains(index) ? new Color32 (255, 255, 255, 255) :
                purples.Contains(index) ? new Color32 (164, 25, 15, 255) :
                new Color32 (234, 55, 25, 255);
                
            pipeList[i].ColorCover(color);
            yield return new WaitForSeconds(0.03f);
        }

        yield return new WaitForSeconds(1f);
    }
}

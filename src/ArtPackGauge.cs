/*
 * Drives the pack-progress gauge on the clear popup. Show enlarges the background, moves the
 * layout down to make room, turns the gauge on and animates the bar from the previous clear count
 * to the PackageManager's current one. Reset restores the compact layout and hides the gauge. The
 * cleared field carries the count between showings, so each animation starts where the last one
 * ended.
 */
using UnityEngine;
using System.Collections;

public class ArtPackGauge : MonoBehaviour {
    
    [SerializeField]
    private tk2dSprite bg_left; // 0.6, 0.7
    [SerializeField]
    private tk2dSprite bg_right; // -0.6, 0.7
    
    [SerializeField]
    private Transform bg_root; // 0, -2.32
    
    [SerializeField]
    private Transform contents; // 0, -3.05, -5
    
    [SerializeField]
    private GameObject gauge;

    [SerializeField]
    private Transform btns; // 0, -8.7

    [SerializeField]
    private tk2dSlicedSprite bar;

    [SerializeField]
    private tk2dTextMesh gaugelabel;

    [SerializeField]
    private PackageManager packMan;

    [SerializeField]
    private Transform contentsCenter; // 0, 1.42

    public int cleared = 1;

    public float dur = 1f;

    /// <summary>
    /// gauge is activated only by Show and deactivated only by Reset in this code.
    /// </summary>
    public bool IsOn { get { return gauge.activeSelf; } }

    public void Show() {
        StretchBG();
        gauge.SetActive(true);
        gaugelabel.text = cleared + "/20";
        StartCoroutine(CoShow());
    }

    public void Reset() {
        ResetBG();
        gauge.SetActive(false);    
    }

    void StretchBG() {
        
        // Only y and z of contents are set, and x is kept as found, so a horizontal offset set by
        // the caller survives.
        float contentsX = contents.localPosition.x;
        
        bg_root.localPosition = new Vector3(0f, -2.32f, 1f);
        bg_left.scale = new Vector3(0.6f, 0.7f, 1f);
        bg_right.scale = new Vector3(-0.6f, 0.7f, 1f);
        contents.localPosition = new Vector3(contentsX, -3.05f, -5f);
        btns.localPosition = new Vector3(0f, -8.7f, 0f);
        contentsCenter.localPosition = new Vector3(0, 1.42f, 0);
    }

    void ResetBG() {
        float contentsX = contents.localPosition.x;

        bg_root.localPosition = new Vector3(0f, -1.68f, 1f);
        bg_left.scale = new Vector3(0.6f, 0.6f, 1f);
        bg_right.scale = new Vector3(-0.6f, 0.6f, 1f);
        contents.localPosition = new Vector3(contentsX, -1.78f, -5f);
        btns.localPosition = new Vector3(0f, -7.3f, 0f);
        contentsCenter.localPosition = Vector3.zero;
    }

    IEnumerator CoShow() {
        float alpha = 0f;

        // start uses the count from the last showing, read before it is replaced, and 20 clears
        // give the full width of 375. Going from 4 to 5 clears gives start 75, end 93.75 and a
        // step of 0.3125 per frame with dur 1.
        float start = 375f * cleared / 20f;
        cleared = packMan.Cleared;
        float end = 375f * cleared / 20f;
        // Step per frame: the difference is split over about dur * 60 frames, 60 with dur 1.
        float diff = (end - start) / (dur * 60f);

        // If the count did not rise, nothing animates and the label keeps the earlier count
        // written in Show.
        if (diff <= 0f) {
            yield break;
        }
        while (start < end) {
            bar.dimensions = new Vector2(start, 35f);            
            start += diff;

            yield return null;
        }

        gaugelabel.text = cleared + "/20";
    }
}

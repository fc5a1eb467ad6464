/*
 * Runs the gift panel used on gift levels. Enabling it starts the breath effect, and tapping the
 * gift disables its collider, adds one hint, triggers the Show animation and invokes callback
 * after delay seconds. Reset restores the closed box and must run before the next showing, because
 * a tap leaves the collider off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using UnityEngine;

public class SpecialLevelClear : MonoBehaviour
{
    [SerializeField]
    private Breath breath;    
    [SerializeField]
    private GameObject closed;
    [SerializeField]
    private GameObject opened;
    [SerializeField]
    private GameObject dust;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private GameObject gift;

    [SerializeField]
    private float delay = 2f;
    /// <summary>
    /// PlaySceneHandler sets this to ShowClearPopup before enabling the panel; it is invoked once
    /// per tap, after delay.
    /// </summary>
    public Action callback;

    void OnEnable()
    {
        anim.gameObject.SetActive(true);
        breath.Show();
    }

    void OnDisable()
    {
        breath.Stop();
    }

    public void Reset()
    {
        gift.GetComponent<BoxCollider>().enabled = true;        
        closed.SetActive(true);
        opened.SetActive(false);
        anim.gameObject.SetActive(false);
        closed.transform.localScale = Vector3.one;
        dust.SetActive(false);
    }

    public void OnClickGift()
    {
        gift.GetComponent<BoxCollider>().enabled = false;
        Wallet.Gain("hint", 1);
        StartCoroutine(CoPop());
    }
    private IEnumerator CoPop()
    {
        breath.Stop();
        gift.transform.localScale = Vector3.one;
        anim.SetTrigger("Show");
        yield return new WaitForSeconds(delay);
        callback();
    }
}

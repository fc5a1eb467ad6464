/*
 * Shows the seven-day reward board and hands out the current day's hints. Icons are taken from the
 * pool once, kept, and refreshed on every entry. The get button adds the hints, plays the matching
 * icon's animation and closes the popup after two seconds plus closeSpeed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Date;
 
public class DailyRewardPopupHandler : MonoBehaviour, IPopupWnd {
    [SerializeField]
    private Transform dayRoot;

    [SerializeField]
    private GameObject coloredPaper;

    [SerializeField]
    private GameObject getBtn;

    [SerializeField]
    private float closeSpeed;

	public void DoDataExchange() {
	}

    List<DailyRewardIcon> DRIcons = new List<DailyRewardIcon>();
    /// <summary>
    /// Four slots sit on the upper row and three on the lower; index i holds day i + 1.
    /// </summary>
    Vector3[] DRIconsPos = new Vector3[]{
        new Vector3(-3.3f,1f,0f),
        new Vector3(-1.1f,1f,0f),
        new Vector3(1.1f,1f,0f),
        new Vector3(3.3f,1f,0f),

        new Vector3(-2.2f,-2f,0f),
        new Vector3(0f,-2f,0f),
        new Vector3(2.2f,-2f,0f),   
    };


	public void OnEnterPopup(object param)
    {
        // Icons are pooled only on the first entry, and later entries reuse the same seven.
        if (DRIcons.Count == 0) {
            for (int i = 0; i < 7; ++i) {
                GameObject child = BMPool.GetItem("dailyRewardIcon", dayRoot);
                child.transform.localPosition = DRIconsPos[i];
                DailyRewardIcon DRIcon = child.GetComponent<DailyRewardIcon>();
                DRIcon.rewardDay = i+1;
                DRIcons.Add(DRIcon);
            }
        }
        getBtn.GetComponent<BoxCollider>().enabled = true;
        coloredPaper.SetActive(false);
        DRIcons.ForEach(i => i.RefreshUI());
    }

	 public void OnLeavePopup() {
	}

	private void OnEscape() {
        BMSoundHelper.Play("button_back", false, 1f);
        Scene.ClosePopup("DailyRewardPopup", null);
	}

    private void OnClickX() {
        OnEscape();
    }

    private void OnClickGet() {
        BMSoundHelper.Play("button_click", false, 1f);
        // index must lie in 0 to 6 to address both the count table and DRIcons. The count is read
        // before Receive is called.
        int index = DailyReward.GetRewardDay();
        int c = DailyReward.rewardHintCount[index];
        // Disabling the collider blocks a second tap until the next OnEnterPopup enables it again.
        getBtn.GetComponent<BoxCollider>().enabled = false;
        DailyReward.Receive();
        Wallet.Gain("hint", c, null); 

        StartCoroutine(CoGetAnimation(DRIcons[index]));
    }

    IEnumerator CoGetAnimation(DailyRewardIcon DRIcon) {
        DRIcon.ShowGetAnimation();
        yield return new WaitForSeconds(2f);
        BMSoundHelper.Play("giftbox_reward", false, 1f);
        coloredPaper.SetActive(true);
        yield return new WaitForSeconds(closeSpeed);
        OnEscape();
    }
}

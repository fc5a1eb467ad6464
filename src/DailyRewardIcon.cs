/*
 * Displays one day slot of the daily-reward board and plays its opening sequence. RefreshUI
 * derives the slot's look from DailyReward state at the zero-based index rewardDay - 1.
 * ShowGetAnimation makes the opened-box, shadow and check sprites active but transparent, then
 * fires the Animator's show trigger. The small step methods fade or toggle those pieces.
 */
using UnityEngine;
using PriveLio.Date;

public class DailyRewardIcon : BMRecycler {

    [SerializeField]
    private GameObject check;

    [SerializeField]
    private GameObject x;

    [SerializeField]
    private GameObject numLabelGO;

    [SerializeField]
    private tk2dTextMesh numLabel;

    [SerializeField]
    private GameObject shadow;

    [SerializeField]
    private GameObject box_opened;

    [SerializeField]
    private GameObject box_closed;

    [SerializeField]
    private tk2dTextMesh title;

    [SerializeField]
    private GameObject dust;

    [SerializeField]
    private tk2dSprite hintSprite;


    [SerializeField]
    private Effect effect;


    [SerializeField]
    private float animSpeed;
    /// <summary>
    /// One-based day number, which the popup sets to 1 through 7; every DailyReward call uses
    /// rewardDay - 1.
    /// </summary>
    public int rewardDay;

    public void RefreshUI() {
        
        if (DailyReward.GetRewardDay(System.DateTime.Now) == rewardDay - 1) {
            title.text = "Today";
            title.color = new Color32(255, 217, 5, 255);
        }
        else {
            title.text = "Day" + rewardDay;
            title.color = new Color(1f,1f,1f,1f);
        }
        numLabel.text = DailyReward.rewardHintCount[rewardDay - 1].ToString();
        bool received = DailyReward.Received(rewardDay - 1);
        bool pass = DailyReward.PassDay(rewardDay - 1);

        // An unreceived slot for today drops the shadow, check and x objects set just above. With
        // rewardDay 3 and GetRewardDay returning 2, the title reads Today and those three stay
        // hidden.
        bool isToday = DailyReward.GetRewardDay(System.DateTime.Now) == rewardDay - 1 && !received;

        shadow.SetActive(pass);
        check.SetActive(received);
        x.SetActive(!received);
        numLabelGO.SetActive(pass || received);

        box_closed.SetActive(!pass && !received);
        box_opened.SetActive(false);

        if (isToday) {
            shadow.SetActive(false);
            check.SetActive(false);
            x.SetActive(false);
        }

		// Rebind returns the Animator to its default state, so a show animation played earlier
		// does not carry over to a reused icon.
		GetComponent<Animator>().Rebind();
    }

    public void ShowGetAnimation() {

        numLabelGO.SetActive(false);
        box_opened.SetActive(true);

        // These start fully transparent so the show sequence can fade them in; the shadow starts
        // as transparent black.
        box_opened.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0f);
        shadow.SetActive(true);
        shadow.GetComponent<tk2dSprite>().color = new Color(0f,0f,0f,0f);
        check.SetActive(true);
        check.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,0f);

		GetComponent<Animator> ().speed = animSpeed;
		GetComponent<Animator> ().SetTrigger("show");
    }

    void FadeOutBox_closed() {
        effect.FadeOut(box_closed, 0.2f);
    }

    void FadeInBox_opened() {
        effect.FadeIn(box_opened, 0.3f);
    }

    void FadeOutBox_opened() {
        effect.FadeOut(box_opened, 0.3f);
    }

    void FadeInNumLabel() {
        numLabelGO.SetActive(true);
    }

    /// <summary>
    /// The shadow ends at 30% black rather than fully opaque, and the check fades in at the same
    /// time.
    /// </summary>
    void FadeInShadow() {
        effect.ChangeColor(shadow, 0.5f, new Color(0f,0f,0f,0.3f));
        effect.FadeIn(check, 0.5f);
    }


    void ActivateDust() {
        dust.SetActive(true);
    }

    void DeactivateDust() {
        dust.SetActive(false);
    }

    void PlayOpenSound() {
        BMSoundHelper.Play("giftbox_open", false, 1f);
    }

    void HideHint() {
        hintSprite.color = new Color(1f,1f,1f,0f);
    }

    void ShowHint() {
        hintSprite.color = new Color(1f,1f,1f,1f);
    }
}

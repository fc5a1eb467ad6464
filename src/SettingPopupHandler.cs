/*
 * Toggles sound effects, music and notifications, and opens the tutorial, feedback, store rating
 * and privacy pages. RefreshUI runs on entry and after every click, so the three icons match the
 * current flags.
 */
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IPopupWnd {
	[SerializeField]
    private tk2dSprite SFXSpr;

	[SerializeField]
    private tk2dSprite BGMSpr;

    [SerializeField]
    private tk2dSprite NotiSpr;

	public void DoDataExchange() {
	}

	void Awake() {
	}

	public void OnEnterPopup(object param) {
        RefreshUI();
	}

    /// <summary>
    /// Each icon picks its on or off sprite from the matching flag.
    /// </summary>
    void RefreshUI() {
        SFXSpr.spriteName = BMSoundHelper.EnableSFX? "icn_sfx" : "icn_sfx_off";
        BGMSpr.spriteName = BMSoundHelper.EnableBGM ? "icn_sound" : "icn_sound_off";
        NotiSpr.spriteName = Player.EnableNoti? "icn_noti" : "icon_noti_off";
    }

	public void OnLeavePopup() {
	}

	private void OnEscape() {
		BMSoundHelper.Play("button_back", false, 1f);
		// Escape and btn_x both close with the result close.
		Scene.ClosePopup("SettingPopup", "close");
	}

	private void OnClick(tk2dUIItem item) {
		switch (item.gameObject.name) {
			case "SFXBtn":
				BMSoundHelper.Play("button_click", false, 1f);
                // The flag is flipped in place, and the icon updates at the end of OnClick.
                BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
				break;

			case "BGMBtn":
				BMSoundHelper.Play("button_click", false, 1f);
				BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
				break;

            case "NotiBtn":
                BMSoundHelper.Play("button_click", false, 1f);
                Player.EnableNoti = !Player.EnableNoti;
                break;

            // Closes settings and restarts PlayScene with the array 0, 0 and MainScene as its
            // parameter.
            case "TutoBtn":
                BMSoundHelper.Play("button_click", false, 1f);
                Scene.ClosePopup("SettingPopup", "close");
                Scene.ChangeTo("PlayScene", new object[] { 0, 0, "MainScene" });
                break;

            case "ContactBtn":
                BMSoundHelper.Play("button_click", false, 1f);
                BMCommon.Share.SendFeedback();
                break;

            case "btn_x":
                BMSoundHelper.Play("button_back", false, 1f);
                Scene.ClosePopup("SettingPopup", "close");
                break;

            case "RateBtn":
                BMSoundHelper.Play("button_click", false, 1f);
                PriveLio.Store.UncleBill.OpenStore(null, true);
                break;

			case "PrivatePolicy":
                BMSoundHelper.Play("button_click", false, 1f);
				BMCommon.Share.ShowPrivacyPolicyNotice();
				break;
		}//end switch

        // Runs for every button so a toggled flag shows at once; in the tutorial case the popup
        // has already been asked to close.
        RefreshUI();
	}//end function
}

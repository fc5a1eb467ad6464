/*
 * Handles the pause menu; every click, whatever the button, ends by closing PausePopup.
 */
using UnityEngine;

public class PausePopupHandler : MonoBehaviour, IPopupWnd {
    
    public void DoDataExchange() {
    }

    public void OnEnterPopup(object param) {

    }

    public void OnLeavePopup() {
        
    }

    private void  OnEscape() {
        BMSoundHelper.Play("button_back", false, 1f);
        Scene.ClosePopup("PausePopup", null);
    }

	private void OnClick(tk2dUIItem item) {
		switch (item.gameObject.name) {
			case "ResumeBtn":
				BMSoundHelper.Play("button_click", false, 1f);
				break;

			case "MainBtn":
				BMSoundHelper.Play("button_back", false, 1f);
				Scene.ChangeTo("MainScene", null);
                DWATTHelper.endStageEvent(false, 1);
				break;

			// The setting popup is queued rather than shown here, and the pause popup still closes
			// below.
			case "SettingBtn":
				BMSoundHelper.Play("popup", false, 1f);
				BMSoundHelper.Play("button_click", false, 1f);
				Scene.QueuePopup("SettingPopup");
				break;

            case "btn_x":
                OnEscape();
                break;
		}//end switch

		// Reached for every button, including unmatched names and btn_x after OnEscape.
		Scene.ClosePopup("PausePopup", null);
	}//end function
}

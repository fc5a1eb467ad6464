/*
 * Shows a titled message with either one OK button or a Yes/No pair, set up from a NoticeInfo
 * passed on entry. It closes with a result string of x, ok, yes or no, and escape gives the same x
 * as the close button.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class NoticePopupHandler : MonoBehaviour, IPopupWnd {
    [SerializeField]
    private tk2dTextMesh title;

    [SerializeField]
    private tk2dTextMesh shadow;

    [SerializeField]
    private tk2dTextMesh contents;

    [SerializeField]
    private tk2dTextMesh OKLabel;

    [SerializeField]
    private tk2dTextMesh YesLabel;

    [SerializeField]
    private tk2dTextMesh NoLabel;

    [SerializeField]
    private GameObject OKBtn;

    [SerializeField]
    private GameObject[] YesNoBtns;
    //----------------// Inspectors

	public void DoDataExchange() {
	}

	void Awake() {
	}

	public void OnEnterPopup(object param) {		
		Debugger.Assert(param != null, "param cannot be null!");

		// The boxed param must be a NoticeInfo; any other type makes this cast throw.
		var noticeInfo = (NoticeInfo) param;

		title.text = noticeInfo.title;
		shadow.text = title.text;
		contents.text = noticeInfo.contents;

		// A null or empty label leaves that label's existing text, so earlier or default wording
		// remains.
		if (string.IsNullOrEmpty(noticeInfo.OKLabel) == false)
			OKLabel.text = noticeInfo.OKLabel;

		if (string.IsNullOrEmpty(noticeInfo.YesLabel) == false)
			YesLabel.text = noticeInfo.YesLabel;

		if (string.IsNullOrEmpty(noticeInfo.NoLabel) == false)
			NoLabel.text = noticeInfo.NoLabel;

		// isTwoButton decides which set is visible, and YesNoBtns needs at least two entries.
		OKBtn.SetActive(noticeInfo.isTwoButton == false);

		YesNoBtns[0].SetActive(noticeInfo.isTwoButton == true);
		YesNoBtns[1].SetActive(noticeInfo.isTwoButton == true);
	}

	public void OnLeavePopup() {
	}

	private void OnEscape() {
		BMSoundHelper.Play("button_back", false, 1f);
		Scene.ClosePopup("NoticePopup", "x");
	}

	private void OnClick(tk2dUIItem item) {
		switch (item.gameObject.name) {
			case "btn_x":
				BMSoundHelper.Play("button_click", false, 1f);
				Scene.ClosePopup("NoticePopup", "x");
				break;

			case "OKBtn":
				BMSoundHelper.Play("button_click", false, 1f);
				Scene.ClosePopup("NoticePopup", "ok");
				break;

			case "YesBtn":
				BMSoundHelper.Play("button_click", false, 1f);
				Scene.ClosePopup("NoticePopup", "yes");
				break;

			case "NoBtn":
                // No plays the back sound, unlike the other buttons in this switch.
                BMSoundHelper.Play("button_back", false, 1f);
				Scene.ClosePopup("NoticePopup", "no");
				break;
		}
	}
}

public struct NoticeInfo {
	public string title;
	public string contents;
	public bool isTwoButton;

	public string OKLabel;
	public string YesLabel;
	public string NoLabel;

	/// <summary>
	/// Sets every field; a one-button notice can pass null for the yes and no labels to keep their
	/// current text.
	/// </summary>
	public NoticeInfo(string title, string contents, bool isTwoButton, string OKLabel, string YesLabel, string NoLabel) {
		this.title = title;
		this.contents = contents;
		this.isTwoButton = isTwoButton;

        this.OKLabel = OKLabel;
        this.YesLabel = YesLabel;
        this.NoLabel = NoLabel;
	}
}

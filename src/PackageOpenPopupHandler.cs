/*
 * Announces an opened package with a star-count message built from the package passed on entry.
 * The go button closes with result go and switches to LevelScene with that package.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class PackageOpenPopupHandler : MonoBehaviour, IPopupWnd {

    [SerializeField]
    private tk2dTextMesh contents;

    private Data.Package pack;
    //--------------// Inspectors

    public void DoDataExchange() {
    }

    public void OnEnterPopup(object param) {
        Debugger.Assert(param != null, "param cannot be null!");

        // Kept for GoBtn; param must be a Data.Package, or the cast throws.
        this.pack = (Data.Package) param;

        contents.text = "You Collected " + pack.unlockLevelNumber + " stars!\nnow enjoy the " + pack.title + " package!";
    }

    public void OnLeavePopup() {
    }

    private void OnEscape() {
        BMSoundHelper.Play("button_back", false, 1f);
        Scene.ClosePopup("PackageOpenPopup", "x");
    }

    private void OnClick(tk2dUIItem item) {
        switch (item.gameObject.name) {
            case "btn_x":
                BMSoundHelper.Play("button_click", false, 1f);
                Scene.ClosePopup("PackageOpenPopup", "x");
                break;

            case "GoBtn":
                BMSoundHelper.Play("button_click", false, 1f);
                // On go, ClearPopupHandler's close callback also closes the clear popup.
                Scene.ClosePopup("PackageOpenPopup", "go");
                Scene.ChangeTo("LevelScene", pack);
                break;
        }
    }
}

/*
 * Runs the level-clear popup. It reads a three-flag result array, plays the star animation, fills
 * the move count and pack labels, and either animates the pack gauge or resets it. It can also
 * announce an unlocked pack. When PackageManager reports a pack to open, the buttons and escape
 * stay disabled until a delayed PackageOpenPopup closes, and that popup's result may also close
 * this one. Each button closes the popup with a result string, except watch and go.
 */
using UnityEngine;
using Holoville.HOTween;

using System.Collections;

public class ClearPopupHandler : MonoBehaviour, IPopupWnd {

    [SerializeField]
    private Animator starAppear;

    [SerializeField]
    private tk2dSprite bestBadge;

    [SerializeField]
    private GameObject levelClearLabels;

    [SerializeField]
    private GameObject packClearLabels;

    [SerializeField]
    private tk2dTextMesh moveCount;

    [SerializeField]
    private tk2dTextMesh packname;

    [SerializeField]
    private tk2dTextMesh packClearMoves;
        
    [SerializeField]
    private RewardManager rewardManager;

    [SerializeField]
    private GameObject packUnlockGo;

    [SerializeField]
    private GameObject rewardGO;

    [SerializeField]
    private Transform btns;

    [SerializeField]
    private PackageManager packMan;

    [SerializeField]
    private tk2dTextMesh packName;

    [SerializeField]
    private Transform contents;

    [SerializeField]
    private ArtPackGauge artPackGauge;    

    /// <summary>
    /// Both are copied from PackageManager on each entry; null means there is nothing to announce.
    /// </summary>
    private Data.Package needShowUnlockPopup;
    private Data.Package needShowOpenPopup;

    /// <summary>
    /// Gates OnClick and OnEscape; it is false only while a package open popup is pending.
    /// </summary>
    private bool enableBtn = true;
    //------------------// Inspectors

    public void DoDataExchange() {
    }

    void Awake()
    {
    }

    public void OnEnterPopup(object param)
    {        
        // param must be a bool array of at least three entries: perfect clear, first clear and
        // pack clear, in that order.
        bool[] result = (bool[]) param;
        bool isPerfectClear = result[0];
        bool isFirstClear = result[1];
        bool isPackClear = result[2];

        needShowUnlockPopup = packMan.NeedShowUnlockPopup;
        needShowOpenPopup = packMan.NeedShowOpenPopup;

        if (needShowOpenPopup != null)
            enableBtn = false;

        BMSoundHelper.Play("starAchieved3", false, 1f);

        starAppear.SetTrigger(isPerfectClear ? "PerfectClear" : "NormalClear");

        bestBadge.gameObject.SetActive(false);
        if (isPerfectClear)
            StartCoroutine(CoShowBestBadge());

        // A normal clear shifts the contents 0.16 to the left of the perfect-clear position.
        contents.localPosition = new Vector3(isPerfectClear ? 0f : -0.16f, -1.78f, -5f);

        moveCount.text = Logic.moveCount.ToString();

        levelClearLabels.SetActive(!isPackClear);
        packClearLabels.SetActive(isPackClear);

        packname.text = DataContainer<Data.Root>.Data.packs[PlaySceneHandler.packIdx].name + " pack";
        packClearMoves.text = "You cleared with " + Logic.moveCount.ToString() + " moves!";

        packUnlockGo.SetActive(false);
        btns.localPosition = new Vector3(0f, -7.3f, 0f);

        // Below 20 clears the gauge animates; at 20 or more it is hidden and the compact layout is
        // restored.
        if (packMan.Cleared < 20)
            artPackGauge.Show();
        else
            artPackGauge.Reset();

        // The unlock notice lowers the buttons from -7.3 to -9.5 to make room for it.
        if (needShowUnlockPopup != null) {
            packUnlockGo.SetActive(true);
            btns.localPosition = new Vector3(0f, -9.5f, 0f);
            packName.text = needShowUnlockPopup.title + " Package";
        }

        if (needShowOpenPopup != null) {
            // The shown flag is recorded and saved at once, before the one-second wait that comes
            // ahead of the open popup.
            needShowOpenPopup.record.isShownOpenPopup = true;
            needShowOpenPopup.SaveContext();
            StartCoroutine(CoShowPackageOpenPopup(needShowOpenPopup));
        }
        else {
            enableBtn = true;
        }
    }

    public void OnLeavePopup() 
    {
    }

    public void UpdateUI() 
    {
    }

    private void OnEscape()
    {
        if (enableBtn == false)
            return;

        Scene.ClosePopup("ClearPopup", "x");
    }

    private void OnClick(tk2dUIItem item)
    {
		if (enableBtn == false) {
			return;
		}
		
        switch (item.gameObject.name) {
            case "btn_x":
                BMSoundHelper.Play("button_back", false, 1f);
                Scene.ClosePopup("ClearPopup", "x");
                break;

            case "btn_replay":
                BMSoundHelper.Play("button_click", false, 1f);
                Scene.ClosePopup("ClearPopup", "replay");
                break;

            case "btn_next":
                BMSoundHelper.Play("button_click", false, 1f);
                Scene.ClosePopup("ClearPopup", "next");
                break;

            case "btn_watch":
                // 비디오 광고 시청
                BMSoundHelper.Play("button_click", false, 1f);

                // The popup stays open, the reward row is hidden and the buttons move up to -5.6
                // in its place.
                rewardManager.ShowVideoAd("ClearPopup");

                rewardGO.SetActive(false);
                btns.localPosition = new Vector3(0, -5.6f, 0f);
                break;

            case "btn_go":
                // Does nothing unless an unlocked pack was reported on entry; otherwise it closes
                // this popup and opens LevelScene with that pack.
                if (needShowUnlockPopup != null) { 
                    Scene.ClosePopup("ClearPopup", null);
                    Scene.ChangeTo("LevelScene", needShowUnlockPopup);
                }
                break;
        }
    }

    private IEnumerator CoShowBestBadge()
    {
        yield return new WaitForSeconds(1.1f);

        BMSoundHelper.Play("bestmedal", false, 1f);

        bestBadge.gameObject.SetActive(true);

        // From tweens the badge from five times its scale back to its current scale over 0.2
        // seconds.
        TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 5.0f).Ease(EaseType.EaseInQuad);
        HOTween.From(bestBadge.transform, 0.2f, parms);

        yield return new WaitForSeconds(0.1f);
    }

	private IEnumerator CoShowPackageOpenPopup(Data.Package pack) {
        yield return new WaitForSeconds(1f);

        // A go result closes this popup too, and whatever the result, the buttons are enabled
        // again.
        Scene.ShowPopup("PackageOpenPopup", pack, closed => {
            if (closed == "go")
                Scene.ClosePopup("ClearPopup", null);
			enableBtn = true;
        });
    }
}

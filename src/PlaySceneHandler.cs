/*
 * Drives one level of play from entry to clear. OnEnterScene reads the pack index, level index and
 * previous scene name from an object array, hooks handlers to Logic's OnDidUp and to
 * InputManager's mouse events, sizes the board and calls StartLevel. After each OnDidUp,
 * CheckClear calls ClearLevel once every tile's floor is coloured. ClearLevel branches on the
 * previous scene name: it returns to the editor, runs the tutorial coroutine, or plays a band or
 * art-clear effect, then an optional gift panel, then the clear popup whose result string picks
 * exit, replay or next level. packIdx, levelIdx, lastSceneName and enableBtn are static and are
 * read by PlaySceneUI, and OnLeaveScene must detach exactly the handlers that OnEnterScene
 * attached.
 */
using UnityEngine;
using PriveLio.Context;

using System;
using System.Linq;
using BMDataStructure.Dictionary;
using System.Collections.Generic;

using PriveLio.Diagnostics;
using System.Collections;
using Data;

using PriveLio;

public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField]
    private tk2dCamera cam;
    [SerializeField]
    private GameObject curtain;
    [SerializeField]
    private float clearWaitTime = 0.5f;
    /// <summary>
    /// Static handle assigned in Awake by the first instance to wake; later instances leave it as
    /// it is.
    /// </summary>
    public static PlaySceneHandler Instance;

    [SerializeField]
    public Transform boardTfm;
    [SerializeField]
    public PlaySceneUI playSceneUI; 
    [SerializeField]
    private Transform tileRootTfm;
    [SerializeField]
    private Circle circle;
    [SerializeField]
    private Highlighting highlighting;
    [SerializeField]
    private Band band;
    [SerializeField]
    private Tutorial tutorial;
    [SerializeField]
    private ArtClear artClear;
    [SerializeField]
    private tk2dTextMesh bestLabel;
    [SerializeField]
    private TemporaryEffect tempEffect;
    [SerializeField]
    private SpecialLevelClear specialLevelClear;
	[SerializeField]
	private PackageManager packMan;
	[SerializeField]
	private GameObject BG;

    public Board board;
    public Logic logic;
    /// <summary>
    /// Name of the scene that opened this one; CurrentLevel, StartLevel, ClearLevel, OnClick and
    /// OnEscape branch on "EditorScene" and "MainScene". OnEnterScene sets it.
    /// </summary>
    public static string lastSceneName;
    /// <summary>
    /// packIdx and levelIdx index DataContainer&lt;Root&gt;.Data.packs and that pack's levels.
    /// OnClick, CoClearTutorial and the popup's next branch move them, and StartLevel must run
    /// afterwards to load the new level.
    /// </summary>
    public static int packIdx;
    public static int levelIdx;

    /// <summary>
    /// Share of tiles with IsOccupied set, truncated to a whole percent: 7 occupied out of 9 gives
    /// 77.7, which is returned as 77.
    /// </summary>
    public int CurrentPercent
    {
        get {
            int progress = Board.tileList.Where(t => t.IsOccupied).Count;
            int all = Board.tileList.Count;

            return (int)((float)progress / all * 100);
        }
    }

    public static Package CurrentPack
    {
        get {
            return DataContainer<Root>.Data.packs[packIdx];
        }
    }
    /// <summary>
    /// In editor play the level comes from EditorSceneHandler.Instance, so packIdx and levelIdx do
    /// not select it there.
    /// </summary>
    public static Level CurrentLevel
    {
        get {
            if (lastSceneName.Equals("EditorScene"))
            {
                return EditorSceneHandler.Instance.CurrentLevel;			
            }
            return DataContainer<Root>.Data.packs [packIdx].levels [levelIdx];
        }
    }

    /// <summary>
    /// Fits the grid's longer side into 5 units and shrinks art levels by a further 10%: a 6x8 art
    /// level gives 5 / 8 * 0.9 = 0.5625 on each axis.
    /// </summary>
    private Vector3 TileRootScale 
    {
        get {
            int width = CurrentLevel.width;
            int height = CurrentLevel.height;
            return Vector3.one * 5f / ((width >= height) ? width : height) * (CurrentLevel.isArtLevel ? 0.9f : 1f);
        }
    }

    /// <summary>
    /// Gate for OnClick and OnEscape. ClearLevel clears it, and outside the editor and tutorial it
    /// only comes back when the clear popup returns, so taps are ignored while clear effects and
    /// popups run.
    /// </summary>
    private static bool enableBtn = true;
    public static void EnableBtn(bool _enableBtn)
    {
        enableBtn = _enableBtn;
    }

    void Awake()
    {		
        if (PlaySceneHandler.Instance == null)
        {
            PlaySceneHandler.Instance = GetComponent<PlaySceneHandler>();
        }
    }

    /// <summary>
    /// param must be an object[] of {int pack index, int level index, string scene name}; a wrong
    /// type in any slot throws on the cast.
    /// </summary>
    public void OnEnterScene(object param)
    {
        Debugger.Assert(param != null);

        object[] parameters = (object[])param;
        packIdx = (int)parameters[0];
		levelIdx = (int)parameters[1];
        lastSceneName = (string)parameters[2];

        // CheckClear is added before playSceneUI.Refresh, so on each OnDidUp the clear check runs
        // first.
        logic.OnDidUp += CheckClear;
        logic.OnDidUp += playSceneUI.Refresh;

        InputManager.onMouseDown += ZoomInCircle;
        InputManager.onMouseDrag += RefreshUIWithEvent;
        InputManager.onMouseDrag += ThickCircle;
        InputManager.onMouseDown += HighlightTile;
        InputManager.onMouseUp += ZoomOutCircle;
        InputManager.onMousePress += FollowCircle;

        board.Stretch(cam, boardTfm);
		circle.ResetProperty ();

        StartLevel();
        // Entering from the main scene means tutorial play: it starts at step 0, and ClearLevel
        // later hands off to CoClearTutorial.
        if (lastSceneName.Equals("MainScene"))
        {
            tutorial.gameObject.SetActive(true);
            tutorial.Begin(0);
        }
        else 
        {					
            tutorial.End();
            tutorial.gameObject.SetActive(false);
        }

		// Sets the "<pack name>_played" flag the first time the pack is played; once it is already
		// 1, the write and Save are skipped.
		if (PlayerPrefs.GetInt(CurrentPack.name + "_played", 0) == 0)
        {
            PlayerPrefs.SetInt(CurrentPack.name + "_played", 1);
            PlayerPrefs.Save();
        }
    }

    public void OnLeaveScene()
    {
        logic.OnDidUp -= CheckClear;
        logic.OnDidUp -= playSceneUI.Refresh;

        InputManager.onMouseDown -= ZoomInCircle;
        InputManager.onMouseDrag -= RefreshUIWithEvent;
        InputManager.onMouseDrag -= ThickCircle;
        InputManager.onMouseDown -= HighlightTile;
        InputManager.onMouseUp -= ZoomOutCircle;
        InputManager.onMousePress -= FollowCircle;
    }

    /// <summary>
    /// Runs again within the same scene for Prev, Next, the next-level branch and the tutorial
    /// step, so it resets scale, board and logic each time. Editor play stops once the logic
    /// starts: there is no saved context, UI refresh, stage event or background change.
    /// </summary>
    public void StartLevel()
    {
        tileRootTfm.localScale = TileRootScale;
        board.Load(tileRootTfm, CurrentLevel);
        logic.Initialize();
        logic.StartLogic();

        if (lastSceneName.Equals("EditorScene"))
            return;

        CurrentLevel.LoadContext();
        playSceneUI.Refresh();

		DWATTHelper.startStageEvent(CurrentPack.name + "_" + levelIdx);

		// Art levels and packs whose name contains "tutorial" hide the background; all other
		// levels show it with a fully transparent colour.
		if (CurrentLevel.isArtLevel || CurrentPack.name.Contains("tutorial"))
		{
			BG.SetActive(false);
		}
		else
		{
			BG.SetActive(true);
            BG.GetComponent<tk2dSlicedSprite>().color = new Color(0f, 0f, 0f, 0f);
        }
	}

    /// <summary>
    /// Reached from CheckClear; the logic is ended first so that no further moves apply while the
    /// clear flow runs.
    /// </summary>
    public void ClearLevel ()
    {
        EnableBtn(false);
        logic.EndLogic();

    	if (lastSceneName.Equals("EditorScene")) {			
    		Scene.ChangeTo("EditorScene", null);
            EnableBtn(true);
            return;
    	}        
		DWATTHelper.endStageEvent (true, 1);

		// Tutorial clears skip saving and unlocking, and turn the buttons back on at once while
		// CoClearTutorial plays.
		if (lastSceneName.Equals("MainScene")) {
			DWATTHelper.logEvent("tutorial", "clear");
            StartCoroutine("CoClearTutorial");
            EnableBtn(true);
            return;
		}

        // Records the clear, then marks every pack that packMan.Unlocked returns as open and saves
        // each one's context.
        SaveDataHandler.SaveCleared(packIdx, levelIdx);
        packMan.Unlocked.ForEach(p => { p.record.isOpen = true; p.SaveContext(); });

        // A gift is offered on every 30th level counted from 1, once per level. For levelIdx 29,
        // (29 + 1) % 30 == 0, and the gotSpecial_<pack>_<level> flag that ShowGiftPopup sets must
        // still be 0.
        bool giftLevel = (((levelIdx + 1) % 30 == 0) && PlayerPrefs.GetInt("gotSpecial_" + packIdx + "_" + levelIdx, 0) == 0);
        // Art levels play the art-clear effect and the others play the band; either one then opens
        // the gift panel or goes straight to the clear popup.
        if (CurrentLevel.isArtLevel)
        {
            if (giftLevel)
                artClear.Show(ShowGiftPopup);
            else
                artClear.Show(ShowClearPopup);
        }
        else
        {
            if (giftLevel)
                ShowBand(ShowGiftPopup);
            else
                ShowBand(ShowClearPopup);
        }
    }

    /// <summary>
    /// The gift panel's callback is the clear popup, so the gift comes first and the normal clear
    /// flow follows. The flag is saved as soon as the panel opens, before the gift is tapped.
    /// </summary>
    private void ShowGiftPopup()
    {
        specialLevelClear.callback = ShowClearPopup;
        specialLevelClear.gameObject.SetActive(true);
        PlayerPrefs.SetInt("gotSpecial_" + packIdx + "_" + levelIdx, 1);
        PlayerPrefs.Save();
    }

    private void ShowBand(Action callback)
    {
        StartCoroutine(CoShowBand(callback));
    }
    private IEnumerator CoShowBand(Action callback)
    {
        band.Show();
        yield return new WaitForSeconds(clearWaitTime);
        callback();
    }

    private void ShowClearPopup()
    {
        // overMin holds when moves are at or under MinMoveCount, for example 8 moves with a
        // minimum of 8. breakRecord holds when no best is stored (0) or the new count is lower.
        bool overMin = CurrentLevel.MinMoveCount >= Logic.moveCount;
        bool breakRecord = CurrentLevel.record.bestMoveCount == 0 || CurrentLevel.record.bestMoveCount > Logic.moveCount;
		if (breakRecord) 
		{
			// Only the label changes here; this method writes no record.
			bestLabel.text = "Best: " + Logic.moveCount.ToString ();
		}
        // True on the pack's last level; it is passed to the popup and also steers the next branch
        // below.
        bool isPackClear = levelIdx == DataContainer<Root>.Data.packs[packIdx].levels.Length - 1;
		bool[] parameters = { overMin, breakRecord, isPackClear};
        BMSoundHelper.Play("popup", false, 1);
        // The callback resets the clear visuals and the hint state, then acts on the result
        // string. Every branch, including an unknown result, turns enableBtn back on.
        Scene.QueuePopup("ClearPopup", parameters, (object result) => {        
			artClear.Reset ();
			tempEffect.Reset ();
			specialLevelClear.Reset();
			specialLevelClear.gameObject.SetActive(false);
			logic.ResetHint ();
	        switch (result as string) {
	        case "x":
	            tileRootTfm.localScale = TileRootScale;
                Scene.ChangeTo("LevelScene", DataContainer<Root>.Data.packs[packIdx]);
                EnableBtn(true);
                break;
	        // Replays the same level in place: the board and pipe lines are reset without
	        // Board.Load, and the saved context is reloaded so the label shows the stored best.
	        case "replay":
	            board.Initialize ();
	            tileRootTfm.localScale = TileRootScale;
	            logic.ResetPipeLines ();
	            logic.StartLogic ();
	            CurrentLevel.LoadContext ();
	            bestLabel.text = "Best: " + CurrentLevel.record.bestMoveCount;
	            playSceneUI.Refresh ();
				DWATTHelper.startStageEvent (CurrentPack.name + "_" + levelIdx + "_replay");
                EnableBtn(true);
                break;
	        case "next":
	            tileRootTfm.localScale = TileRootScale;
	            // After the pack's last level, next leaves for the package scene instead of
	            // loading a level.
	            if (isPackClear)
	            {
                    Scene.ChangeTo("PackageScene", null);
                    EnableBtn(true);
					break;
	            }
	            // AccessOpt.GetSafeNextLevel returns the pack in x and the level in y of a
	            // Vector2, and both are truncated back to ints.
	            Vector2 nextLevel = AccessOpt.GetSafeNextLevel(packIdx, levelIdx);
	            packIdx = (int) nextLevel.x;
				levelIdx = (int) nextLevel.y;
	            StartLevel ();
                EnableBtn(true);
	            break;
			default:
                EnableBtn(true);
				break;
	        }
	    });
	}

    /// <summary>
    /// Plays the art-clear effect and then runs ClearLevel.
    /// </summary>
    private void ShowArtClear()
    {
        artClear.Show(ClearLevel);
    }
    /// <summary>
    /// After a 1.5 s band, tutorial step 0 moves to level 1 of the current pack and begins step 1;
    /// any other step returns to the main scene.
    /// </summary>
    private IEnumerator CoClearTutorial()
    {
        band.Show();
        yield return new WaitForSeconds(1.5f);

        if (tutorial.index == 0)
        {
            levelIdx = 1;
            StartLevel();
            tutorial.Begin(1);
        }
        else
        {
			Scene.ChangeTo("MainScene", null);
        }
    }

    /// <summary>
    /// Refreshes the labels on every drag event so that move and pipe figures track the drag;
    /// editor play skips this.
    /// </summary>
    private void RefreshUIWithEvent(Vector3 pos)
    {
        if (lastSceneName.Equals("EditorScene"))
            return;
        playSceneUI.Refresh();
    }

    /// <summary>
    /// A level counts as clear when every tile reports IsFloorColored; LINQ All also returns true
    /// for an empty list.
    /// </summary>
    private void CheckClear ()
    {
        if (Board.tileList.All(t => t.IsFloorColored))
        {
            ClearLevel();
        }
    }

    /// <summary>
    /// Receives tk2d UI clicks and dispatches on the clicked item's GameObject name; while
    /// enableBtn is false, every click is ignored.
    /// </summary>
    void OnClick(tk2dUIItem item)
    {
        if (!enableBtn)
            return;

        switch (item.name) {
        // Restarts the current level in place the same way replay does, but without reloading the
        // saved context.
        case "Reset":
            BMSoundHelper.Play("button_click", false, 1f);
            board.Initialize ();
            logic.ResetPipeLines ();
            logic.StartLogic ();
            playSceneUI.Refresh ();
            break;
        case "Prev":
            DWATTHelper.endStageEvent(false, 1);
            BMSoundHelper.Play("button_click", false, 1f);
            // Prev stops at the first level and Next at the pack's last level. The end event and click
            // sound fire even when the index does not move.
            if (levelIdx == 0) return;
            levelIdx--;
            StartLevel ();
            break;
        case "Next":
            DWATTHelper.endStageEvent(false, 1);
            BMSoundHelper.Play("button_click", false, 1f);
            if (levelIdx == CurrentPack.levels.Length - 1) return;
            levelIdx++;
            StartLevel ();
            break;
        case "Hint":
            BMSoundHelper.Play("button_click", false, 1f);
            // With no hint in the wallet, the store popup opens and the UI refreshes when it
            // closes. Otherwise a hint is spent only when logic.UseHint reports that it used one.
            if (Wallet.GetItemCount("hint") < 1)
            {
                Scene.ShowPopup("StorePopup", null, delegate (object anyting) {
                    playSceneUI.Refresh();
                });
                break;
            }
            if (logic.UseHint())
                Wallet.Use("hint", 1);

            playSceneUI.Refresh();
            break;
        case "Undo":
            BMSoundHelper.Play("button_back", false, 1f);
            logic.Undo();
            break;
        // Tutorial play returns to the package scene and any other play returns to the current
        // pack's level scene; OnEscape repeats this path.
        case "Back":
            DWATTHelper.endStageEvent(false, 1);
            BMSoundHelper.Play("button_back", false, 1f);
            if (lastSceneName.Equals("MainScene"))
            {
                Scene.ChangeTo("PackageScene", null);
            }
            else
            {
                Scene.ChangeTo("LevelScene", DataContainer<Root>.Data.packs[packIdx]);
            }
            break;
        case "Setting":
			BMSoundHelper.Play("popup", false, 1f);					
			BMSoundHelper.Play("button_click", false, 1f);
			Scene.ShowPopup("PausePopup");
            break;
        default:
            break;
        }
    }

    public void DoDataExchange()
    {

    }

    /// <summary>
    /// Mirrors the Back button, with the same enableBtn gate, so a change to one needs the same
    /// change in the other.
    /// </summary>
    void OnEscape()
    {
        if (!enableBtn)
            return;

        DWATTHelper.endStageEvent(false, 1);
        BMSoundHelper.Play("button_back", false, 1f);
        if (lastSceneName.Equals("MainScene"))
        {
            Scene.ChangeTo("PackageScene", null);
        }
        else
        {
            Scene.ChangeTo("LevelScene", DataContainer<Root>.Data.packs[packIdx]);
        }
    }

    public void ZoomInCircle(Vector3 pos)
    {
        circle.ZoomIn();
    }
    public void ZoomOutCircle(Vector3 pos)
    {
        circle.ZoomOut();
    }
    public void ThickCircle(Vector3 pos)
    {
        circle.Thick();
    }
    /// <summary>
    /// On mouse down over a tile, finds another empty tile with the same ColorIdx and highlights
    /// it. A Logic.tileIndexOnMouse of -1 is treated as no tile.
    /// </summary>
    public void HighlightTile(Vector3 pos)
    {
        if (Logic.tileIndexOnMouse == -1) { return; }

        Tile clickedT = Board.tileList.First(t => t.index == Logic.tileIndexOnMouse);
        if (clickedT == null) { return; }

        Tile highlighted = Board.tileList.First (
            t => t.ColorIdx == clickedT.ColorIdx &&
            t.IsEmpty && t != clickedT );

		if (highlighted != null) 
		{
			highlighting.Show(highlighted);
		}
	}
    /// <summary>
    /// Runs on each press event so that the circle keeps following the pointer.
    /// </summary>
    public void FollowCircle(Vector3 pos)
    {
        circle.FollowMouse();
    }
}

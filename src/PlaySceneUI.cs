/*
 * Redraws the play screen's labels and buttons from PlaySceneHandler's static pack, level and
 * scene state, the handler's CurrentPercent, Logic's move count and undo flag, and the hint count
 * in Wallet. Refresh keeps no state of its own, so the handler calls it freely after level starts,
 * drags, hint use and popups.
 */
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Context;

using System.Linq;
using BMDataStructure.Dictionary;

using Data;
using ProtoBuf;

public class PlaySceneUI : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh levelLabel;
    [SerializeField]
	private tk2dTextMesh sizeLabel;
	[SerializeField]
	private tk2dTextMesh bestLabel;
	[SerializeField]
	private tk2dTextMesh moveLabel;
	[SerializeField]
	private tk2dTextMesh pipeLabel;
    [SerializeField]
	private tk2dSprite prev_sprite_bg;
    [SerializeField]
	private tk2dSprite prev_sprite_icon;
    [SerializeField]
	private tk2dSprite next_sprite_bg;
    [SerializeField]
	private tk2dSprite next_sprite_icon;
    [SerializeField]
	private tk2dSprite undo_sprite_bg;
    [SerializeField]
	private tk2dSprite undo_sprite_icon;
    [SerializeField]
    private GameObject prevBtn;
    [SerializeField]
    private GameObject nextBtn;
    [SerializeField]
    private GameObject undoBtn;
	[SerializeField]
    private GameObject hintPlus;
	[SerializeField]
	private tk2dTextMesh hintCount;
    [SerializeField]
    private PlaySceneHandler playScene;
    [SerializeField]
    private Logic logic;

    public void Refresh()
    {
        Package pack = PlaySceneHandler.CurrentPack;
        Level level = PlaySceneHandler.CurrentLevel;
        int pipePercent = playScene.CurrentPercent;
        int levelIdx = PlaySceneHandler.levelIdx;
        string lastSceneName = PlaySceneHandler.lastSceneName;

        // The label shows moves over MinMoveCount, but its colour is chosen against flows.Length:
        // 6 moves with 5 flows takes the first colour.
        moveLabel.text = "Move: " + Logic.moveCount + "/" + level.MinMoveCount;
        moveLabel.color = Logic.moveCount > level.flows.Length ? new Color32(255, 154, 26, 255) : new Color32(185, 203, 209, 255);
        pipeLabel.text = "Pipe: " + pipePercent + "%";
        levelLabel.text = "LEVEL " + (levelIdx + 1);
        bestLabel.text = "Best: " + level.record.bestMoveCount;

        // A pack whose name contains "art" shows ART in place of the width x height size.
        if (pack.name.Contains("art"))
        {            
			sizeLabel.text = "ART";
        }
        else
        {            
            sizeLabel.text = level.width + "x" + level.height;
        }

		// Shifts the size label right as the level number gains digits: levelIdx 8 shows LEVEL 9
		// at x 5.2, levelIdx 9 shows LEVEL 10 at 5.5, and levelIdx 99 shows LEVEL 100 at 5.8.
		sizeLabel.transform.localPosition = 
			levelIdx < 9 ? new Vector3(5.2f, -1.01f, 0) :
			levelIdx < 99 ? new Vector3(5.5f, -1.01f, 0) :
			new Vector3(5.8f, -1.01f, 0);
		
	    // Prev is greyed out, and its collider is off, only on the first level.
	    prev_sprite_bg.spriteName = levelIdx == 0 ? "btn_small_gray" : "btn_small_white";
	    prevBtn.GetComponent<BoxCollider>().enabled = !(levelIdx == 0);
		bool nextActivated = false;
        // Next works only outside editor play, below the pack's last level, and while levelIdx is
        // at most LastClearedLevelIdx, so Next reaches at most one level past the last cleared
        // one.
        if(lastSceneName.Equals("EditorScene") == false)
		    nextActivated = levelIdx != pack.levels.Length - 1 && levelIdx <= pack.LastClearedLevelIdx;
		next_sprite_bg.spriteName = nextActivated ? "btn_small_white" : "btn_small_gray";
		nextBtn.GetComponent<BoxCollider>().enabled = nextActivated;		
		undo_sprite_bg.spriteName = logic.canUndo ? "btn_small_white" : "btn_small_gray";
		undo_sprite_icon.spriteName = logic.canUndo ? "icon_undo" : "icn_undo_off";
        undoBtn.GetComponent<BoxCollider>().enabled = logic.canUndo;
		// With no hints, the plus icon shows in place of the count.
		bool hasHint = Wallet.GetItemCount("hint") > 0;
		hintPlus.SetActive(!hasHint);
		hintCount.gameObject.SetActive(hasHint);
		hintCount.text = Wallet.GetItemCount("hint").ToString();	
    }
}

/*
 * Runs the main menu. Awake records the first instance in a static field. OnEnterScene hides the
 * editor and A/B test controls and reads the saved tutorial flag. It then shows either the two
 * main buttons or the tutorial button. RefreshUI shows the ad-free button only while that item is
 * not owned. The click handlers play sounds and move to other scenes or popups. The tutorial and
 * skip handlers set the flag first, so later entries show the normal buttons.
 */
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.R2;
using System;
using TMPro;
using UnityEngine;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	[SerializeField]
	private GameObject EditorBtn;

	[SerializeField]
	private GameObject adfreeBtn;

	[SerializeField]
	private GameObject tutoBtn;

	[SerializeField]
	private GameObject[] btns;

	[SerializeField]
	private TextMeshPro ABTestLabel;

	[SerializeField]
	private GameObject ABTestGO;

	public static MainSceneHandler Instance;

	private void Awake()
	{
		// Keeps the first registered instance. Later instances leave the static field unchanged.
		if (Instance == null)
		{
			Instance = GetComponent<MainSceneHandler>();
		}
		Debugger.Assert(Instance != null);
	}

	public void OnEnterScene(object param)
	{
		EditorBtn.SetActive(false);
		ABTestGO.SetActive(false);
		bool tutorialDone = PlayerPrefs.GetInt("TutoDone", 0) == 1;
		if (!tutorialDone)
		{
			DWATTHelper.logEvent("tutorial", "open");
		}
		// Expects at least two entries in btns. Both are shown only once the tutorial is done.
		btns[0].SetActive(tutorialDone);
		btns[1].SetActive(tutorialDone);
		tutoBtn.SetActive(!tutorialDone);
		RefreshUI();
	}

	public void RefreshUI()
	{
		adfreeBtn.SetActive(Wallet.GetItemCount("adfree") < 1);
		ABTestLabel.text = PlayerPrefs.GetString("DataSet", "NONE");
	}

	public void OnLeaveScene()
	{
	}

	public void DoDataExchange()
	{
	}

	private void OnClickPlay()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		// The saved vector's x and y are truncated to ints and passed on with the caller's name.
		Vector2 lastSaved = SaveDataHandler.LoadLastSaved();
		Scene.ChangeTo("PackageScene", new object[]
		{
			(int)lastSaved.x,
			(int)lastSaved.y,
			"mainScene"
		});
	}

	private void OnClickEditor()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		Scene.ChangeTo("EditorScene", null);
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button_back", false, 1f);
		NoticeInfo param = new NoticeInfo("Are you Sure?", "Wait, don't leave!\nYou can fill more pipes!", true, string.Empty, "Quit", "Stay!");
		// Only the "yes" answer quits. "x", "no", any other string and a non-string result all
		// leave the app running.
		Scene.ShowPopup("NoticePopup", param, delegate(object result)
		{
			BMSoundHelper.Play("popup", false, 1f);
			string answer = result as string;
			if (answer != null)
			{
				if (answer == "x")
				{
					return;
				}
				if (answer == "yes")
				{
					Application.Quit();
					return;
				}
				if (answer != "no")
				{
					return;
				}
			}
		});
	}

	private void OnClickSetting()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		BMSoundHelper.Play("popup", false, 1f);
		Scene.ShowPopup("SettingPopup", null, null);
	}

	private void OnClickShop()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		BMSoundHelper.Play("popup", false, 1f);
		Scene.ShowPopup("StorePopup", null, null);
	}

	private void OnClickAdfree()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		ShopItem item = Context.UncleBill.GetShopItemByID("adfree");
		Debugger.Assert(item != null, "shopitem not found : adfree");
		// The scene stays locked until the store's callback runs, and that callback unlocks it
		// whether or not the purchase succeeded.
		Scene.Lock("Loading");
		StoreService.ProcessBuyItem(item, delegate(bool success)
		{
			if (success)
			{
				// A successful purchase stops ads and hides any visible banner. RefreshUI then
				// hides the ad-free button.
				Context.AdManager.Stop();
				if (BannerAnchor.BannerActive)
				{
					BannerAnchor.BannerActive = false;
				}
			}
			RefreshUI();
			Scene.Unlock();
		});
	}

	private void OnClickTutorial()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		DWATTHelper.logEvent("tutorial", "open");
		// The flag is saved before leaving, so the tutorial counts as done even if play is
		// abandoned.
		PlayerPrefs.SetInt("TutoDone", 1);
		PlayerPrefs.Save();
		Scene.ChangeTo("PlayScene", new object[]
		{
			0,
			0,
			"MainScene"
		});
	}

	private void OnClickSkip()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		DWATTHelper.logEvent("tutorial", "skip");
		PlayerPrefs.SetInt("TutoDone", 1);
		PlayerPrefs.Save();
		// Re-running entry with the flag now set swaps the tutorial button for the main buttons;
		// the null parameter is not read.
		OnEnterScene(null);
	}

	private void OnClickABTest()
	{
		string dataSet = PlayerPrefs.GetString("DataSet", "NONE");
		// "A" switches to "B". Any other value, including "B" and the "NONE" default, switches to
		// "A".
		string nextSet = (!dataSet.Equals("A")) ? "A" : "B";
		DataContainer<Data.Root>.SetPostfix(nextSet);
		PlayerPrefs.SetString("DataSet", nextSet);
		PlayerPrefs.Save();
		RefreshUI();
	}
}

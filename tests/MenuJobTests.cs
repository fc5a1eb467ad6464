/*
 * Tests launch the game through a Session and send commands as a player would, then check the
 * screen text that comes back, where entry 0 is the launch screen and entry i follows command i.
 * Seed writes saved progress into the session's prefs file before a Run, so that launch starts
 * with it. Logged turns on logging through an environment variable for one Run and removes it
 * afterwards. Board cuts the board section out of a screen so two boards can be compared. Running
 * the same Session again acts as a new launch with the saved state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The menu jobs (start, packs, levels, pause, settings, store, ad-free, daily reward, back key, A/B)
/// driven through the console host as a player would.
/// </summary>
public class MenuJobTests
{
	const string Play = "send MainSceneHandler OnClickPlay PlayBtn";
	const string Shop = "send MainSceneHandler OnClickShop ShopBtn";
	const string Basic = "send PackageButton#0 OnClickPackageButton";
	const string Pause = "send PlaySceneHandler OnClick Setting";
	const string Prev = "send PlaySceneHandler OnClick Prev";

	static string Level(int idx)
	{
		return "send LevelPage OnClickLevel level_" + idx;
	}

	static string Settings(string button)
	{
		return "send SettingPopupHandler OnClick " + button;
	}

	/// <summary>
	/// Saved progress the player already has, as PlayerPrefs lines.
	/// </summary>
	static void Seed(Session s, params string[] lines)
	{
		// Each line holds tab-separated fields and gets its own newline. The text is appended, so
		// Seed must come before the Run that should read it, and repeated calls add to what is
		// already there.
		File.AppendAllText(s.PrefsFile, string.Join("", lines.Select(l => l + "\n")));
	}

	/// <summary>
	/// A launch that also prints what the stand-ins log (store, share, sounds).
	/// </summary>
	static string[] Logged(Session s, params string[] commands)
	{
		// The variable is process-wide. The finally block removes it by setting null even if Run
		// throws, so later runs do not log.
		Environment.SetEnvironmentVariable("PIPES_LOG", "1");
		try
		{
			return s.Run(commands);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PIPES_LOG", null);
		}
	}

	static string Board(string screen)
	{
		// If the screen has no board, the assert fails and prints that screen.
		int at = screen.IndexOf("board ");
		Assert.True(at >= 0, "no board on the screen:\n" + screen);
		// The board ends where the next line opens a bracketed section, or at the end of the
		// screen.
		int end = screen.IndexOf("\n[", at);
		return end < 0 ? screen.Substring(at) : screen.Substring(at, end - at);
	}

	[Fact]
	public void StartShowsMainSceneThenDailyRewardFromSecondLaunch()
	{
		using (var s = new Session())
		{
			// A fresh session shows TutorialBtn instead of PlayBtn until the skip.
			string[] first = s.Run("send MainSceneHandler OnClickSkip SkipBtn");
			Assert.Contains("scene: MainScene\npopups: (none)\n", first[0]);
			Assert.Contains("* TutorialBtn", first[0]);
			Assert.DoesNotContain("* PlayBtn", first[0]);
			Assert.Contains("* PlayBtn", first[1]);
			Assert.DoesNotContain("* TutorialBtn", first[1]);

			// A second launch with no commands, checked only for its opening popup.
			string[] second = s.Run();
			Assert.Contains("scene: MainScene\npopups: DailyRewardPopup\n", second[0]);
		}
	}

	[Fact]
	public void PackagesByCategoryWithProgressLocksAndNotice()
	{
		using (var s = new Session())
		{
			// One cleared level, level 30 of basic, is enough for progress 1/32. Square needs 3
			// clears, so it shows 2 still needed.
			Seed(s, "i\tTutoDone\t1", "i\tbasic_30_clear\t1");
			string[] sc = s.Run(Play, "send PackageButton#1 OnClickPackageButton", "send NoticePopupHandler OnClick OKBtn",
				"send PackageSceneHandler OnClickArrowRight ArrowRight", "send PackageSceneHandler OnClickArrowRight ArrowRight",
				"send PackageSceneHandler OnClickArrowLeft ArrowLeft", "send PackageSceneHandler OnClickArrowLeft ArrowLeft", Basic);
			Assert.Contains("scene: PackageScene", sc[1]);
			Assert.Contains("titleLabel: BASIC", sc[1]);
			Assert.DoesNotContain("* ArrowLeft", sc[1]);
			Assert.Contains("* PackageButton#0: Basic | Small boards to warm up | 1/32\n", sc[1]);
			Assert.Contains("* PackageButton#1: Square | Bigger square boards | 2\n", sc[1]);
			Assert.Contains("popups: NoticePopup", sc[2]);
			Assert.Contains("contents: Clear 3 levels to open this pack!", sc[2]);
			Assert.Contains("popups: (none)", sc[3]);
			Assert.Contains("titleLabel: ADVANCED", sc[4]);
			Assert.Contains("* PackageButton#1: Master | 7x7 boards for masters | key\n", sc[4]);
			Assert.Contains("titleLabel: ART", sc[5]);
			Assert.DoesNotContain("* ArrowRight", sc[5]);
			Assert.Contains("titleLabel: ADVANCED", sc[6]);
			Assert.Contains("titleLabel: BASIC", sc[7]);
			Assert.Contains("scene: LevelScene", sc[8]);
			Assert.Contains("titleLabel: Basic", sc[8]);
		}
	}

	[Fact]
	public void LevelPagesOpenAfterLastClearAndLevelOpensPlay()
	{
		using (var s = new Session())
		{
			// The seeded clear is level_29, shown as 30, so the list opens on the page after it:
			// levels 31 and 32.
			Seed(s, "i\tTutoDone\t1", "i\tbasic_30_clear\t1");
			string[] sc = s.Run(Play, Basic, "send LevelSceneHandler OnClickArrowLeft ArrowLeft", Level(1),
				"send PlaySceneHandler OnClick Back");
			// Level index 29 is cleared: the second page (levels 31, 32) opens.
			Assert.Contains("titleLabel: Basic", sc[2]);
			Assert.Contains("* ArrowLeft\n", sc[2]);
			Assert.DoesNotContain("* ArrowRight", sc[2]);
			Assert.Contains("* level_30: 31\n* level_31: 32\n", sc[2]);
			Assert.DoesNotContain("level_0", sc[2]);
			Assert.Contains("* ArrowRight\n", sc[3]);
			Assert.Contains("* level_0: 1\n", sc[3]);
			Assert.Contains("* level_29: 30 | clear\n", sc[3]);
			Assert.DoesNotContain("level_30", sc[3]);
			Assert.Contains("scene: PlayScene", sc[4]);
			Assert.Contains("levelLabel: LEVEL 2", sc[4]);
			// Back from the level, the list shows its levels again.
			Assert.Contains("scene: LevelScene", sc[5]);
			Assert.Contains("* level_30: 31\n", sc[5]);
		}
	}

	[Fact]
	public void PauseResumesGoesToMainOrOpensSettings()
	{
		using (var s = new Session())
		{
			Seed(s, "i\tTutoDone\t1");
			// Indexes: 4 is after Pause, 5 after Resume, 7 after SettingBtn, 8 after closing
			// settings, 10 after MainBtn.
			string[] sc = s.Run(Play, Basic, Level(0), Pause, "send PausePopupHandler OnClick ResumeBtn",
				Pause, "send PausePopupHandler OnClick SettingBtn", Settings("btn_x"), Pause, "send PausePopupHandler OnClick MainBtn");
			Assert.Contains("scene: PlayScene\npopups: PausePopup\n", sc[4]);
			Assert.Contains("* ResumeBtn", sc[4]);
			Assert.Contains("scene: PlayScene\npopups: (none)\n", sc[5]);
			Assert.Contains("scene: PlayScene\npopups: SettingPopup\n", sc[7]);
			Assert.Contains("popups: (none)", sc[8]);
			Assert.Contains("scene: MainScene\npopups: (none)\n", sc[10]);
		}
	}

	[Fact]
	public void SettingsTogglesPersistAndButtonsAct()
	{
		using (var s = new Session())
		{
			string[] sc = Logged(s, "send MainSceneHandler OnClickSetting SettingBtn", Settings("SFXBtn"), Settings("BGMBtn"),
				Settings("NotiBtn"), Settings("ContactBtn"), Settings("RateBtn"), Settings("PrivatePolicy"), Settings("TutoBtn"));
			Assert.Contains("* SFXBtn <icn_sfx>\n* BGMBtn <icn_sound>\n* NotiBtn <icn_noti>\n", sc[1]);
			Assert.Contains("* SFXBtn <icn_sfx_off>\n* BGMBtn <icn_sound>\n", sc[2]);
			Assert.Contains("* BGMBtn <icn_sound_off>\n", sc[3]);
			Assert.Contains("* NotiBtn <icon_noti_off>\n", sc[4]);
			Assert.Contains("Share.SendFeedback", sc[5]);
			Assert.Contains("UncleBill.OpenStore", sc[6]);
			Assert.Contains("Share.ShowPrivacyPolicyNotice", sc[7]);
			// Effects are off: the clicks make no sound.
			Assert.DoesNotContain("[sound]", sc[7]);
			Assert.Contains("scene: PlayScene\npopups: (none)\n", sc[8]);
			Assert.Contains("desc: Connect the same color of pipe", sc[8]);

			string[] again = s.Run("send MainSceneHandler OnClickSetting SettingBtn");
			// The next launch still shows all three toggles off, so the settings were saved.
			Assert.Contains("* SFXBtn <icn_sfx_off>\n* BGMBtn <icn_sound_off>\n* NotiBtn <icon_noti_off>\n", again[1]);
		}
	}

	[Fact]
	public void StoreShowsHintsAndGrantsNothingUnpaid()
	{
		using (var s = new Session())
		{
			// The wallet starts with 3 hints, so any rise would show a grant.
			Seed(s, "i\tTutoDone\t1", "i\twallet_hint\t3");
			string[] sc = Logged(s, Shop, "send StorePopupHandler OnClickBuyItem hint5",
				"send StorePopupHandler OnClickRestore RestoreBtn", "send StorePopupHandler OnClickBtn_X btn_x", Shop);
			Assert.Contains("popups: StorePopup", sc[1]);
			Assert.Contains("hintNumLabel: 3\n", sc[1]);
			Assert.Contains("StoreService.ProcessBuyItem hint5: not paid", sc[2]);
			Assert.Contains("popups: StorePopup", sc[2]);
			Assert.Contains("hintNumLabel: 3\n", sc[2]);
			Assert.Contains("UncleBill.RestoreAllPurchases", sc[3]);
			Assert.Contains("hintNumLabel: 3\n", sc[3]);
			Assert.Contains("* adfree", sc[3]);
			// Unlocked again: the close button answers.
			Assert.Contains("popups: (none)", sc[4]);
			Assert.Contains("hintNumLabel: 3\n", sc[5]);
		}
	}

	[Fact]
	public void AdfreeUnpaidKeepsTheButton()
	{
		using (var s = new Session())
		{
			Seed(s, "i\tTutoDone\t1");
			string[] sc = Logged(s, "send MainSceneHandler OnClickAdfree AdfreeBtn", Play);
			Assert.Contains("StoreService.ProcessBuyItem adfree: not paid", sc[1]);
			Assert.Contains("* AdfreeBtn", sc[1]);
			Assert.Contains("scene: PackageScene", sc[2]);
		}
	}

	[Fact]
	public void DailyRewardGivesTheDaysHintsMarksAndCloses()
	{
		using (var s = new Session())
		{
			// Fifth day of the week: two hints.
			string start = DateTime.Today.AddDays(-4).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
			// The date is written with the invariant culture, so the separators are always "/"
			// whatever the machine's culture. Four days ago makes today the fifth day.
			Seed(s, "i\tTutoDone\t1", "i\tPriveLio.Platform.FirstRunDone\t1", "s\tdailyRewardStartDate\t" + start);
			string[] sc = s.Run("send DailyRewardPopupHandler OnClickGet GetBtn", "wait 4", Shop);
			string popup = sc[0].Substring(sc[0].IndexOf("[DailyRewardPopup]"));
			Assert.Equal(7, popup.Split('\n').Count(l => l.StartsWith("  title: ")));
			Assert.Contains("title: Day4\n  numLabel: 1\n  title: Today\n  title: Day6\n", popup);
			Assert.Contains("title: Today\n  check: got\n", sc[1]);
			Assert.Contains("* GetBtn (off)", sc[1]);
			Assert.Contains("popups: (none)", sc[2]);
			Assert.Contains("hintNumLabel: 2\n", sc[3]);

			// Launching again on the same day shows no reward popup.
			Assert.Contains("popups: (none)", s.Run()[0]);
		}
	}

	[Fact]
	public void BackKeyGoesBackAndAsksBeforeQuitting()
	{
		using (var s = new Session())
		{
			Seed(s, "i\tTutoDone\t1");
			// Indexes: 5 is after the first back closes pause, 6 to 8 step back to Level, Package
			// and Main scenes, 9 asks before quitting, 10 is after No, 11 asks again, 12 is after
			// Yes.
			string[] sc = s.Run(Play, Basic, Level(0), Pause, "back", "back", "back", "back", "back",
				"send NoticePopupHandler OnClick NoBtn", "back", "send NoticePopupHandler OnClick YesBtn", "back");
			Assert.Contains("scene: PlayScene\npopups: (none)\n", sc[5]);
			Assert.Contains("scene: LevelScene", sc[6]);
			Assert.Contains("scene: PackageScene", sc[7]);
			Assert.Contains("scene: MainScene\npopups: (none)\n", sc[8]);
			Assert.Contains("scene: MainScene\npopups: NoticePopup\n", sc[9]);
			Assert.Contains("title: Are you Sure?", sc[9]);
			Assert.Contains("scene: MainScene\npopups: (none)\n", sc[10]);
			Assert.DoesNotContain("(the game quit)", sc[10]);
			Assert.Contains("popups: NoticePopup", sc[11]);
			// Yes ends the program: the last back is never read.
			Assert.Equal(13, sc.Length);
			Assert.EndsWith("(the game quit)\n", sc[12]);
		}
		// During a clear's band the back key is ignored: the clear popup comes and the next level's
		// buttons act.
		using (var s = new Session())
		{
			Seed(s, "i\tTutoDone\t1");
			// The two moves solve basic level 1. Index 15 is right after the back key, 16 after
			// the one-second wait.
			string[] sc = s.Run(Play, Basic, Level(0), "down 0", "drag 1", "drag 2", "up", "down 3", "drag 6", "drag 7",
				"drag 4", "drag 5", "drag 8", "up", "back", "wait 1", "send ClearPopupHandler OnClick btn_next",
				"send PlaySceneHandler OnClick Back");
			Assert.Contains("scene: PlayScene\npopups: (none)\n", sc[15]);
			Assert.Contains("popups: ClearPopup\n", sc[16]);
			Assert.Contains("levelLabel: LEVEL 2\n", sc[17]);
			Assert.Contains("scene: LevelScene", sc[18]);
		}
	}

	[Fact]
	public void ABButtonSwitchesDataSetLabelAndLevels()
	{
		using (var s = new Session())
		{
			Seed(s, "i\tTutoDone\t1");
			string[] b = s.Run("send MainSceneHandler OnClickABTest ABTestBtn", Play, Basic, Level(1), Prev);
			Assert.Contains("* ABTestBtn: A\n", b[0]);
			Assert.Contains("* ABTestBtn: B\n", b[1]);
			// The second launch keeps set B; the daily reward popup is closed first.
			string[] a = s.Run("back", "send MainSceneHandler OnClickABTest ABTestBtn", Play, Basic, Level(1), Prev);
			Assert.Contains("* ABTestBtn: B\n", a[0]);
			Assert.Contains("* ABTestBtn: A\n", a[2]);
			// Set B swaps the first two basic levels.
			Assert.Equal(Board(a[5]), Board(b[5]));
			Assert.Equal(Board(a[6]), Board(b[4]));
			Assert.NotEqual(Board(a[5]), Board(a[6]));
		}
	}
}

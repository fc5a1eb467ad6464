using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The play jobs, played through the console host: the tutorial, drawing pipes, undo, reset,
/// hint and the previous / next level buttons.
/// </summary>
public class PlayJobTests
{
	const string Skip = "send MainSceneHandler OnClickSkip";
	const string Undo = "send PlaySceneHandler OnClick Undo";
	const string Hint = "send PlaySceneHandler OnClick Hint";
	const string Next = "send PlaySceneHandler OnClick Next";
	const string Prev = "send PlaySceneHandler OnClick Prev";

	// Pack 3 "wall", level 1: walls over tiles 2, 3 and 7, a block on 13.
	//   20 A . D . .
	//   15 . D B C .
	//   10 . . . # C
	//    5 . . . . B
	//    0 . . . . A
	static readonly string[] ToWall = { Skip, "send MainSceneHandler OnClickPlay", "send PackageSceneHandler OnClickArrowRight",
		"send PackageButton#0 OnClickPackageButton", "send LevelPage OnClickLevel level_0" };

	/// <summary>
	/// A finger pressed on the first tile, dragged to each corner in turn and lifted.
	/// </summary>
	static string[] Line(params int[] corners)
	{
		return new[] { "down " + corners[0] }.Concat(corners.Skip(1).Select(c => "drag " + c)).Concat(new[] { "up" }).ToArray();
	}

	static string[] Join(params string[][] parts)
	{
		return parts.SelectMany(p => p).ToArray();
	}

	/// <summary>
	/// Opens the wall level on a fresh player; [0] is the level, [i] the screen after move i.
	/// </summary>
	static string[] Wall(Session s, params string[] moves)
	{
		return s.Run(ToWall.Concat(moves).ToArray()).Skip(ToWall.Length).ToArray();
	}

	static string Board(string screen)
	{
		return screen.Substring(screen.IndexOf("board "));
	}

	[Fact]
	public void TutorialPlaysTwoLevelsThenMainScene_SkipShowsTheNormalButtons()
	{
		using (var s = new Session())
		{
			string[] screens = s.Run(Join(new[] { "send MainSceneHandler OnClickTutorial" },
				Line(16, 18), Line(15, 20, 24, 19), Line(10, 0, 4, 14), Line(6, 8, 13, 11), new[] { "wait 2" },
				Line(0, 20, 24), Line(1, 4, 19, 16), Line(6, 8, 13, 11), new[] { "wait 2" }));
			Assert.Contains("* TutorialBtn", screens[0]);
			Assert.Contains("desc: Connect the same color of pipe", screens[1]);
			Assert.Contains("  15 B A . A B", screens[1]);
			Assert.DoesNotContain("* Reset", screens[1]);
			Assert.Contains("desc: Fill up all the blanks!", screens[20]);
			Assert.Contains("   0 A B . . .", screens[20]);
			Assert.Contains("scene: MainScene", screens[35]);
			Assert.Contains("* PlayBtn", screens[35]);
			Assert.DoesNotContain("* TutorialBtn", screens[35]);
		}
		using (var s = new Session())
		{
			string[] screens = s.Run(Skip);
			Assert.Contains("* PlayBtn", screens[1]);
			Assert.Contains("* ShopBtn", screens[1]);
			Assert.DoesNotContain("SkipBtn", screens[1]);
			Assert.DoesNotContain("* TutorialBtn", s.Run()[0]);
		}
	}

	[Fact]
	public void PipesFollowStopAtWallsBlocksHolesCutAndGiveBackJoinAndRouteOnDoubleTap()
	{
		using (var s = new Session())
		{
			string[] screens = Wall(s, "down 4", "drag 3", "drag 8", "drag 0", "drag 15", "up",
				"down 9", "drag 8", "drag 23", "drag 5", "drag 11", "drag 16", "up",
				"down 22", "up", "down 22", "up", "down 18", "drag 19", "up", "wait 1", "down 19", "drag 24", "up");
			Assert.Contains("   0 . . . a A", screens[2]);
			Assert.Equal(Board(screens[2]), Board(screens[3]));
			Assert.Contains("   0 a a a a A", screens[4]);
			Assert.Contains("  15 a D B C .", screens[5]);
			Assert.Contains("Pipe: 33%", screens[5]);
			Assert.Contains("Move: 1/4", screens[6]);
			Assert.Contains("Pipe: 37%", screens[6]);
			// The block on 13 stops B at 8; B cuts A on 5, and gives it back when it turns to 11.
			Assert.Contains("   5 a . . b B", screens[8]);
			Assert.Equal(Board(screens[8]), Board(screens[9]));
			Assert.Contains("   5 b b b b B", screens[10]);
			Assert.Contains("  10 . . . # C", screens[10]);
			Assert.Contains("   5 a b b b B", screens[11]);
			Assert.Contains("  10 a b . # C", screens[11]);
			Assert.Equal(Board(screens[11]), Board(screens[12]));
			Assert.Contains("Move: 2/4", screens[13]);
			Assert.Contains("  20 A d D . .", screens[16]);
			Assert.Contains("Pipe: 70%", screens[17]);
			// After a wait, a press on a pipe's end carries it on instead of routing it.
			Assert.Contains("  20 A d D . c\n  15 a D B C c\n", screens[23]);
		}
	}

	[Fact]
	public void UndoReturnsTheCutPipeAndTheMoveCount()
	{
		using (var s = new Session())
		{
			string[] screens = Wall(s, Join(Line(4, 0, 20), Line(9, 5), new[] { Undo }));
			Assert.Contains("Move: 2/4", screens[7]);
			Assert.Contains("   5 b b b b B", screens[7]);
			Assert.Contains("  10 . . . # C", screens[7]);
			Assert.Equal(Board(screens[4]), Board(screens[8]));
			Assert.Contains("Move: 1/4", screens[8]);
			Assert.Contains("* Undo <btn_small_gray> (off)", screens[8]);
		}
	}

	[Fact]
	public void ResetEmptiesTheBoardAndTheCounters()
	{
		using (var s = new Session())
		{
			string[] screens = Wall(s, Join(Line(4, 0, 20), Line(9, 6, 11), new[] { "send PlaySceneHandler OnClick Reset" }));
			Assert.Contains("Move: 2/4", screens[8]);
			Assert.Equal(Board(screens[0]), Board(screens[9]));
			Assert.Contains("Move: 0/4", screens[9]);
			Assert.Contains("Pipe: 0%", screens[9]);
			Assert.Contains("* Undo <btn_small_gray> (off)", screens[9]);
		}
	}

	[Fact]
	public void HintCompletesTheFirstUnsolvedColourAndSpendsOne_NoneLeftOpensTheStore()
	{
		using (var s = new Session())
		{
			s.Run(Skip);
			// The second launch's daily reward gives one hint.
			string[] screens = s.Run(Join(new[] { "send DailyRewardPopupHandler OnClickGet", "wait 5" }, ToWall.Skip(1).ToArray(),
				Line(4, 0, 20), new[] { Hint, Hint }));
			Assert.Contains("* Hint: 1", screens[6]);
			Assert.Contains("Move: 1/4", screens[10]);
			Assert.Contains("   5 a b b b B", screens[11]);
			Assert.Contains("  10 a b b # C", screens[11]);
			Assert.Contains("Move: 2/4", screens[11]);
			Assert.Contains("* Hint: +", screens[11]);
			Assert.Contains("popups: (none)", screens[11]);
			Assert.Contains("popups: StorePopup", screens[12]);
		}
		using (var s = new Session())
		{
			// Pipe b runs through a's path to its own hole; the hint for a cuts it at tile 10, and its
			// tail (6 to 9) is emptied, so the level does not clear.
			File.AppendAllText(s.PrefsFile, "i\twallet_hint\t1\n");
			string[] screens = s.Run(Join(ToWall, Line(14, 24, 23, 18), Line(16, 21, 22), Line(17, 12, 10, 5, 9), new[] { Hint, "wait 2" }));
			Assert.Contains("   5 a . . . B", screens[screens.Length - 2]);
			Assert.Contains("Pipe: 83%", screens[screens.Length - 2]);
			Assert.Contains("popups: (none)", screens[screens.Length - 1]);
		}
	}

	[Fact]
	public void PrevGoesBack_NextOnlyUpToTheLastClearedLevel_NotOnTheLastLevel()
	{
		using (var s = new Session())
		{
			// Basic pack, level 25 (index 24), solved, then replayed.
			string[] screens = s.Run(Join(new[] { Skip, "send MainSceneHandler OnClickPlay", "send PackageButton#0 OnClickPackageButton",
				"send LevelPage OnClickLevel level_24" }, Line(4, 24, 21), Line(20, 15, 18, 13, 12), Line(10, 11, 6, 7), Line(5, 0, 3, 8),
				new[] { "wait 2", "send ClearPopupHandler OnClick btn_replay", Next, Prev }));
			Assert.Contains("levelLabel: LEVEL 25", screens[4]);
			Assert.Contains("* Next <btn_small_gray> (off)", screens[4]);
			Assert.Contains("popups: ClearPopup", screens[25]);
			Assert.Contains("* Next <btn_small_white>", screens[26]);
			Assert.Contains("levelLabel: LEVEL 26", screens[27]);
			Assert.Contains("* Next <btn_small_gray> (off)", screens[27]);
			Assert.Contains("levelLabel: LEVEL 25", screens[28]);

			screens = s.Run("send DailyRewardPopupHandler OnClickX", "send MainSceneHandler OnClickPlay", "send PackageButton#0 OnClickPackageButton",
				"send LevelSceneHandler OnClickArrowRight", "send LevelPage OnClickLevel level_31", Next);
			Assert.Contains("levelLabel: LEVEL 32", screens[5]);
			Assert.Contains("* Next <btn_small_gray> (off)", screens[5]);
			Assert.Contains("levelLabel: LEVEL 32", screens[6]);
		}
	}
}

/*
 * Each test builds one list of console commands from Start, Restart, Solve, ThreeMoves and Add,
 * runs them with Session.Run, and checks the text of chosen screens. Add returns the index of the
 * screen that follows the commands just added, so a test records that index at each point it wants
 * to check. A second Run on the same Session is a new launch that reads the progress the first one
 * saved. Solve answers levels from data set A, loaded once into a shared static field. The last
 * test uses World and EngineLoop directly, with Draw replaying Solve's presses and Named finding
 * objects by name.
 */
using System.Collections.Generic;
using System.IO;
using Data;
using UnityEngine;
using Xunit;

/// <summary>
/// What follows a cleared level (clear popup, unlock, gift, art level, video for a
/// hint), played through the console host as a player would.
/// </summary>
public class ClearJobTests
{
	/// <summary>
	/// Shared by every test in the class once the first Solve has loaded it; later calls reuse it.
	/// </summary>
	static Root data;

	/// <summary>
	/// The presses that draw every flow of a level of data set A, one move a flow.
	/// </summary>
	static List<string> Solve(int pack, int level)
	{
		if (data == null)
		{
			// Only Root_A.bytes is read, so Solve's presses fit set A boards and not set B.
			using (FileStream stream = File.OpenRead(Path.Combine(DataContainer<Root>.Folder, "Root_A.bytes")))
				data = (Root)new DataBuilder().Deserialize(stream, null, typeof(Root));
		}
		Level l = data.packs[pack].levels[level];
		List<string> commands = new List<string>();
		// Each flow is expanded by TileUtil.GetFullFlow, using the board width, into the tiles to
		// press. The first tile becomes "down", the rest "drag", and an "up" ends the move, so a
		// level with two flows is solved in two moves.
		foreach (byte[] flow in l.flows)
		{
			List<byte> full = TileUtil.GetFullFlow(flow, l.width);
			for (int i = 0; i < full.Count; i++)
				commands.Add((i == 0 ? "down " : "drag ") + full[i]);
			commands.Add("up");
		}
		return commands;
	}

	/// <summary>
	/// Adds commands (strings or lists of them) and gives the index of the screen after the last.
	/// </summary>
	static int Add(List<string> commands, params object[] items)
	{
		foreach (object item in items)
		{
			// Any item that is neither a string nor an IEnumerable<string> throws
			// InvalidCastException at the cast below.
			if (item is string)
				commands.Add((string)item);
			else
				commands.AddRange((IEnumerable<string>)item);
		}
		// The count works as a screen index because screens[0] comes before any command. For
		// example, Start's two commands plus Basic make 3, and screens[3] is the screen after the
		// pack button.
		return commands.Count;
	}

	static string Popups(string screen)
	{
		// "popups: " has 8 characters, so at points to the start of the popup list, which runs to
		// the end of that line.
		int at = screen.IndexOf("popups: ") + 8;
		return screen.Substring(at, screen.IndexOf('\n', at) - at);
	}

	const string Basic = "send PackageButton#0 OnClickPackageButton";

	static List<string> Start()
	{
		return new List<string> { "send MainSceneHandler OnClickSkip", "send MainSceneHandler OnClickPlay" };
	}

	/// <summary>
	/// A second launch: the daily reward popup closed, then Play and the basic pack.
	/// </summary>
	static List<string> Restart()
	{
		// From the second launch on, the daily reward popup is open at start, so it is closed
		// before Play.
		return new List<string> { "send DailyRewardPopupHandler OnClickX", "send MainSceneHandler OnClickPlay", Basic };
	}

	/// <summary>
	/// Basic level 1 (index 0) in three moves, one over its minimum: flow b in two moves around flow a.
	/// </summary>
	static List<string> ThreeMoves()
	{
		// The first move goes from tile 8 to 7. The first six presses of the solution follow, then
		// a move through 7, 6 and 3. The clear counts 3 moves against a minimum of 2.
		List<string> commands = new List<string> { "down 8", "drag 7", "up" };
		Add(commands, Solve(1, 0).GetRange(0, 6), "down 7", "drag 6", "drag 3", "up");
		return commands;
	}

	[Fact]
	public void ClearShowsPopupWhoseButtonsActAndSavesTheClearAndBestMoves()
	{
		using (Session s = new Session())
		{
			List<string> c = Start();
			Add(c, Basic, "send LevelPage OnClickLevel level_0");
			int filled = Add(c, Solve(1, 0));
			// One second lets the clear band finish; before that, no popup is shown.
			int popup = Add(c, "wait 1");
			int replay = Add(c, "send ClearPopupHandler OnClick btn_replay");
			int worse = Add(c, ThreeMoves(), "wait 1");
			int next = Add(c, "send ClearPopupHandler OnClick btn_next");
			int levels = Add(c, "send PlaySceneHandler OnClick Back");
			Add(c, "send LevelSceneHandler OnClickArrowRight", "send LevelPage OnClickLevel level_31", Solve(1, 31));
			int packClear = Add(c, "wait 1");
			int x = Add(c, "send ClearPopupHandler OnClick btn_x");
			int packs = Add(c, "send LevelSceneHandler OnClickBackButton");
			// Everything runs in a single launch. screens has one entry before the first command
			// and one after each command.
			string[] screens = s.Run(c.ToArray());

			// The band plays first; the popup follows.
			Assert.Equal("(none)", Popups(screens[filled]));
			Assert.Equal("ClearPopup", Popups(screens[popup]));
			Assert.Contains("moveCount: 2\n", screens[popup]);
			Assert.DoesNotContain("packname", screens[popup]);
			// Replay resets the move count to 0 of the minimum 2 and keeps the best of 2.
			Assert.Equal("(none)", Popups(screens[replay]));
			Assert.Contains("moveLabel: Move: 0/2\n", screens[replay]);
			Assert.Contains("bestLabel: Best: 2\n", screens[replay]);
			Assert.Contains("   0 A . A\n", screens[replay]);
			// A worse clear of 3 moves leaves the best at 2.
			Assert.Contains("moveCount: 3\n", screens[worse]);
			Assert.Contains("bestLabel: Best: 2\n", screens[worse]);
			Assert.Equal("(none)", Popups(screens[next]));
			Assert.Contains("levelLabel: LEVEL 2\n", screens[next]);
			Assert.Contains("* level_0: 1 | clear\n", screens[levels]);
			Assert.Contains("* level_1: 2\n", screens[levels]);
			// The last level clears the pack.
			Assert.Contains("packname: basic pack\n", screens[packClear]);
			Assert.Contains("packClearMoves: You cleared with ", screens[packClear]);
			Assert.DoesNotContain("moveCount", screens[packClear]);
			Assert.Contains("scene: LevelScene\n", screens[x]);
			Assert.Contains("* level_31: 32 | clear\n", screens[x]);
			Assert.Contains("* PackageButton#0: Basic | Small boards to warm up | 2/32\n", screens[packs]);

			// A restart keeps it all.
			c = Restart();
			Add(c, "send LevelSceneHandler OnClickArrowLeft", "send LevelPage OnClickLevel level_0");
			screens = s.Run(c.ToArray());
			Assert.Contains("* PackageButton#0: Basic | Small boards to warm up | 2/32\n", screens[2]);
			Assert.Contains("* level_31: 32 | clear\n", screens[3]);
			Assert.Contains("* level_0: 1 | clear\n", screens[4]);
			Assert.Contains("bestLabel: Best: 2\n", screens[5]);
		}
	}

	[Fact]
	public void ThirdClearOpensSquareAnnouncedOnceAndOfferedToGo()
	{
		using (Session s = new Session())
		{
			List<string> c = Start();
			// Start has two commands, so locked is 2: the package screen after Play. There Square
			// shows 3 while nothing is cleared.
			int locked = c.Count;
			int first = Add(c, Basic, "send LevelPage OnClickLevel level_0", Solve(1, 0), "wait 1");
			Add(c, "send ClearPopupHandler OnClick btn_next");
			Add(c, Solve(1, 1), "wait 1", "send ClearPopupHandler OnClick btn_next", Solve(1, 2));
			// Half a second after the third clear, the clear popup already offers btn_go, but the
			// open popup has not appeared yet.
			int popup = Add(c, "wait 0.5");
			// This close is sent while the open popup is still pending, and the clear popup stays.
			int blocked = Add(c, "send ClearPopupHandler OnClick btn_x");
			int open = Add(c, "wait 1");
			int closed = Add(c, "send PackageOpenPopupHandler OnClick btn_x", "send ClearPopupHandler OnClick btn_next", Solve(1, 3), "wait 1");
			// A further second brings no second open popup, but Square is still offered in the
			// clear popup.
			int again = Add(c, "wait 1");
			int go = Add(c, "send ClearPopupHandler OnClick btn_go");
			int packs = Add(c, "send LevelSceneHandler OnClickBackButton");
			string[] screens = s.Run(c.ToArray());

			Assert.Contains("* PackageButton#1: Square | Bigger square boards | 3\n", screens[locked]);
			// Packs open from the start are not offered.
			Assert.Equal("ClearPopup", Popups(screens[first]));
			Assert.DoesNotContain("btn_go", screens[first]);
			Assert.Equal("ClearPopup", Popups(screens[popup]));
			Assert.Contains("packName: Square Package\n* btn_go\n", screens[popup]);
			// The clear popup's buttons wait for the open popup.
			Assert.Equal("ClearPopup", Popups(screens[blocked]));
			Assert.Equal("ClearPopup, PackageOpenPopup", Popups(screens[open]));
			Assert.Contains("contents: You Collected 3 stars!\\nnow enjoy the Square package!\n", screens[open]);
			Assert.Equal("ClearPopup", Popups(screens[closed]));
			Assert.Equal("ClearPopup", Popups(screens[again]));
			Assert.Contains("packName: Square Package\n", screens[again]);
			Assert.Equal("(none)", Popups(screens[go]));
			Assert.Contains("scene: LevelScene\n", screens[go]);
			Assert.Contains("titleLabel: Square\n", screens[go]);
			// Going to Square through btn_go does not count as playing it: progress reads 0 of 8.
			Assert.Contains("* PackageButton#1: Square | Bigger square boards | 0/8\n", screens[packs]);

			// Announced once, also after a restart; offered until a Square level is played.
			c = Restart();
			// After the restart, clearing level index 4 shows only the clear popup, without a new
			// announcement, and Square is still offered.
			int last = Add(c, "send LevelPage OnClickLevel level_4", Solve(1, 4), "wait 2");
			// Opening a Square level and leaving it is what ends the offer, checked at level_5.
			Add(c, "send ClearPopupHandler OnClick btn_x", "send LevelSceneHandler OnClickBackButton",
				"send PackageButton#1 OnClickPackageButton", "send LevelPage OnClickLevel level_0",
				"send PlaySceneHandler OnClick Back", "send LevelSceneHandler OnClickBackButton", Basic);
			int played = Add(c, "send LevelPage OnClickLevel level_5", Solve(1, 5), "wait 2");
			screens = s.Run(c.ToArray());
			Assert.Equal("ClearPopup", Popups(screens[last]));
			Assert.Contains("packName: Square Package\n", screens[last]);
			Assert.Equal("ClearPopup", Popups(screens[played]));
			Assert.DoesNotContain("btn_go", screens[played]);
		}
	}

	[Fact]
	public void GiftAtLevel30GivesOneHintThenClearPopup()
	{
		using (Session s = new Session())
		{
			List<string> c = Start();
			// Level index 29 is level 30, the one with the gift.
			Add(c, Basic, "send LevelPage OnClickLevel level_29", Solve(1, 29));
			int gift = Add(c, "wait 1");
			int tapped = Add(c, "send SpecialLevelClear OnClickGift gift");
			// A second tap on the gift, which is now off, has no effect.
			int twice = Add(c, "send SpecialLevelClear OnClickGift gift");
			int popup = Add(c, "wait 2");
			int replay = Add(c, "send ClearPopupHandler OnClick btn_replay");
			// Replaying and solving the level again leads straight to the clear popup, with no
			// gift.
			int noGift = Add(c, Solve(1, 29), "wait 1");
			string[] screens = s.Run(c.ToArray());

			Assert.Equal("(none)", Popups(screens[gift]));
			Assert.Contains("* gift\n", screens[gift]);
			Assert.Contains("* gift (off)\n", screens[tapped]);
			Assert.Contains("the button does not respond (gift is off)", screens[twice]);
			Assert.Equal("ClearPopup", Popups(screens[popup]));
			// Only one hint after two taps.
			Assert.Contains("* Hint: 1\n", screens[replay]);
			Assert.DoesNotContain("* gift", screens[replay]);
			// A level gives its gift once.
			Assert.Equal("ClearPopup", Popups(screens[noGift]));
			Assert.DoesNotContain("* gift", screens[noGift]);
		}
	}

	[Fact]
	public void ArtLevelPlaysArtClearThenPopupWithArtGauge()
	{
		using (Session s = new Session())
		{
			List<string> c = Start();
			// Two right arrows reach the ART category. Its first package is solved as data pack 5.
			Add(c, "send PackageSceneHandler OnClickArrowRight", "send PackageSceneHandler OnClickArrowRight", "send PackageButton#0 OnClickPackageButton");
			Add(c, "send LevelPage OnClickLevel level_0", Solve(5, 0));
			// The first two seconds show the art effect (sizeLabel ART) without a popup. The next
			// two bring the popup with the gauge at 1 of 20.
			int effect = Add(c, "wait 2");
			int popup = Add(c, "wait 2");
			Add(c, "send ClearPopupHandler OnClick btn_next", Solve(5, 1));
			// A single wait of 5.5 seconds covers both stages for the second art level, after
			// which the gauge reads 2 of 20.
			int second = Add(c, "wait 5.5");
			string[] screens = s.Run(c.ToArray());

			Assert.Contains("sizeLabel: ART\n", screens[effect]);
			Assert.Equal("(none)", Popups(screens[effect]));
			Assert.Equal("ClearPopup", Popups(screens[popup]));
			Assert.Contains("gaugelabel: 1/20\n", screens[popup]);
			Assert.Equal("ClearPopup", Popups(screens[second]));
			Assert.Contains("gaugelabel: 2/20\n", screens[second]);
		}
	}

	[Fact]
	public void WatchButtonGivesHintAfterVideoAndRequestFailedWithoutNetwork()
	{
		using (Session s = new Session())
		{
			List<string> c = Start();
			Add(c, Basic, "send LevelPage OnClickLevel level_0", Solve(1, 0), "wait 1");
			int watched = Add(c, "send ClearPopupHandler OnClick btn_watch");
			int replay = Add(c, "send ClearPopupHandler OnClick btn_replay");
			string[] screens = s.Run(c.ToArray());
			Assert.Equal("ClearPopup", Popups(screens[watched]));
			// After the video, the watch button is gone, and the hint shows once the level is
			// replayed.
			Assert.DoesNotContain("* btn_watch", screens[watched]);
			Assert.Contains("* Hint: 1\n", screens[replay]);

			c = Restart();
			// The network is turned off before the clear, so the video request made by btn_watch
			// fails.
			Add(c, "send LevelPage OnClickLevel level_0", "network off", Solve(1, 0), "wait 1");
			int failed = Add(c, "send ClearPopupHandler OnClick btn_watch");
			replay = Add(c, "send NoticePopupHandler OnClick btn_x", "send ClearPopupHandler OnClick btn_replay");
			screens = s.Run(c.ToArray());
			Assert.Equal("ClearPopup, NoticePopup", Popups(screens[failed]));
			Assert.Contains("title: Request failed\n", screens[failed]);
			// The count is still 1, the hint saved by the first launch, so the failed request gave
			// none.
			Assert.Contains("* Hint: 1\n", screens[replay]);
		}
	}

	[Fact]
	public void PerfectClearOnlyAtMinimumMovesAndBestKeepsTheFewest()
	{
		// No Session here: the world starts fresh in this process, and the saved record is read
		// through DataContainer.
		World.Fresh();
		World.Play(1, 0);
		Draw(Solve(1, 0));
		// Two seconds let the star animation receive its trigger.
		EngineLoop.RunSeconds(2f);
		Animator stars = Named("starAppear").GetComponent<Animator>();
		// Two moves equal the minimum, so the perfect trigger fires and the best badge shows.
		Assert.Equal("PerfectClear", stars.lastTrigger);
		Assert.True(Named("bestBadge").activeSelf);

		Scene.ClosePopup("ClearPopup", "replay");
		Draw(ThreeMoves());
		EngineLoop.RunSeconds(2f);
		// Three moves give the normal trigger and hide the badge, and the stored best stays 2.
		Assert.Equal("NormalClear", stars.lastTrigger);
		Assert.False(Named("bestBadge").activeSelf);
		Assert.Equal(2, DataContainer<Root>.Data.packs[1].levels[0].record.bestMoveCount);
	}

	static void Draw(List<string> commands)
	{
		foreach (string command in commands)
		{
			// "down " and "drag " are both five characters, so Substring(5) gives the tile for
			// either. Both become World.Drag, and only "up" ends a move.
			if (command == "up")
				World.Up();
			else
				World.Drag(int.Parse(command.Substring(5)));
		}
	}

	static GameObject Named(string name)
	{
		// Takes the first object with that name from EngineLoop.AllObjects. It returns null when
		// none matches, and the caller's next member access then throws NullReferenceException.
		foreach (GameObject o in EngineLoop.AllObjects)
			if (o.name == name)
				return o;
		return null;
	}
}

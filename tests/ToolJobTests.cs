/*
 * Checks the tool side of the game: the level editor, the pack text files, the zoom bar, daily
 * reminders, the binary game data and the count label. The editor and pack-file tests drive the
 * console host through Session, where screen i follows command i. The other tests work in-process
 * through World, EngineLoop and reflection. The data tests read the shipped Root_A and Root_B
 * bytes and write them back with DataBuilder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Data;
using Xunit;

/// <summary>
/// The tool jobs: level editor, pack files, zoom bar, daily reminders, game data, count label.
/// </summary>
public class ToolJobTests
{
	const string Editor = "send MainSceneHandler OnClickEditor";

	/// <summary>
	/// Turns one editor tool on, taps a single tile, and turns the tool off again, so that later
	/// drags draw lines. This adds four commands and four screens.
	/// </summary>
	static string[] Tool(string flag, int tile)
	{
		return new[] { "set EditorLogic " + flag + " true", "down " + tile, "up", "set EditorLogic " + flag + " false" };
	}

	/// <summary>
	/// Press, drag through each later tile, release: a path of n tiles adds n + 1 commands.
	/// </summary>
	static string[] Path(params int[] tiles)
	{
		return new[] { "down " + tiles[0] }.Concat(tiles.Skip(1).Select(t => "drag " + t)).Append("up").ToArray();
	}

	/// <summary>
	/// Reads a private instance field by reflection.
	/// </summary>
	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	static object Read(byte[] bytes, Type type)
	{
		return new DataBuilder().Deserialize(new MemoryStream(bytes), null, type);
	}

	static byte[] Write(object value)
	{
		MemoryStream m = new MemoryStream();
		new DataBuilder().Serialize(m, value);
		return m.ToArray();
	}

	/// <summary>
	/// Shipped binary data set, read from data/Root_&lt;set&gt;.bytes next to the test binaries.
	/// </summary>
	static byte[] Shipped(string set)
	{
		return File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "data", "Root_" + set + ".bytes"));
	}

	/// <summary>
	/// Reads the "num" of each element in a JSON array file.
	/// </summary>
	static int[] Nums(string file)
	{
		return JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray().Select(l => l.GetProperty("num").GetInt32()).ToArray();
	}

	[Fact]
	public void EditorDrawsLinesAndTogglesTools()
	{
		using (var s = new Session())
		{
			string[] cmds = new[] { Editor, "send EditorColorBtn#2 OnClick", "send EditorSceneHandler OnClickRemoveLine" }
				.Concat(Path(0, 1, 2)).Concat(Tool("putUpWall", 3)).Concat(Tool("putBlock", 4))
				.Concat(Tool("putRightFrame", 5)).Concat(Tool("putBlock", 4))
				.Append("send EditorColorBtn#4 OnClick").Concat(Path(4, 5)).ToArray();
			// Screens follow commands: sc[10] is the tap of the up-wall tool on 3, sc[14] the
			// block on 4, sc[18] the right frame on 5, and sc[22] the second block tap on 4, which
			// removes it again.
			string[] sc = s.Run(cmds);
			Assert.Contains("scene: EditorScene", sc[1]);
			Assert.Contains("editor board 5x5:\n  20 b b b b b\n  15 B A a A B\n  10 C D d d C\n   5 c D d d c\n   0 c c c c c\n", sc[1]);
			Assert.Contains("message: Line 2 removed", sc[3]);
			Assert.Contains("  10 . D d d .\n   5 . D d d .\n   0 . . . . .\n", sc[3]);
			Assert.Contains("   0 C c C . .\n", sc[7]);
			Assert.Contains("           _\n   0 C c C . .\n", sc[10]);
			Assert.Contains("   0 C c C . #\n", sc[14]);
			Assert.Contains("   5 .:D d d .\n", sc[18]);
			Assert.Contains("   0 C c C . .\n", sc[22]);
			// A side step does not wrap from the end of one row to the start of the next.
			Assert.Contains("   5 .:D d d .\n           _\n   0 C c C . e\n", sc[26]);
		}
	}

	[Fact]
	public void EditorPanelAppliesLevelAndSizeAndPlaysBack()
	{
		using (var s = new Session())
		{
			string[] cmds = new[] { Editor, "set EditorControlPanel packIdx 3", "set EditorControlPanel levelIdx 2", "send EditorControlPanel Apply",
				"set EditorControlPanel width 4", "set EditorControlPanel height 2", "send EditorControlPanel Apply" }
				.Concat(Tool("putUpWall", 5)).Concat(Tool("putUpWall", 1)).Concat(Path(0, 1, 2, 3, 7, 6, 5, 4))
				.Append("send EditorSceneHandler OnClickPlay").Concat(Path(0, 1, 2, 3, 7, 6, 5, 4))
				.Concat(new[] { "set EditorControlPanel width 3", "set EditorControlPanel height 6", "send EditorControlPanel Apply" })
				.Concat(Path(0, 3, 6, 9, 12, 15)).Append("send EditorSceneHandler OnClickPlay").ToArray();
			// sc[4] is the first Apply, which loads pack 3 level 2, and sc[7] the 4x2 resize.
			// sc[10] and sc[14] are the two up-wall taps, sc[24] the drawn path, sc[25] play,
			// sc[34] the end of playing it back, and sc[44] and sc[45] the 3x6 path and its play.
			string[] sc = s.Run(cmds);
			Assert.Contains("editor board 5x5:\n  20 A a c c c\n  15 # a|C D c\n", sc[4]);
			Assert.Contains("message: 4x2", sc[7]);
			Assert.Contains("editor board 4x2:\n   4 . . . .\n   0 . . . .\n", sc[7]);
			// The top row (height 2) takes no up wall, even though the board is 4 wide.
			Assert.Contains("editor board 4x2:\n   4 . . . .\n   0 . . . .\n", sc[10]);
			Assert.Contains("editor board 4x2:\n   4 . . . .\n       _\n   0 . . . .\n", sc[14]);
			// Playing the drawn path through to its end returns to the editor with the same board.
			Assert.Contains("editor board 4x2:\n   4 A a a a\n       _\n   0 A a a a\n", sc[24]);
			Assert.Contains("scene: PlayScene", sc[25]);
			Assert.Contains("board 4x2:\n   4 A . . .\n       _\n   0 A . . .\n", sc[25]);
			Assert.Contains("scene: EditorScene", sc[34]);
			Assert.Contains("editor board 4x2:\n   4 A a a a\n       _\n   0 A a a a\n", sc[34]);
			// A column taller than the board is wide is kept whole, in the editor and in play.
			Assert.Contains("editor board 3x6:\n  15 A . .\n  12 a . .\n", sc[44]);
			Assert.Contains("board 3x6:\n  15 A\n  12 .\n", sc[45]);
		}
	}

	[Fact]
	public void PackFilesSortedAndLowered()
	{
		Level[] levels = ((Root)Read(Shipped("A"), typeof(Root))).packs[3].levels;
		int[] nums = levels.Select(l => l.num).ToArray();
		using (var s = new Session())
		{
			// sort 3 writes new_package.txt sorted by num; minus 3 writes wall_package.txt with
			// each num one lower, in the shipped order.
			string[] sc = s.Run("sort 3", "minus 3");
			string dir = System.IO.Path.Combine(s.Folder, "Assets", "Data", "text");
			Assert.Contains("wrote ", sc[1]);
			Assert.Equal(nums.OrderBy(n => n), Nums(System.IO.Path.Combine(dir, "new_package.txt")));
			Assert.Contains("wrote ", sc[2]);
			Assert.Equal(nums.Select(n => n - 1), Nums(System.IO.Path.Combine(dir, "wall_package.txt")));
			// As JsonFx writes them: byte arrays as numbers, no get-only properties.
			string text = File.ReadAllText(System.IO.Path.Combine(dir, "wall_package.txt"));
			JsonElement flows = JsonDocument.Parse(text).RootElement[0].GetProperty("flows");
			Assert.Equal(levels[0].flows, flows.EnumerateArray().Select(f => f.EnumerateArray().Select(b => b.GetByte()).ToArray()));
			Assert.DoesNotContain("MinMoveCount", text);
			Assert.DoesNotContain("record", text);
		}
	}

	[Fact]
	public void SortLevel_OrdersUnsortedLevelsAndKeepsOrderWhenLowering()
	{
		string cwd = Directory.GetCurrentDirectory();
		// The files are written under the current directory, so the test moves into a temporary
		// folder and moves back in finally.
		string dir = Directory.CreateTempSubdirectory("pipes-sort").FullName;
		try
		{
			Directory.SetCurrentDirectory(dir);
			Directory.CreateDirectory("Assets/Data/text");
			Package pack = new Package { name = "x", levels = new[] { 3, 1, 2 }.Select(n => new Level { num = n }).ToArray() };
			SortLevel.SortByNum(pack);
			Assert.Equal(new[] { 1, 2, 3 }, Nums("Assets/Data/text/new_package.txt"));
			SortLevel.MinusMinusNum(pack);
			// 2, 0, 1 is the given order 3, 1, 2 lowered by one, so sorting left pack.levels as
			// given; the file takes its name from pack.name.
			Assert.Equal(new[] { 2, 0, 1 }, Nums("Assets/Data/text/x_package.txt"));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void ZoomBarResetsOnEntryAndMapsPointerTo3To15()
	{
		World.Fresh();
		TopOverlayHandler bar = EngineLoop.AllObjects.Select(g => g.GetComponent<TopOverlayHandler>()).First(h => h != null);
		tk2dCamera cam = Field<tk2dCamera>(bar, "playSceneCam");
		// Sets a zoom far from the default so that entering a level must reset it to 3.
		cam.ZoomFactor = 10f;
		World.Play(1, 0);
		Assert.Equal(3f, cam.ZoomFactor, 3);
		// Pointer x maps linearly from -2.4..2.4 onto zoom 3..15 and is clamped beyond that; for
		// example 1.2 is three quarters of the way, so 3 + 0.75 * 12 = 12.
		foreach (float[] xz in new[] { new[] { -2.4f, 3f }, new[] { 2.4f, 15f }, new[] { 0f, 9f }, new[] { 6f, 15f }, new[] { -6f, 3f }, new[] { 1.2f, 12f } })
		{
			EngineLoop.SetPointer(new Vector3(xz[0], 5f, 0f), true, null);
			bar.gameObject.SendMessage("OnDownBar");
			Assert.Equal(xz[1], cam.ZoomFactor, 3);
		}
		// Releases the pointer before the next level, which must reset the zoom to 3 again.
		EngineLoop.SetPointer(Vector3.zero, false, null);
		World.Play(1, 1);
		Assert.Equal(3f, cam.ZoomFactor, 3);
	}

	[Fact]
	public void RemindersFollowStartDateAndReceivedDays()
	{
		World.Fresh();
		Director director = EngineLoop.AllObjects.Select(g => g.GetComponent<Director>()).First(d => d != null);
		DailyRewardPush push = Field<DailyRewardPush>(director, "dailyRewardPush");
		// What Director.Start does with the notification setting.
		Action start = () => { if (Player.EnableNoti) push.Register(); else push.UnRegisterAll(); };
		// Reminder ids 1000 to 1006 stand for reward days 0 to 6.
		Func<LocalNotification.Notification[]> mine = () => LocalNotification.Scheduled.Where(n => n.id >= 1000 && n.id < 1007).OrderBy(n => n.id).ToArray();

		start();
		Assert.Empty(mine());

		DateTime first = DateTime.Now.Date.AddDays(-2);
		PlayerPrefs.SetString("dailyRewardStartDate", first.ToString("yyyy/MM/dd"));
		// The start date is two days back and days 0 and 4 are marked received; only days 3, 5 and
		// 6 get a reminder, each at noon.
		PlayerPrefs.SetInt("getDailyReward_" + first.ToString("yyyy/MM/dd"), 1);
		PlayerPrefs.SetInt("getDailyReward_" + first.AddDays(4).ToString("yyyy/MM/dd"), 1);
		start();
		var n = mine();
		Assert.Equal(new[] { 1003, 1005, 1006 }, n.Select(x => x.id));
		Assert.Equal(new[] { 3, 5, 6 }.Select(d => first.AddDays(d).AddHours(12)), n.Select(x => x.time));
		Assert.Contains("3 hints", n[2].message);

		Player.EnableNoti = false;
		start();
		Assert.Empty(mine());
	}

	[Fact]
	public void ShippedDataLoadsAndWritesBackTheSame()
	{
		foreach (string set in new[] { "A", "B" })
		{
			// For each set there must be six named packs, a byte-for-byte identical write-back,
			// and a stable second round trip; set A's pack 1 holds 32 levels.
			Root root = (Root)Read(Shipped(set), typeof(Root));
			Assert.Equal(new[] { "tutorial", "basic", "square", "wall", "master", "art" }, root.packs.Select(p => p.name));
			byte[] written = Write(root);
			Assert.Equal(Shipped(set), written);
			Root again = (Root)Read(written, typeof(Root));
			Assert.Equal(written, Write(again));
			Level l = again.packs[3].levels[2], o = root.packs[3].levels[2];
			Assert.Equal(o.key, l.key);
			Assert.Equal(o.blocks, l.blocks);
			Assert.Equal(o.flows, l.flows);
			if (set == "A")
				Assert.Equal(32, again.packs[1].levels.Length);
		}
	}

	[Fact]
	public void DataBuilder_ReadsPackedBlocksSkipsUnknownFieldsDropsNullFlows()
	{
		// num 1, width 3, blocks 2, 5, 300 unpacked; then the same packed (field 6 as one string).
		byte[] unpacked = { 0x08, 1, 0x10, 3, 0x30, 2, 0x30, 5, 0x30, 0xAC, 0x02 };
		byte[] packed = { 0x08, 1, 0x10, 3, 0x32, 4, 2, 5, 0xAC, 0x02 };
		Assert.Equal(new[] { 2, 5, 300 }, ((Level)Read(unpacked, typeof(Level))).blocks);
		Assert.Equal(new[] { 2, 5, 300 }, ((Level)Read(packed, typeof(Level))).blocks);

		// Fields 9 (varint), 11 (string) and 12 (fixed32) are unknown; key (field 100) follows.
		byte[] unknown = { 0x08, 7, 0x48, 9, 0x5A, 2, (byte)'h', (byte)'i', 0x65, 1, 2, 3, 4, 0x18, 4, 0xA2, 0x06, 1, (byte)'k' };
		Level u = (Level)Read(unknown, typeof(Level));
		// Fields both before and after the unknown ones are read; width, which is absent, stays 0.
		Assert.Equal(new object[] { 7, 0, 4, "k" }, new object[] { u.num, u.width, u.height, u.key });

		Level withNull = new Level { num = 2, flows = new[] { new byte[] { 1, 2 }, null, new byte[] { 3 } } };
		// A null flow in the middle is dropped when written, so the two others come back in order.
		Level back = (Level)Read(Write(withNull), typeof(Level));
		Assert.Equal(new[] { new byte[] { 1, 2 }, new byte[] { 3 } }, back.flows);
	}

	[Fact]
	public void CounterStepsToTheCount()
	{
		GameObject go = new GameObject("counter");
		TMPro.TextMeshPro text = go.AddComponent<TMPro.TextMeshPro>();
		Counter counter = go.AddComponent<Counter>();
		SceneBuilder.Set(counter, "countText", text);
		try
		{
			// Init shows 0; Set(50, true) counts up a few each frame and reaches 50 within a
			// second.
			counter.Init();
			Assert.Equal("0", text.text);
			counter.Set(50, true);
			string[] shown = new string[3];
			for (int i = 0; i < 3; i++)
			{
				EngineLoop.RunFrame();
				shown[i] = text.text;
			}
			Assert.Equal(new[] { "5", "9", "13" }, shown);
			EngineLoop.RunSeconds(1f);
			Assert.Equal("50", text.text);
			// Add(10) counts on from 50, showing 51 after one frame and 60 after a second.
			counter.Add(10);
			EngineLoop.RunFrame();
			Assert.Equal("51", text.text);
			EngineLoop.RunSeconds(1f);
			Assert.Equal("60", text.text);
		}
		finally
		{
			UnityEngine.Object.Destroy(go);
		}
	}
}

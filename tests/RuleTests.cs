/*
 * Exercises the game's rules inside the test process through the World helper, with no console
 * host. Each test starts from World.Fresh, and the board tests then open a level with
 * World.Play(pack, level). Touches go through World.Down, Drag and Up, and the results are read
 * back from Logic, the tiles, the saved records and the open popups. Some tests reach private
 * fields through reflection or edit PlayerPrefs directly to set up dates and records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Data;
using PriveLio;
using PriveLio.Store;
using Xunit;

/// <summary>
/// The rules the jobs rest on, in one game in the test process (World). Most board cases play
/// pack 3 (wall) level 2, 5x5, rows growing upward:
///   20h0 21   22   23   24
///   15B  16|  17h2 18h3 19
///   10   11   12h3 13   14
///   5h0  6    7    8    9      (up wall on 8: 8/13; right wall on 16: 16|17; block 15)
///   0h1  1    2h1  3    4h2
/// Solution: c0 20,21,16,11,10,5; c1 0,1,6,7,8,3,2; c2 4,9,14,19,24,23,22,17; c3 18,13,12.
/// </summary>
public class RuleTests
{
	static Tile T(int index)
	{
		return World.Tile(index);
	}

	static Logic Logic
	{
		get { return PlaySceneHandler.Instance.logic; }
	}

	/// <summary>
	/// Tile indexes of one colour's pipe, in order from the tile where it was started; an unstarted
	/// colour gives an empty array.
	/// </summary>
	static int[] Pipe(int color)
	{
		return Logic.pipeLines[color].Select(t => t.index).ToArray();
	}

	/// <summary>
	/// Press on the first tile, drag over the others one by one, release.
	/// </summary>
	static void Draw(params int[] path)
	{
		World.Down(path[0]);
		for (int i = 1; i < path.Length; i++)
			World.Drag(path[i]);
		World.Up();
	}

	/// <summary>
	/// Formats the saved last-played place as "x,y"; after SaveCleared(1, 2) it reads "1,2", so x
	/// is the pack and y the level.
	/// </summary>
	static string Last()
	{
		Vector2 last = SaveDataHandler.LoadLastSaved();
		return last.x + "," + last.y;
	}

	/// <summary>
	/// Resets PlayerPrefs and switches the data set to B and back to A, so the packs read
	/// afterwards come from a new load; whatever the following assertions still see must have been
	/// saved.
	/// </summary>
	static void ReloadData()
	{
		PlayerPrefs.Reset();
		DataContainer<Root>.SetPostfix("B");
		DataContainer<Root>.SetPostfix("A");
	}

	[Fact]
	public void TileUtil_ExpandsFlowsStepsReadsWallsAndRoutesOnAWallLevel()
	{
		World.Fresh();
		World.Play(3, 2);

		// Corner lists expand as EditorBoardDrawer.GetFullFlow does: a row while the gap is a row or more.
		Assert.Equal(new byte[] { 0, 5, 10, 11, 12 }, TileUtil.GetFullFlow(new byte[] { 0, 12 }));
		// Worked trace: from 24 to 12 the gap is 12, which is two rows or more, so it steps down a
		// row to 19 and then 14; the gap of 2 left is under a row, so it steps along the row to 13
		// and 12.
		Assert.Equal(new byte[] { 24, 19, 14, 13, 12 }, TileUtil.GetFullFlow(new byte[] { 24, 12 }));
		Assert.Equal(new byte[] { 20, 15, 10, 5, 0, 1, 2, 3, 4 }, TileUtil.GetFullFlow(new byte[] { 20, 0, 4 }));

		Assert.Null(TileUtil.GetTile(-1));
		// Any index outside 0 to 24 gives null, and so does 15, the block.
		Assert.Null(TileUtil.GetTile(25));
		Assert.Null(TileUtil.GetTile(15));
		Assert.Same(T(7), TileUtil.GetTile(7));

		// Longer axis first, the other axis second; nothing on the other axis when straight.
		Assert.Same(T(5), TileUtil.GetNextNearTile(T(0), T(17)));
		// From 0 to 17 the vertical gap of 3 rows beats the horizontal gap of 2 columns, so the
		// first step is up to 5 and the other-axis step is right to 1.
		Assert.Same(T(1), TileUtil.GetNextnearTileFromAnotherAxis(T(0), T(17)));
		// From 24 to 10 the horizontal gap of 4 beats the vertical gap of 2, so the step is left
		// to 23 and the other-axis step is down to 19.
		Assert.Same(T(23), TileUtil.GetNextNearTile(T(24), T(10)));
		Assert.Same(T(19), TileUtil.GetNextnearTileFromAnotherAxis(T(24), T(10)));
		Assert.Null(TileUtil.GetNextnearTileFromAnotherAxis(T(0), T(4)));

		// Each wall blocks in both directions, whichever side the check starts from.
		Assert.True(TileUtil.BlockedByWall(T(16), T(17)));
		Assert.True(TileUtil.BlockedByWall(T(17), T(16)));
		Assert.True(TileUtil.BlockedByWall(T(8), T(13)));
		Assert.True(TileUtil.BlockedByWall(T(13), T(8)));
		Assert.False(TileUtil.BlockedByWall(T(16), T(21)));
		Assert.False(TileUtil.BlockedByWall(T(3), T(8)));
		Assert.False(TileUtil.BlockedByWall(T(7), T(8)));

		Assert.True(TileUtil.IsNearBy(3, 4));
		Assert.True(TileUtil.IsNearBy(4, 9));
		// Indexes 4 and 5 differ by one but sit at the end of one row and the start of the next,
		// so they are not neighbours.
		Assert.False(TileUtil.IsNearBy(4, 5));
		Assert.False(TileUtil.IsNearBy(5, 4));
		Assert.False(TileUtil.IsNearBy(0, 2));

		Assert.Null(T(4).GetNear(DIR.RIGHT));
		Assert.Null(T(5).GetNear(DIR.LEFT));
		Assert.Null(T(20).GetNear(DIR.UP));
		Assert.Null(T(0).GetNear(DIR.DOWN));
		// Above 10 is the block 15, so there is no near tile, and IsBlock(UP) below reports it.
		Assert.Null(T(10).GetNear(DIR.UP));
		Assert.Same(T(9), T(4).GetNear(DIR.UP));
		Assert.True(T(10).IsBlock(DIR.UP));
		Assert.True(T(16).IsBlock(DIR.LEFT));
		// The board edge on the right of 14 does not count as blocked.
		Assert.False(T(14).IsBlock(DIR.RIGHT));
		Assert.False(T(10).IsBlock(DIR.RIGHT));

		// Around a wall to a neighbour, around a wall, around a block, and the short way.
		Assert.Same(T(21), TileUtil.GetSmartNextTile(T(16), T(17)));
		Assert.Same(T(9), TileUtil.GetSmartNextTile(T(8), T(13)));
		Assert.Same(T(11), TileUtil.GetSmartNextTile(T(10), T(20)));
		Assert.Same(T(6), TileUtil.GetSmartNextTile(T(11), T(9)));

		// A pipe on 0,1,6,7,8 is gone around, and closes 3 in (holes 2 and 4 beside it).
		Draw(0, 1, 6, 7, 8);
		Assert.Equal(new[] { 0, 1, 6, 7, 8 }, Pipe(1));
		// With pipe 1 on 6 and 7, the short way from 11 towards 9 is taken, so the route turns up
		// to 16; 3 is closed in by the pipe and the holes beside it, so no next tile is found.
		Assert.Same(T(16), TileUtil.GetSmartNextTile(T(11), T(9)));
		Assert.Null(TileUtil.GetSmartNextTile(T(11), T(3)));
	}

	[Fact]
	public void Logic_CutsAnotherColourRestoresItOnBackingOffAndJoinsOwnHoleNotThroughAWall()
	{
		World.Fresh();
		World.Play(3, 2);
		Draw(0, 1, 6, 11);

		// Colour 0 entering 6 cuts pipe 1 there: 0 and 1 stay, and 6 and 11 lose colour 1 while
		// the drag goes on.
		World.Down(5);
		World.Drag(6);
		Assert.Equal(new[] { 0, 1 }, Pipe(1));
		Assert.Equal(new[] { 5, 6 }, Pipe(0));
		Assert.Equal(-1, T(11).ColorIdx);

		// Backing off gives the cut tail back.
		World.Drag(5);
		Assert.Equal(new[] { 0, 1, 6, 11 }, Pipe(1));
		Assert.Equal(1, T(6).ColorIdx);
		Assert.Equal(1, T(11).ColorIdx);

		// Released on the cut, it is final.
		World.Drag(6);
		// Release on the cut makes it final; 11 becomes empty and its floor colour is cleared too,
		// not only its colour index.
		World.Up();
		Assert.Equal(new[] { 0, 1 }, Pipe(1));
		Assert.Equal(new[] { 5, 6 }, Pipe(0));
		Assert.True(T(11).IsEmpty);
		Assert.Equal(-1, T(11).ColorIdx);
		Assert.False(T(11).IsFloorColored);

		// Released on 13 beside its hole 12: joined.
		Draw(18, 13);
		Assert.Equal(new[] { 18, 13, 12 }, Pipe(3));

		// Released on 16 beside its hole 17, but the wall 16|17 is between: not joined.
		Draw(4, 9, 14, 19, 24, 23, 22, 21, 16);
		Assert.Equal(new[] { 4, 9, 14, 19, 24, 23, 22, 21, 16 }, Pipe(2));
		Assert.True(T(17).IsEmpty);
	}

	[Fact]
	public void Logic_CountsMovesPerColourAndUndoRestoresTheLastMove()
	{
		World.Fresh();
		World.Play(3, 2);

		// A second draw of the same colour while it is still the last one moved does not add a
		// move; only a new colour (0 on the third draw) raises the count to 2.
		Draw(0, 1);
		Assert.Equal(1, Logic.moveCount);
		Draw(0, 1, 6);
		Assert.Equal(1, Logic.moveCount);
		Draw(5, 10);
		Assert.Equal(2, Logic.moveCount);
		Assert.Equal(new[] { 5, 10 }, Pipe(0));

		// Undo takes back only colour 0's move; pipe 1 keeps its longer path 0,1,6, and tiles 5
		// and 10 are emptied with no colour left.
		Logic.Undo();
		Assert.Equal(1, Logic.moveCount);
		Assert.Empty(Pipe(0));
		Assert.Equal(new[] { 0, 1, 6 }, Pipe(1));
		Assert.True(T(5).IsEmpty);
		Assert.True(T(10).IsEmpty);
		Assert.Equal(-1, T(10).ColorIdx);
	}

	[Fact]
	public void CheckClear_ClearsOnlyWhenEveryFloorIsColoured()
	{
		World.Fresh();
		World.Play(3, 2);
		Level level = DataContainer<Root>.Data.packs[3].levels[2];

		// Every pair of holes joined, c1 the short way 0,1,2: 6,7,8,3 stay empty.
		Draw(20, 21, 16, 11, 10, 5);
		Draw(0, 1, 2);
		Draw(4, 9, 14, 19, 24, 23, 22, 17);
		Draw(18, 13, 12);
		// Each pipe holds both of its holes here, yet the level is not cleared while floor tiles
		// 6, 7, 8 and 3 stay empty.
		Assert.All(Logic.pipeLines, p => Assert.Equal(2, p.Count(t => t.IsHole)));
		Assert.True(T(6).IsEmpty);
		Assert.False(level.record.isClear);

		// Redrawing c1 the long way covers the last empty floors, and clearing is recorded at
		// once; the clear popup only shows after a second of engine time.
		Draw(0, 1, 6, 7, 8, 3, 2);
		Assert.True(level.record.isClear);
		EngineLoop.RunSeconds(1f);
		Assert.Contains("ClearPopup", Scene.OpenPopups);
	}

	[Fact]
	public void LevelScene_HandsThePagerOnePagePerThirtyLevelsOnEveryVisit()
	{
		World.Fresh();
		LevelSceneHandler handler = EngineLoop.AllObjects.Select(o => o.GetComponent<LevelSceneHandler>()).First(h => h != null);
		// The pager is a private field, read by reflection.
		var pager = (tk2dUIScrollPage)typeof(LevelSceneHandler).GetField("pager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(handler);
		// Pack 1 has 32 levels, which gives two pages of thirty; a second visit must still show
		// two pages, with none added on top of the first visit's.
		for (int visit = 0; visit < 2; visit++)
		{
			Scene.ChangeTo("LevelScene", DataContainer<Root>.Data.packs[1]);
			EngineLoop.RunSeconds(0.1f);
			Assert.Equal(2, pager.PageCount);
			Assert.Equal(2, pager.customPages.Length);
			Scene.ChangeTo("PackageScene", null);
			EngineLoop.RunSeconds(0.1f);
		}
	}

	[Fact]
	public void Records_KeepBestMovesAndLastPlaceSurviveReloadAndUnlockByTotalClears()
	{
		World.Fresh();
		PackageManager packMan = EngineLoop.AllObjects.Select(o => o.GetComponent<PackageManager>()).First(m => m != null);
		Package[] packs = DataContainer<Root>.Data.packs;
		Assert.Equal(-1, packs[1].LastClearedLevelIdx);
		Assert.Empty(packMan.Unlocked);

		// Clearing the same level with 7, 5 and then 9 moves keeps the lowest, 5, as the best
		// count.
		foreach (int moves in new[] { 7, 5, 9 })
		{
			Logic.moveCount = moves;
			SaveDataHandler.SaveCleared(1, 3);
		}
		Logic.moveCount = 4;
		SaveDataHandler.SaveCleared(1, 2);
		Assert.Equal(5, packs[1].levels[3].record.bestMoveCount);
		Assert.Equal("1,2", Last());
		Assert.Equal(3, packs[1].LastClearedLevelIdx);
		// Two levels of pack 1 are cleared, so the star count is 2 of the 32 possible, one per
		// level; the last cleared index is the higher one, 3.
		Assert.Equal(2, packs[1].StarCount);
		Assert.Equal(32, packs[1].MaxStarCount);
		Assert.False(packs[1].IsPerfectClear);
		Assert.Empty(packMan.Unlocked);

		// The third clear, in another pack, opens square (3 clears); master (0, a key) never.
		SaveDataHandler.SaveCleared(3, 1);
		Assert.Equal(new[] { "square" }, packMan.Unlocked.Select(p => p.name));
		// Once pack 2 is open it leaves the unlocked list, but it is still reported for the open
		// popup until isShownOpenPopup is saved.
		packs[2].record.isOpen = true;
		packs[2].SaveContext();
		Assert.Empty(packMan.Unlocked);
		Assert.Same(packs[2], packMan.NeedShowOpenPopup);

		ReloadData();
		packs = DataContainer<Root>.Data.packs;
		Assert.Equal(5, packs[1].levels[3].record.bestMoveCount);
		Assert.True(packs[1].levels[3].record.isClear);
		Assert.Equal("3,1", Last());
		Assert.Same(packs[2], packMan.NeedShowOpenPopup);

		packs[2].record.isShownOpenPopup = true;
		packs[2].SaveContext();
		ReloadData();
		Assert.Null(packMan.NeedShowOpenPopup);

		// Clearing both of pack 0's levels makes it a perfect clear.
		SaveDataHandler.SaveCleared(0, 0);
		SaveDataHandler.SaveCleared(0, 1);
		Assert.True(DataContainer<Root>.Data.packs[0].IsPerfectClear);
	}

	[Fact]
	public void DailyReward_CountsDaysFromTheFirstStartAndGivesOneRewardADayForAWeek()
	{
		World.Fresh();
		DateTime today = DateTime.Now.Date;
		// Writes the start date into PlayerPrefs as "yyyy/MM/dd" so that later checks count days
		// from it.
		Action<int> startDaysAgo = days => PlayerPrefs.SetString("dailyRewardStartDate", today.AddDays(-days).ToString("yyyy/MM/dd"));

		// On a first start KickOff sets today as the start date, which is reward day 0.
		DailyReward.KickOff();
		Assert.Equal(today, DailyReward.StartDate);
		Assert.Equal(0, DailyReward.GetRewardDay());
		Assert.True(DailyReward.IsAvailableReceiveToday());

		startDaysAgo(6);
		DailyReward.KickOff();
		Assert.Equal(today.AddDays(-6), DailyReward.StartDate);
		Assert.Equal(6, DailyReward.GetRewardDay());
		Assert.True(DailyReward.IsAvailableReceiveToday());

		// Day 7 counts from the start date but falls outside days 0 to 6, so there is nothing to
		// receive.
		startDaysAgo(7);
		Assert.Equal(7, DailyReward.GetRewardDay());
		Assert.False(DailyReward.IsAvailableReceiveToday());

		startDaysAgo(3);
		Assert.False(DailyReward.Received(3));
		// Receive with no day marks today's reward day, which is 3 here; Receive(1) marks a chosen
		// earlier day.
		DailyReward.Receive();
		Assert.True(DailyReward.Received());
		Assert.True(DailyReward.Received(3));
		Assert.False(DailyReward.Received(2));
		Assert.False(DailyReward.IsAvailableReceiveToday());
		DailyReward.Receive(1);
		Assert.True(DailyReward.Received(1));
	}

	[Fact]
	public void Store_PurchasesStayUnpaidAndRestoreNothingUnlessATestPays()
	{
		World.Fresh();
		int hints = Wallet.GetItemCount("hint");
		int adfree = Wallet.GetItemCount("adfree");
		string shop = File.ReadAllText(Path.Combine(DataContainer<Root>.Folder, "shop.json"));
		List<string> ids = JsonDocument.Parse(shop).RootElement.EnumerateArray().Select(e => e.GetProperty("id").GetString()).ToList();
		Assert.NotEmpty(ids);

		foreach (string id in ids)
		{
			bool? paid = null;
			// With no test result set, every item in shop.json reports unpaid, and the hint and
			// ad-free counts stay as they were.
			StoreService.ProcessBuyItem(Context.UncleBill.GetShopItemByID(id), r => paid = r);
			Assert.False(paid);
		}
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
		Assert.Equal(adfree, Wallet.GetItemCount("adfree"));
		Assert.False(UncleBill.IsRich);

		List<string> restored = null;
		UncleBill.RestoreAllPurchases(r => restored = r);
		Assert.Empty(restored);

		// TestPurchaseResult is static and the tests share one process, so the finally block sets
		// it back to keep later tests unpaid.
		try
		{
			UncleBill.TestPurchaseResult = true;
			bool paid = false;
			StoreService.ProcessBuyItem(Context.UncleBill.GetShopItemByID("hint5"), r => paid = r);
			Assert.True(paid);
			Assert.Equal(hints + 5, Wallet.GetItemCount("hint"));
		}
		finally
		{
			UncleBill.TestPurchaseResult = false;
		}
	}
}

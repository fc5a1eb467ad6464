using UnityEngine;
using Data;

/// <summary>
/// Saves a cleared level into its record and remembers the last place played.
/// </summary>
public static class SaveDataHandler
{
	const string lastPackKey = "lastSavedPack";
	const string lastLevelKey = "lastSavedLevel";

	/// <summary>
	/// Marks the level cleared and keeps the fewest moves of its clears; a best of 0 means none
	/// yet, so any count replaces it.
	/// </summary>
	public static void SaveCleared(int packIdx, int levelIdx)
	{
		Level level = DataContainer<Root>.Data.packs[packIdx].levels[levelIdx];
		LevelRecord record = level.record;

		record.isClear = true;
		if (record.bestMoveCount == 0 || Logic.moveCount < record.bestMoveCount)
			record.bestMoveCount = Logic.moveCount;
		level.SaveContext();

		PlayerPrefs.SetInt(lastPackKey, packIdx);
		PlayerPrefs.SetInt(lastLevelKey, levelIdx);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// x is the pack index and y the level index of the last clear; (0, 0) before any.
	/// </summary>
	public static Vector2 LoadLastSaved()
	{
		return new Vector2(PlayerPrefs.GetInt(lastPackKey, 0), PlayerPrefs.GetInt(lastLevelKey, 0));
	}
}

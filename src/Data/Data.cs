using UnityEngine;

// The game data read through DataBuilder. The fields are the shipped data and stay read-only;
// the records are the player's progress, kept in PlayerPrefs under keys built from each object's
// key. An object without a key keeps its record in memory only.
namespace Data
{
	public class GameData
	{
		public string key;
	}

	/// <summary>
	/// Progress on one level: cleared, and the fewest moves of a clear (0 while there is none).
	/// </summary>
	public class LevelRecord
	{
		public int bestMoveCount;
		public bool isClear;
	}

	/// <summary>
	/// Progress on one pack: opened by the player's clears, and whether its open popup was shown.
	/// </summary>
	public class PackageRecord
	{
		public bool isOpen;
		public bool isShownOpenPopup;
	}

	public class Level
	{
		public int num;
		public int width;
		public int height;
		/// <summary>
		/// One corner list a flow: both ends (the holes) and the cells where the flow turns.
		/// </summary>
		public byte[][] flows;
		/// <summary>
		/// Pairs {a, a + 1} (right wall of a) or {a, a + width} (up wall of a).
		/// </summary>
		public byte[][] walls;
		public int[] blocks;
		public bool isArtLevel;
		public byte[][] artWalls;
		public string key;

		private LevelRecord _record;

		/// <summary>
		/// Loaded from PlayerPrefs on the first read; LoadContext reads it again.
		/// </summary>
		public LevelRecord record
		{
			get {
				if (_record == null)
					LoadContext();
				return _record;
			}
		}

		/// <summary>
		/// The fewest moves: one a flow.
		/// </summary>
		public int MinMoveCount
		{
			get {
				int count = 0;
				if (flows != null)
				{
					for (int i = 0; i < flows.Length; i++)
					{
						if (flows[i] != null && flows[i].Length > 0)
							count++;
					}
				}
				return count;
			}
		}

		public void LoadContext()
		{
			_record = new LevelRecord();
			if (key == null)
				return;

			_record.bestMoveCount = PlayerPrefs.GetInt(key + "_best", 0);
			_record.isClear = PlayerPrefs.GetInt(key + "_clear", 0) == 1;
		}

		public void SaveContext()
		{
			if (key == null || _record == null)
				return;

			PlayerPrefs.SetInt(key + "_best", _record.bestMoveCount);
			PlayerPrefs.SetInt(key + "_clear", _record.isClear ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public class Package
	{
		public int num;
		public string name;
		public string title;
		public string[] levelSceneTitle;
		public string description;
		public string unlockDescription;
		public string releaseVersion;
		public string packCategory;
		public bool onSale;
		public bool onLive;
		public string color;
		public Level[] levels;
		/// <summary>
		/// Open by the data; the player's record can open it as well.
		/// </summary>
		public bool isOpen;
		/// <summary>
		/// Clears, over all packs, that open this pack; 0 means it opens only with a key.
		/// </summary>
		public int unlockLevelNumber;
		public string key;

		private PackageRecord _record;

		/// <summary>
		/// Loaded from PlayerPrefs on the first read.
		/// </summary>
		public PackageRecord record
		{
			get {
				if (_record == null)
					LoadContext();
				return _record;
			}
		}

		/// <summary>
		/// Index of the last cleared level, -1 if none is cleared.
		/// </summary>
		public int LastClearedLevelIdx
		{
			get {
				if (levels == null)
					return -1;
				for (int i = levels.Length - 1; i >= 0; i--)
				{
					if (levels[i].record.isClear)
						return i;
				}
				return -1;
			}
		}

		/// <summary>
		/// One star a cleared level.
		/// </summary>
		public int StarCount
		{
			get {
				int count = 0;
				if (levels == null)
					return count;
				for (int i = 0; i < levels.Length; i++)
				{
					if (levels[i].record.isClear)
						count++;
				}
				return count;
			}
		}

		public int MaxStarCount
		{
			get { return levels == null ? 0 : levels.Length; }
		}

		/// <summary>
		/// Every level of the pack is cleared.
		/// </summary>
		public bool IsPerfectClear
		{
			get { return MaxStarCount > 0 && StarCount == MaxStarCount; }
		}

		void LoadContext()
		{
			_record = new PackageRecord();
			if (key == null)
				return;

			_record.isOpen = PlayerPrefs.GetInt(key + "_open", 0) == 1;
			_record.isShownOpenPopup = PlayerPrefs.GetInt(key + "_shownOpenPopup", 0) == 1;
		}

		public void SaveContext()
		{
			if (key == null || _record == null)
				return;

			PlayerPrefs.SetInt(key + "_open", _record.isOpen ? 1 : 0);
			PlayerPrefs.SetInt(key + "_shownOpenPopup", _record.isShownOpenPopup ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public class Root
	{
		public GameData savedata;
		public Package[] packs;
		public Wall[] walls;
	}

	public class Wall
	{
		public int num;
		public int width;
		public int height;
		public byte[][] walls;
		public int[] blocks;
		public string key;
	}
}

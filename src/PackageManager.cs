using System.Collections.Generic;
using UnityEngine;
using Data;

/// <summary>
/// Answers which packs the player's clears open and which pack popups are due.
/// </summary>
public class PackageManager : MonoBehaviour
{
	/// <summary>
	/// Locked packs (closed by the data and by the record) with a clear count to reach, whose
	/// count the clears over all packs have reached.
	/// </summary>
	public List<Package> Unlocked
	{
		get {
			List<Package> unlocked = new List<Package>();
			int cleared = TotalCleared;
			Package[] packs = DataContainer<Root>.Data.packs;
			for (int i = 0; i < packs.Length; i++)
			{
				Package p = packs[i];
				if (!p.isOpen && !p.record.isOpen && p.unlockLevelNumber > 0 && cleared >= p.unlockLevelNumber)
					unlocked.Add(p);
			}
			return unlocked;
		}
	}

	/// <summary>
	/// The first pack opened by the player's record whose open popup was not shown yet, or null.
	/// </summary>
	public Package NeedShowOpenPopup
	{
		get {
			Package[] packs = DataContainer<Root>.Data.packs;
			for (int i = 0; i < packs.Length; i++)
			{
				if (packs[i].record.isOpen && !packs[i].record.isShownOpenPopup)
					return packs[i];
			}
			return null;
		}
	}

	/// <summary>
	/// The first pack the player's clears opened (its record is open) that the player has not
	/// played yet, to offer going there, or null. Packs that are not listed (the tutorial) and the
	/// pack being played are left out.
	/// </summary>
	public Package NeedShowUnlockPopup
	{
		get {
			Package[] packs = DataContainer<Root>.Data.packs;
			for (int i = 0; i < packs.Length; i++)
			{
				Package p = packs[i];
				if (!p.onLive || p.name == "tutorial" || i == PlaySceneHandler.packIdx)
					continue;
				if (!p.record.isOpen)
					continue;
				if (PlayerPrefs.GetInt(p.name + "_played", 0) == 0)
					return p;
			}
			return null;
		}
	}

	/// <summary>
	/// Cleared levels of the pack being played.
	/// </summary>
	public int Cleared
	{
		get { return PlaySceneHandler.CurrentPack.StarCount; }
	}

	int TotalCleared
	{
		get {
			int cleared = 0;
			Package[] packs = DataContainer<Root>.Data.packs;
			for (int i = 0; i < packs.Length; i++)
				cleared += packs[i].StarCount;
			return cleared;
		}
	}
}

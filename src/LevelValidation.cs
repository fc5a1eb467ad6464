using System.Linq;
using UnityEngine;
using Data;

/// <summary>
/// Puts the levels of every pack in the order of their numbers when the game starts.
/// </summary>
public class LevelValidation : MonoBehaviour
{
	/// <summary>
	/// Orders each pack's levels by num, as SortLevel.SortByNum does, but in the pack's own array;
	/// levels with the same number keep their order.
	/// </summary>
	public void SortIndex()
	{
		Package[] packs = DataContainer<Root>.Data.packs;
		for (int i = 0; i < packs.Length; i++)
		{
			Level[] levels = packs[i].levels;
			if (levels == null)
				continue;

			Level[] sorted = levels.OrderBy(l => l.num).ToArray();
			sorted.CopyTo(levels, 0);
		}
	}
}

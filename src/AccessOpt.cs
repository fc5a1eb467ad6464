/*
 * Static helpers for a Unity game: name lookup among descendants (inactive ones included),
 * one-time flags kept in PlayerPrefs, next-level indexing across packs, deep copies of jagged byte
 * arrays, grid steps turned into directions, and set-style list comparison.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class AccessOpt {
	/// <summary>
	/// Includes go itself and inactive objects, returning the first name match in
	/// GetComponentsInChildren order.
	/// </summary>
	public static GameObject GetChildOrNull(GameObject go, string name) {
		foreach (var child in go.GetComponentsInChildren<Transform>(true)) {
			if (child.gameObject.name == name) {
				return child.gameObject;
			}
		}
		return null;
	}

	public static T GetChildComponentOrDefault<T>(GameObject go, string name) {
		foreach (var child in go.GetComponentsInChildren<Transform>(true)) {
			if (child.gameObject.name == name) {
				return child.GetComponent<T>();
			}
		}
		return default(T);
	}

	public static bool OnlyOnce(string key) {
		// An unwritten key reads as -1, so only the first call per key returns true.
		var isFirstTime = PlayerPrefs.GetInt(key, -1) == -1;
		PlayerPrefs.SetInt(key, 1);
		return isFirstTime;
	}

	public static Vector2 GetSafeNextLevel(int packIdx, int levelIdx) {
		// After a pack's last level this moves to the next pack's level 0: with five levels, (0,
		// 4) gives (1, 0).
		if (levelIdx + 1 == DataContainer<Data.Root>.Data.packs[packIdx].levels.Length) {
			packIdx ++;
			levelIdx = 0;
		} else {
			levelIdx ++;
		}
		return new Vector2(packIdx, levelIdx);
	}

	public static byte[][] CopyJagged(byte[][] prevArray) {
		var length = prevArray.Length;
		var newArray = new byte[length][];
		for (int i = 0; i < length; i ++) {
			var temp = new byte[prevArray[i].Length];
			Array.Copy(prevArray[i], temp, prevArray[i].Length);
			newArray[i] = temp;
		}
		return newArray;
	}

	/// <summary>
	/// Steps shorter than width count as horizontal, longer ones vertical: width 4, 2 to 6 gives
	/// UP.
	/// </summary>
	public static DIR GetDirTo(int prevIdx, int nextIdx, int width) {
		var diff = nextIdx - prevIdx;
		if (diff > 0 && diff < width) {
			return DIR.RIGHT;
		} else if (diff > 0 && diff >= width) {
			return DIR.UP;
		} else if (diff < 0 && -diff < width) {
			return DIR.LEFT;
		} else if (diff < 0 && -diff >= width) {
			return DIR.DOWN;
		}
		return DIR.NULL;
	}

	public static bool IsSameList<T>(this List<T> list1, List<T> list2) {
		// Order and duplicate counts are ignored, so [1,1,2] matches [2,1].
		var onlyInList1 = list1.Except(list2).ToList();
		var onlyInList2 = list2.Except(list1).ToList();
		if (onlyInList1.Any() || onlyInList2.Any()) {
			return false;
		}
		return true;
	}
}

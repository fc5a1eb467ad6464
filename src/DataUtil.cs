/*
 * Returns the index of the first flow in a level that has the given cell as its first or last
 * entry, or -1 if no flow does.
 */
using System;
using UnityEngine;
using Data;

public class DataUtil : MonoBehaviour
{
	public static int GetHoleColorIdx(Level level, int index)
	{
		for (int l = 0; l < level.flows.Length; l++)
		{
			// An empty flow must be skipped, because its Length - 1 is -1 and would match
			// IndexOf's not-found result.
			if (level.flows[l].Length == 0)
				continue;
				
			int idx = Array.IndexOf(level.flows[l], (byte)index);
			
			if (idx == 0 || idx == level.flows[l].Length - 1)
				return l;
		}
		
		return -1;
	}
}

// Stands in for the maker's DWATT analytics helper: events are only logged.
using UnityEngine;

public static class DWATTHelper
{
	public static void logEvent(string name, params object[] args)
	{
		Debug.Log("[event] " + name + (args != null && args.Length > 0 ? " " + string.Join(", ", args) : ""));
	}

	public static void startStageEvent(string stage)
	{
		Debug.Log("[event] stage start " + stage);
	}

	public static void endStageEvent(bool clear, int count)
	{
		Debug.Log("[event] stage end " + (clear ? "clear" : "fail") + " " + count);
	}
}

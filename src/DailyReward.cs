/*
 * Tracks a seven-day daily reward in PlayerPrefs. KickOff stores the start date once, and it must
 * run first because every other method parses that stored string through StartDate. Day indexes
 * count from 0 at the start date. Each claim is stored as a flag keyed by the claim's date string.
 */
using System;
using UnityEngine;

public class DailyReward : MonoBehaviour
{
	public static DateTime TodayDate
	{
		get { return DateTime.Now.Date; }
	}
	
	public static DateTime StartDate
	{
		get { return DateTime.Parse(PlayerPrefs.GetString("dailyRewardStartDate")).Date; }
	}

	/// <summary>
	/// Hints given for day indexes 0 to 6, matching the GetRewardDay() &lt; 7 check.
	/// </summary>
	public static int[] rewardHintCount = new int[] { 1, 1, 1, 1, 2, 2, 3 };
	
	public static void KickOff()
	{
		if (String.IsNullOrEmpty(PlayerPrefs.GetString("dailyRewardStartDate")))
			PlayerPrefs.SetString("dailyRewardStartDate", TodayDate.ToString("yyyy/MM/dd"));
	}
	
	public static bool PassDay(int day)
	{
		// True only when the day's date is strictly before today, so today itself does not count
		// as passed.
		return (DateTime.Compare(GetRewardDate(day), TodayDate) < 0);
	}

	public static bool Received(int day = -1)
	{
		// A day of -1 means today.
		DateTime target = (day == -1) ? TodayDate : GetRewardDate(day);
		return (PlayerPrefs.GetInt("getDailyReward_" + target.ToString("yyyy/MM/dd"), 0) == 1);
	}
	
	public static bool IsAvailableReceiveToday()
	{
		return (DailyReward.GetRewardDay() < 7 && ! DailyReward.Received());
	}

	public static DateTime GetRewardDate(int day)
	{
		return StartDate.AddDays(day);
	}
	
	public static int GetRewardDay(DateTime date = new DateTime())
	{
		// The default DateTime stands for now, because a non-constant default value cannot be
		// declared.
		if (date == new DateTime())
			date = DateTime.Now;
			
		// Counts whole days from the start date. A start on the 1st and a date on the 3rd gives 2.
		return (date.Date - (StartDate)).Days;
	}
	
	public static void Receive(int day = -1)
	{
		DateTime target = (day == -1) ? TodayDate : GetRewardDate(day);
		PlayerPrefs.SetInt("getDailyReward_" + target.ToString("yyyy/MM/dd"), 1);
	}
}

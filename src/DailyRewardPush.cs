using System;
using UnityEngine;

/// <summary>
/// Reminders of the daily rewards, one a reward day, through the device's local notifications.
/// </summary>
public class DailyRewardPush : MonoBehaviour
{
	const int rewardDays = 7;
	const int idBase = 1000;

	/// <summary>
	/// Hour of the day the reminders show.
	/// </summary>
	[SerializeField]
	private int hour = 12;

	/// <summary>
	/// Schedules a reminder for every reward day after today that is not received yet. Nothing is
	/// scheduled before the rewards have started (no start date on the first run).
	/// </summary>
	public void Register()
	{
		UnRegisterAll();

		if (String.IsNullOrEmpty(PlayerPrefs.GetString("dailyRewardStartDate")))
			return;

		for (int day = 0; day < rewardDays; day++)
		{
			DateTime date = DailyReward.GetRewardDate(day);
			if (date <= DailyReward.TodayDate || DailyReward.Received(day))
				continue;

			int hints = DailyReward.rewardHintCount[day];
			string message = "Your daily reward is ready! Get " + hints + (hints == 1 ? " hint" : " hints") + " today.";
			LocalNotification.Schedule(idBase + day, date.AddHours(hour), message);
		}
	}

	public void UnRegisterAll()
	{
		for (int day = 0; day < rewardDays; day++)
			LocalNotification.Cancel(idBase + day);
	}
}

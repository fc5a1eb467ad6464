using System;
using System.Collections.Generic;
using UnityEngine;
using Data;

/// <summary>
/// One page of the level scene: up to 30 level buttons of a pack, five a row. Each button is a
/// pooled "levelButton" named "level_" + its level index, with a "num" child (tk2dTextMesh) for
/// the number and a "clear" child shown once the level is cleared; its tk2dUIItem sends
/// OnClickLevel here.
/// </summary>
public class LevelPage : MonoBehaviour
{
	public const int levelsPerPage = 30;

	[SerializeField]
	private int columns = 5;

	[SerializeField]
	private float btnStartX = -4.4f;

	[SerializeField]
	private float btnStartY = 5.5f;

	[SerializeField]
	private float btnGapX = 2.2f;

	[SerializeField]
	private float btnGapY = 2.2f;

	private Package pack;

	private int firstLevelIdx;

	private List<GameObject> buttons = new List<GameObject>();

	/// <summary>
	/// Places the buttons of levels page * 30 to page * 30 + 29 that the pack has.
	/// </summary>
	public void Init(int page, Package _pack)
	{
		Clean();

		pack = _pack;
		firstLevelIdx = page * levelsPerPage;

		int count = Math.Min(levelsPerPage, pack.levels.Length - firstLevelIdx);
		for (int i = 0; i < count; i++)
		{
			GameObject btn = BMPool.GetItem("levelButton", transform);
			btn.name = "level_" + (firstLevelIdx + i);
			btn.transform.localPosition = new Vector3(btnStartX + btnGapX * (i % columns), btnStartY - btnGapY * (i / columns), -1f);
			buttons.Add(btn);
		}

		Refresh();
	}

	/// <summary>
	/// Shows each button's level number and whether the level is cleared.
	/// </summary>
	public void Refresh()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			int levelIdx = firstLevelIdx + i;

			tk2dTextMesh numLabel = AccessOpt.GetChildComponentOrDefault<tk2dTextMesh>(buttons[i], "num");
			if (numLabel != null)
				numLabel.text = (levelIdx + 1).ToString();

			GameObject clear = AccessOpt.GetChildOrNull(buttons[i], "clear");
			if (clear != null)
				clear.SetActive(pack.levels[levelIdx].record.isClear);
		}
	}

	/// <summary>
	/// Gives the buttons back to the pool.
	/// </summary>
	public void Clean()
	{
		for (int i = 0; i < buttons.Count; i++)
			BMPool.Abandon(buttons[i]);
		buttons.Clear();
	}

	/// <summary>
	/// The button's name holds the level index: "level_12" plays level index 12.
	/// </summary>
	private void OnClickLevel(tk2dUIItem item)
	{
		string name = item.gameObject.name;
		int levelIdx;
		if (pack == null || !name.StartsWith("level_") || !int.TryParse(name.Substring("level_".Length), out levelIdx))
			return;
		if (levelIdx < 0 || levelIdx >= pack.levels.Length)
			return;

		BMSoundHelper.Play("button_click", false, 1f);
		Scene.ChangeTo("PlayScene", new object[] { pack.num, levelIdx, "LevelScene" });
	}
}

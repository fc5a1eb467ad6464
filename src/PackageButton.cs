/*
 * Fills one package button in the package list. Init picks a pack by position among the live packs
 * whose category matches the page mode. It then sets colored sprites, an art-pack variant, the
 * lock display, title, description, progress and crown. A click on a locked pack shows its unlock
 * notice unless cheats are on. An unlocked pack reports its num to the page's callback.
 */
using PriveLio.R2;
using System;
using System.Linq;
using UnityEngine;

public class PackageButton : BMRecycler
{
	[SerializeField]
	private tk2dSlicedSprite background;

	[SerializeField]
	private tk2dSlicedSprite desc_bg;

	[SerializeField]
	private tk2dSlicedSprite progress_bg;

	[SerializeField]
	private GameObject lockWithLabel;

	[SerializeField]
	private GameObject lockWithKey;

	[SerializeField]
	private GameObject progress;

	[SerializeField]
	private tk2dTextMesh titleLabel;

	[SerializeField]
	private tk2dTextMesh descLabel;

	[SerializeField]
	private PackageProgress packProgress;

	[SerializeField]
	private GameObject crown;

	[SerializeField]
	private tk2dTextMesh locklabel;

	[SerializeField]
	private GameObject lockBubble;

	[SerializeField]
	private GameObject artIcon;

	private int packageIdx;

	private Data.Package pack;

	private Action<int> OnClickEvent;

	public void Init(int packageIndex, Action<int> onClickCallback, PAGE_MODE mode)
	{
		// packageIndex counts only the filtered packs, so it must be below that filtered count.
		pack = DataContainer<Data.Root>.Data.packs.Where(p => p.onLive && p.packCategory.Equals(mode.ToString())).ToList()[packageIndex];
		// The click reports this num, not packageIndex.
		packageIdx = pack.num;
		background.spriteName = "btn_" + pack.color;
		artIcon.SetActive(false);
		// Matches "art" anywhere in the name, not only as a prefix.
		if (pack.name.Contains("art"))
		{
			background.spriteName = "artpack_packagebtn";
			artIcon.SetActive(true);
		}
		desc_bg.spriteName = "bg_info_" + pack.color;
		progress_bg.spriteName = "bg_info_" + pack.color;
		lockBubble.SetActive(IsLocked);
		progress.SetActive(!IsLocked);
		lockWithLabel.SetActive(false);
		lockWithKey.SetActive(false);
		if (IsLocked)
		{
			if (pack.unlockLevelNumber > 0)
			{
				lockWithLabel.SetActive(true);
				// Counts cleared levels across every pack, not just this one. An unlock number of
				// 50 with 42 levels cleared shows 8.
				int cleared = 0;
				DataContainer<Data.Root>.Data.packs.ForEach(delegate(Data.Package p)
				{
					cleared += p.levels.Count(l => l.record.isClear);
				});
				locklabel.text = (pack.unlockLevelNumber - cleared).ToString();
			}
			else
			{
				lockWithKey.SetActive(true);
			}
		}
		titleLabel.text = pack.title;
		titleLabel.scale = ((pack.title.Length <= 10) ? new Vector3(0.75f, 0.75f, 1f) : new Vector3(0.65f, 0.65f, 1f));
		descLabel.text = pack.description;
		packProgress.Set(pack);
		crown.SetActive(pack.IsPerfectClear);
		OnClickEvent = onClickCallback;
	}

	private void OnClickPackageButton()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		if (IsLocked && !Player.EnableCheat)
		{
			NoticeInfo param = new NoticeInfo(pack.title, pack.unlockDescription, false, "OK!", string.Empty, string.Empty);
			Scene.ShowPopup("NoticePopup", param, null);
		}
		else if (OnClickEvent != null)
		{
			OnClickEvent(packageIdx);
		}
	}

	private bool IsLocked
	{
		get
		{
			// A pack is locked only when both its data flag and its saved record say it is closed.
			return !pack.isOpen && !pack.record.isOpen;
		}
	}
}

/*
 * Lays out the package buttons for one category in a vertical scroll area. Init counts the live
 * packs for the page's mode. It takes buttons from a pool on the first call and reuses them on
 * later calls. Each button is initialised and stacked downward by btnGapY. The scroll's visible
 * length is the screen height plus the area's offset, less the banner height while a banner shows.
 * A button click opens the level scene for that pack.
 */
using PriveLio;
using PriveLio.R2;
using PriveLio.Store;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Page : MonoBehaviour
{
	[SerializeField]
	public tk2dUIScrollableArea scrollArea_y;

	[SerializeField]
	private float btnX;

	[SerializeField]
	private float btnStartY;

	[SerializeField]
	private float btnGapY;

	[SerializeField]
	private PAGE_MODE mode;

	[SerializeField]
	private float bannerPadding = 1f;

	private List<PackageButton> packList = new List<PackageButton>();

	public void Init(int pageIdx, tk2dCamera cam)
	{
		int packCount = DataContainer<Data.Root>.Data.packs.Where(p => p.onLive && p.packCategory.Equals(mode.ToString())).Count();
		float padding = (!UncleBill.IsRich) ? 0f : bannerPadding;
		// Leaves room for two extra rows. With a gap of 2, a start of 1, 5 packs and no padding,
		// this gives 2 * 7 + 1 = 15.
		float contentLength = btnGapY * (packCount + 2) + btnStartY + padding;
		bool isFirstInit = packList.Count == 0;
		for (int i = 0; i < packCount; i++)
		{
			PackageButton packageButton;
			if (isFirstInit)
			{
				packageButton = BMPool.GetItem<PackageButton>("PackageButton", scrollArea_y.contentContainer.transform);
				packList.Add(packageButton);
			}
			else
			{
				packageButton = packList[i];
			}
			packageButton.Init(i, OnClickPackageButton, mode);
			packageButton.transform.localPosition = new Vector3(btnX, btnStartY - btnGapY * i, -2f);
		}
		scrollArea_y.VisibleAreaLength = cam.ScreenExtents.height + scrollArea_y.transform.localPosition.y;
		scrollArea_y.ContentLength = contentLength;
		if (BannerAnchor.BannerActive)
		{
			float bannerHeightInPixel = AdManager.GetBannerHeightInPixel();
			float bannerHeight = BMCommon.BMTool.ConvertPixelToWorldLength(cam.ScreenCamera, bannerHeightInPixel);
			scrollArea_y.VisibleAreaLength -= bannerHeight;
		}
	}

	private void OnClickPackageButton(int idx)
	{
		// idx is the pack's num, used here as an index into the full, unfiltered pack list.
		Scene.ChangeTo("LevelScene", DataContainer<Data.Root>.Data.packs[idx]);
	}
}

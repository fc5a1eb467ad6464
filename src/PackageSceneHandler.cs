/*
 * Runs the package-selection screen, with one horizontal page per PAGE_MODE. The pager's page
 * index is cast straight to PAGE_MODE, so page order must match the enum's values. OnEnterScene
 * collects the Page components on the first entry and reuses them after that. It re-initialises
 * each page with the camera. OnChangedPage stores the mode, and RefreshUI uses it to set the title
 * from the enum name and to hide the arrow at either end.
 */
using PriveLio.R2;
using System.Collections.Generic;
using UnityEngine;

public class PackageSceneHandler : MonoBehaviour, IGameScene, IScrollLevel, IHandlerBase, IScrollPage
{
	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	[SerializeField]
	private tk2dUIScrollableArea scrollArea_x;

	[SerializeField]
	private tk2dUIScrollPage pager;

	[SerializeField]
	private tk2dTextMesh titleLabel;

	[SerializeField]
	private tk2dTextMesh titleShadow;

	[SerializeField]
	private GameObject arrowLeft;

	[SerializeField]
	private GameObject arrowRight;

	private PAGE_MODE pageMode;

	private List<Page> pageList = new List<Page>();

	public void Start()
	{
		// Jumps the pager to the stored mode without animation, so the first page shown matches
		// pageMode.
		pager.ChangePage((int)pageMode, false, 0.5f);
	}

	public void OnEnterScene(object param)
	{
		// The entry parameter is not read; the page count comes from the prebuilt custom pages.
		int pageCount = scrollArea_x.GetComponent<tk2dUIScrollPage>().customPages.Length;
		bool isFirstEnter = pageList.Count == 0;
		for (int i = 0; i < pageCount; i++)
		{
			Page page;
			if (isFirstEnter)
			{
				page = scrollArea_x.GetComponent<tk2dUIScrollPage>().customPages[i].GetComponent<Page>();
				pageList.Add(page);
			}
			else
			{
				page = pageList[i];
			}
			page.Init(i, cam);
		}
		RefreshUI();
	}

	public void RefreshUI()
	{
		titleLabel.text = pageMode.ToString();
		titleShadow.text = titleLabel.text;
		arrowLeft.SetActive(pageMode != PAGE_MODE.BASIC);
		// The right arrow hides when the mode's value equals the last page index.
		arrowRight.SetActive(pageMode != (PAGE_MODE)(pager.customPages.Length - 1));
	}

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		pageMode = (PAGE_MODE)pageIndex;
		RefreshUI();
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
	}

	public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
	{
		enable = false;
	}

	public void OnLeaveScene()
	{
	}

	public void DoDataExchange()
	{
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button_back", false, 1f);
		Scene.ChangeTo("MainScene", null);
	}

	private void OnClickBackButton()
	{
		BMSoundHelper.Play("button_back", false, 1f);
		Scene.ChangeTo("MainScene", null);
	}

	private void OnClickArrowLeft()
	{
		pager.GoToPrevPage();
		RefreshUI();
	}

	private void OnClickArrowRight()
	{
		pager.GoToNextPage();
		RefreshUI();
	}
}

/*
 * Drives the level-select screen for one package. OnEnterScene takes the package as its parameter
 * and works out how many pages its levels fill. It initialises that many LevelPage objects taken
 * from the scene's prebuilt pages and gives the pager just those pages. It then opens on the page
 * after the last cleared level. RefreshUI keeps the arrows and every page in step with the pager,
 * and paging through the arrows or a swipe calls it again.
 */
using PriveLio.R2;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IScrollLevel, IHandlerBase, IScrollPage
{
	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	[SerializeField]
	private tk2dUIScrollableArea scrollArea;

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

	[SerializeField]
	private Transform pageRoot;

	[SerializeField]
	private GameObject[] allPages;

	private Data.Package pack;

	private List<LevelPage> pageList = new List<LevelPage>();

	public void OnEnterScene(object param)
	{
		pack = (Data.Package)param;
		// Ceiling division: if a page held 30 levels, 45 levels would give (44 / 30) + 1 = 2
		// pages.
		int pageCount = (pack.levels.Length - 1) / LevelPage.levelsPerPage + 1;
		// Every prebuilt page is switched on and given to the pager first. The used subset
		// replaces them further down.
		allPages.ForEach(delegate(GameObject p)
		{
			p.SetActive(true);
		});
		pager.customPages = allPages;
		pager.PageCount = 5;
		// Pages left from an earlier visit are cleaned and dropped before the list is filled again.
		pageList.ForEach(delegate(LevelPage p)
		{
			p.Clean();
		});
		pageList.Clear();
		// Reads pages by index from the scroll area's custom pages, so that array must hold at
		// least pageCount entries.
		for (int i = 0; i < pageCount; i++)
		{
			LevelPage levelPage = scrollArea.GetComponent<tk2dUIScrollPage>().customPages[i].GetComponent<LevelPage>();
			pageList.Add(levelPage);
			levelPage.Init(i, pack);
		}
		titleLabel.text = pack.title;
		// Titles of 8 characters or fewer get the larger scale. The shadow is scaled separately,
		// to 0.8 or 0.67.
		titleLabel.scale = ((titleLabel.text.Length <= 8) ? new Vector3(0.6f, 0.6f, 1f) : new Vector3(0.5f, 0.5f, 1f));
		titleShadow.text = titleLabel.text;
		titleShadow.scale = ((titleLabel.text.Length <= 8) ? new Vector3(0.8f, 0.8f, 1f) : new Vector3(0.67f, 0.67f, 1f));
		pager.customPages = pageList.Select(p => p.gameObject).ToArray();
		pager.PageCount = pageCount;
		int openPage;
		// Opens on the page holding the level after the last cleared one: an index of 29 is the
		// 30th level, so page 1 comes next. Pages stop at 4, or at the pack's last page.
		if (pack.LastClearedLevelIdx >= 119)
		{
			openPage = 4;
		}
		else if (pack.LastClearedLevelIdx >= 89)
		{
			openPage = 3;
		}
		else if (pack.LastClearedLevelIdx >= 59)
		{
			openPage = 2;
		}
		else if (pack.LastClearedLevelIdx >= 29)
		{
			openPage = 1;
		}
		else
		{
			openPage = 0;
		}
		// Clamped so a pack with fewer pages than the cleared index suggests still opens on its
		// last page.
		pager.ChangePage(Mathf.Min(openPage, pageCount - 1), false, 0.5f);
		RefreshUI();
	}

	public void RefreshUI()
	{
		arrowLeft.SetActive(pager.PageIndex != 0);
		// The last page index is the page count minus one, using the same division as
		// OnEnterScene.
		arrowRight.SetActive(pager.PageIndex != (pack.levels.Length - 1) / LevelPage.levelsPerPage);
		pageList.ForEach(delegate(LevelPage p)
		{
			p.Refresh();
		});
	}

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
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
		Scene.ChangeTo("PackageScene", null);
	}

	public void OnClickBackButton()
	{
		BMSoundHelper.Play("button_back", false, 1f);
		Scene.ChangeTo("PackageScene", null);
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

// Stand-in for 2D Toolkit (tk2d): plain components holding what the scripts set; not the plug-in.
// Nothing is drawn.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

// World extents of the screen (1 unit = 100 pixels), shrunk by the zoom factor.
public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1f;

	public Rect ScreenExtents
	{
		get
		{
			float w = Screen.width / 100f / ZoomFactor, h = Screen.height / 100f / ZoomFactor;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}

	public Camera ScreenCamera
	{
		get
		{
			var cam = GetComponent<Camera>();
			return cam != null ? cam : Camera.main;
		}
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;

	// A press and release on the item, as a touch would give.
	public void SimulateClick()
	{
		if (OnDown != null)
			OnDown();
		if (OnUp != null)
			OnUp();
		if (OnClick != null)
			OnClick();
	}
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public float VisibleAreaLength;
	public float ContentLength;
}

// Pages side by side; a page change tells the handler (an IScrollPage) which page is shown.
public class tk2dUIScrollPage : MonoBehaviour
{
	public GameObject[] customPages = new GameObject[0];
	public MonoBehaviour handler;
	int pageCount = -1;

	public int PageIndex { get; private set; }

	// Unless set, one page per custom page.
	public int PageCount
	{
		get { return pageCount >= 0 ? pageCount : customPages.Length; }
		set { pageCount = value; }
	}

	public void ChangePage(int index, bool animate = true, float duration = 0.5f)
	{
		PageIndex = Math.Max(0, Math.Min(index, PageCount - 1));
		var target = handler as IScrollPage;
		if (target != null)
			target.OnChangedPage(this, PageIndex < customPages.Length ? customPages[PageIndex] : null, PageIndex);
	}

	public void GoToPrevPage()
	{
		ChangePage(PageIndex - 1);
	}

	public void GoToNextPage()
	{
		ChangePage(PageIndex + 1);
	}
}

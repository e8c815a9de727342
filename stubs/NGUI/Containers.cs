// Stand-in for NGUI (Tasharen Entertainment's UI kit for Unity), written for this project from its callers in src/:
// only the members the game calls. Containers: UIPanel, UIScrollView, UIProgressBar, UIScrollBar, UIGrid, UITable.
// The grid and table place their children for real; panels hold their alpha and clip offset.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	Vector2 mClipOffset = Vector2.zero;

	public float alpha { get; set; }

	// offset of the clipping region: a scroll view moves the panel one way and the clip region the other
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// rebuilds the panel's draw calls: nothing is drawn on a machine with no screen
	public void Invalidate(bool includeChildren)
	{
	}
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	bool mRemembered = false;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (mRemembered)
			return;
		mRemembered = true;
		mStartPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	// scrolls back to the start of the content (where the view was laid out)
	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset = mStartClipOffset;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;

	float mValue = 1f;

	// 0..1
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : UIProgressBar
{
}

public class UIGrid : MonoBehaviour
{
	public enum Sorting
	{
		None = 0,
		Custom = 4,
	}

	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public System.Comparison<Transform> onCustomSort;

	void Start()
	{
		Reposition();
	}

	// the children in the order the grid lays them out
	List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}

		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	// places the children cell by cell: maxPerLine cells per row (0: one row), rows go down
	public virtual void Reposition()
	{
		ResetPosition(GetChildList());
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	void Start()
	{
		Reposition();
	}

	// stacks the active children top-down by the size of their widgets (the game's tables are single columns)
	public virtual void Reposition()
	{
		Transform myTrans = transform;
		float y = 0f;
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeSelf)
				continue;

			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 pos = t.localPosition;
			pos.x = -b.min.x;
			pos.y = y - b.max.y;
			t.localPosition = pos;
			y -= b.size.y;
		}
	}
}

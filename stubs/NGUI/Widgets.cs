// Stand-in for NGUI (Tasharen Entertainment's UI kit for Unity), written for this project from its callers in src/:
// only the members the game calls. Widgets: UIWidget, UILabel, UIBasicSprite, UISprite, UI2DSprite, UIAtlas, UIFont.
// Widgets hold their text, colour, alpha, size, depth and pivot; nothing is drawn (the engine stand-in has no screen).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mWidth = 100;
	int mHeight = 100;
	int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	// 0..1 offset of the pivot inside the widget (x from the left, y from the bottom)
	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(pivot); }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ResizeFreely = 2,
		ResizeHeight = 3,
	}

	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value == null ? "" : value; }
	}

	public Overflow overflowMethod { get; set; }

	public UIFont bitmapFont;
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	public Flip flip { get; set; }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;

	string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UIAtlas : MonoBehaviour
{
	// an atlas that stands for another one (the game swaps in the atlas loaded from its asset bundle)
	public UIAtlas replacement;
}

public class UIFont : MonoBehaviour
{
}

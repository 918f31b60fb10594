// Stand-in for NGUI's UIWidget and its UILabel, UISprite and UITexture: they keep the values the game sets and draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color { get; set; } = Color.white;

	public float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}

	public int depth { get; set; }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
}

public class UILabel : UIWidget
{
	string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public int fontSize { get; set; } = 16;
	public Color effectColor { get; set; } = Color.black;
	public NGUIText.Alignment alignment { get; set; }
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

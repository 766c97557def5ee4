// Replacement for the NGUI UI library: the widgets the game sets (label text, sprite name, alpha, panels, buttons). Nothing is drawn.
using UnityEngine;

/// <summary>Base of the drawn NGUI widgets: holds the alpha the game sets and reads.</summary>
public class UIWidget : MonoBehaviour
{
	float alphaValue = 1f;

	public float alpha
	{
		get { return alphaValue; }
		set { alphaValue = value; }
	}
}

public class UILabel : UIWidget
{
	string textValue = "";

	/// <summary>Setting null or empty gives the empty string, as NGUI does.</summary>
	public string text
	{
		get { return textValue; }
		set { textValue = value ?? ""; }
	}

	/// <summary>Hands this label's print settings to NGUIText. There are no fonts: NGUIText measures
	/// every label with the same fixed character width and line height, so nothing changes here.</summary>
	public void UpdateNGUIText()
	{
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIPanel : MonoBehaviour
{
	float alphaValue = 1f;

	/// <summary>Kept between 0 and 1.</summary>
	public float alpha
	{
		get { return alphaValue; }
		set { alphaValue = Mathf.Clamp01(value); }
	}
}

public class UIButton : MonoBehaviour
{
}

// Stand-in for the NGUI widgets the game's GUI uses: labels, sprites, textures, sliders, buttons,
// anchors and stretches. They hold what is set on them; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
	public float fillAmount = 1f;

	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	float current;

	/// <summary>0 to 1.</summary>
	public float value {
		get { return current; }
		set { current = Mathf.Clamp01(value); }
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose click is being handled.</summary>
	public static UIButton current;

	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color disabledColor = Color.gray;
	public Color hover = Color.white;

	public void UpdateColor(bool instant) { }
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style;
	public Vector2 relativeSize = new Vector2(1f, 1f);
	public bool runOnlyOnce = true;
}

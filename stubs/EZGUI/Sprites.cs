// Small working replacement for EZ GUI's sprites (SpriteRoot, PackedSprite, SpriteText): sizes, colours and texts kept as data, no drawing.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = new Color(1f, 1f, 1f, 1f);

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}

public class PackedSprite : SpriteRoot
{
}

public class SpriteText : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public float characterSize = 1f;
	// Widest a line may be (0 = no limit); kept for the layout code, text is not wrapped.
	public float maxWidth;

	[SerializeField] private string text = "";

	// What the label says (what the host's `show` prints).
	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	// Width the string takes at the current character size: one characterSize per character.
	public float GetWidth(string s)
	{
		return (s == null ? 0 : s.Length) * characterSize;
	}
}

// Stand-in for the NGUI widget kit: plain components that hold the values the game gives them.
// Nothing is drawn; the host prints the labels' text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public int width = 100;
	public int height = 20;

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public float fillAmount = 1f;
	public string spriteName = string.Empty;
	public int width = 100;
	public int height = 100;

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UITexture : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset = Vector2.zero;
}

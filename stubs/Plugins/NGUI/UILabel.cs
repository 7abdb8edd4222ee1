// Stand-in for NGUI's UILabel: a widget printing text in a font at a size.
// AssumeNaturalSize sizes the widget to the text (half the font size a character, one font size a line).
using UnityEngine;

public class UILabel : UIWidget
{
	private string m_text = string.Empty;
	[SerializeField]
	private int m_fontSize = 16;
	[SerializeField]
	private Font m_trueTypeFont;

	public string text
	{
		get { return m_text; }
		set { m_text = value ?? string.Empty; }
	}

	public int fontSize
	{
		get { return m_fontSize; }
		set { m_fontSize = value; }
	}

	public Font trueTypeFont
	{
		get { return m_trueTypeFont; }
		set { m_trueTypeFont = value; }
	}

	public void AssumeNaturalSize()
	{
		string[] lines = m_text.Split('\n');
		int longest = 0;
		foreach (string line in lines)
		{
			longest = Mathf.Max(longest, line.Length);
		}
		width = Mathf.CeilToInt(longest * m_fontSize * 0.5f);
		height = lines.Length * m_fontSize;
	}
}

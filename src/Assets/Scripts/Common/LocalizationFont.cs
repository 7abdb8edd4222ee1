using UnityEngine;
using System.Collections.Generic;

///
/// Font of the current language for the labels that UILocalizeFont follows
///
public class LocalizationFont
{
	// Font for a language that the default font can't print (Resources/Font/<name>)
	private class FontInfo
	{
		public string fontName;
		public float rate;
		public Vector2 offset;
	}

	private Dictionary<string, FontInfo> m_dicFontInfo = new Dictionary<string, FontInfo>()
	{
		{ CommonDefine.LANGUAGE.Korean.ToString(), new FontInfo() { fontName = "Korean", rate = 1f, offset = Vector2.zero } },
	};

	private Dictionary<string, Font> m_dicFont = new Dictionary<string, Font>();

	/// The font to print defFont's labels with in the current language (defFont itself when the language needs no other),
	/// the size rate and the position offset
	public bool TryGetFont(string defFont, int defFontSize, out Font font, out float rate, out Vector2 offset)
	{
		FontInfo info;
		if (m_dicFontInfo.TryGetValue(Localization.language, out info))
		{
			font = LoadFont(info.fontName);
			rate = info.rate;
			offset = info.offset;
		}
		else
		{
			font = LoadFont(defFont);
			rate = 1f;
			offset = Vector2.zero;
		}

		return font != null;
	}

	private Font LoadFont(string fontName)
	{
		Font font;
		if (!m_dicFont.TryGetValue(fontName, out font) || font == null)
		{
			font = Resources.Load<Font>("Font/" + fontName);
			m_dicFont[fontName] = font;
		}
		return font;
	}
}

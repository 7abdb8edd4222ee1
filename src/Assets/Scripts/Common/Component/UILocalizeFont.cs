/*
 * Replaces the font of a UILabel or TextMesh on this object with a localized one from the
 * LocalizationFont singleton, scales its size and can shift its position. On the first enable it
 * records the original font name, size and local position, and later enables reuse these values.
 * OnLocalize looks up a replacement by that name and size and applies it. It re-runs on
 * Localization.onLocalize only when the object has no UIRoot parent.
 */
using UnityEngine;

public class UILocalizeFont : MonoBehaviour {

	[SerializeField]
	bool isUseOffset = true;

	string m_defFont = string.Empty;
	int m_defFontSize;
	Vector3 m_defPosition;
	
	UILabel m_label;
	TextMesh m_textMesh;

	void OnEnable () {

		// The position is recorded only while no default font is known, so later enables keep the
		// first position rather than one already shifted by an offset.
		if (string.IsNullOrEmpty (m_defFont))
			m_defPosition = this.transform.localPosition;

		var label = this.GetComponent<UILabel>();
		if ( null != label && null != label.trueTypeFont)
		{
			m_label = label;
			
			if (string.IsNullOrEmpty (m_defFont)) 
			{
				m_defFont = m_label.trueTypeFont.name;
				m_defFontSize = m_label.fontSize;
			}
		}
		else
		{
			m_textMesh = this.GetComponent<TextMesh>();
			if (m_textMesh != null && string.IsNullOrEmpty (m_defFont)) 
			{
				m_defFont = m_textMesh.font.name;
				m_defFontSize = m_textMesh.fontSize;
			}
		}
		
		if( m_label != null || m_textMesh != null )
		{
			if (this.GetComponentInParent<UIRoot>() == null) 
			{
				Localization.onLocalize += OnLocalize; 
			}
		}
		
		OnLocalize();
	}
	
	void OnDisable ()
	{
		Localization.onLocalize -= OnLocalize;
	}
	
	private void OnLocalize ()
	{
        Font font = null;
        float rate = 0;
        Vector2 offset = Vector2.zero;
        if ( Singleton<LocalizationFont>.Instance.TryGetFont(m_defFont, m_defFontSize, out font, out rate, out offset) ) 
        {
			if(m_label != null)	{
				m_label.trueTypeFont = font;
                // The size is always derived from the recorded default, so repeated calls don't
                // compound; for example 21 at rate 1.1 gives 23.1, truncated to 23.
                m_label.fontSize = (int)(m_defFontSize * rate);
			}
			else if(m_textMesh != null) {
				m_textMesh.font = font;
                m_textMesh.fontSize = (int)(m_defFontSize * rate);
				// A TextMesh draws with its renderer's material, so that material must be switched
				// to the new font's material as well.
				m_textMesh.GetComponent<Renderer>().sharedMaterial = font.material;
			}

			if (isUseOffset)
				this.transform.localPosition = new Vector3 (m_defPosition.x + offset.x, m_defPosition.y + offset.y, m_defPosition.z);
		}
	}
}

/*
 * Sets a TextMesh's text to the localized string for the serialized key on enable, and again on
 * every Localization.onLocalize until disabled.
 */
using UnityEngine;

public class UILocalizeTextMesh : MonoBehaviour {

	[SerializeField]
	string key = string.Empty;

	private TextMesh m_textMesh;

	void OnEnable ()
	{
		m_textMesh = this.GetComponent<TextMesh>();
		
		OnLocalize();
		
		Localization.onLocalize += OnLocalize;
	}
	
	void OnDisable ()
	{
		Localization.onLocalize -= OnLocalize;
	}
	
	private void OnLocalize ()
	{
		if( m_textMesh != null )
		{
			m_textMesh.text = Localization.Get(key);		
		}
	}
}

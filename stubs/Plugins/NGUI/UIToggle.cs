// Stand-in for NGUI's UIToggle: a checkbox whose value flips when it is clicked while enabled.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	private bool m_value = false;

	public bool value
	{
		get { return m_value; }
		set { m_value = value; }
	}

	void OnClick()
	{
		if (enabled) m_value = !m_value;
	}
}

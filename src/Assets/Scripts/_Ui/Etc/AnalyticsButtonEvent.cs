/*
 * Logs a click on this object by name, grouped under its nearest UIPopupPanel, found on itself or
 * a parent; with no such panel it logs nothing.
 */
using UnityEngine;

public class AnalyticsButtonEvent : MonoBehaviour {
    void OnClick()
    {
        UIPopupPanel uiPopupPanel = GetComponentInParent<UIPopupPanel>();
        if (uiPopupPanel != null)
        {
            AnalyticsManager.Instance.ClickButton (uiPopupPanel, this.gameObject.name);
        }
    }
}

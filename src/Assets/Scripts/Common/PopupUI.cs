/*
 * Singleton that owns the popup panels. At OnAwake it caches every UIPopupPanel under each UIRoot
 * by name and hides it, remembers the root with an orthographic camera, and builds a hidden
 * touch-blocking panel. GetPanel returns a cached panel or loads one from Resources, and the
 * two-button PlayMessage queues messages so that PanelMessage shows them one at a time, in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 共通ポップアップ管理シングルトン
/// </summary>
public class PopupUI : MonoSingletonNoCreate<PopupUI>
{
	// インターフェース
	private UIRoot m_uiRoot2D;
	private UIPopupPanel m_inputDefence;
	private Dictionary<string, UIPopupPanel> m_dictPanel = new Dictionary<string, UIPopupPanel>();
	// パネル操作
	private Queue<MessageInfo> m_qMessageInfo = new Queue<MessageInfo>();
	private Coroutine m_coroutineWaitMessageAndNext;

	private class MessageInfo
	{
		public string head = string.Empty;
		public string message = string.Empty;
		public string btnOkText = string.Empty;
		public string btnCancelText = string.Empty;
		public System.Action eventOk;
		public System.Action eventCancel;
	}

	/// Awake
	protected override void OnAwake()
	{
		// Panelのインスタンスを登録
		var uiRootList = GameObject.FindObjectsOfType<UIRoot>();
		foreach (var uiRoot in uiRootList)
		{
			// Passing true includes panels on inactive objects, so hidden popups are found too.
			var panelList = uiRoot.GetComponentsInChildren<UIPopupPanel>(true);
			foreach (var panel in panelList)
			{
				if (panel == null) continue;

				// Names must be unique across all roots, because Dictionary.Add throws on a
				// repeated key.
				m_dictPanel.Add(panel.name, panel);
				panel.SetActive(false);
			}

			// Panels loaded later by GetPanel are parented under the root picked here.
			if (uiRoot.GetComponentInChildren<Camera>().orthographic)
			{
				m_uiRoot2D = uiRoot;
			}
		}

		// Panelを追加する
		MakeTouchDefencePopup();
	}

	// TouchDeffencePopupつくるよ　Panelのみで何もいれないと更新かからんから
	private void MakeTouchDefencePopup()
	{
		// Popup生成
		GameObject panelGameObj = new GameObject("__PopupUI__InputDefence");
		panelGameObj.layer = LayerMask.NameToLayer("UI");
		panelGameObj.AddComponent<UIPanel>();
		m_inputDefence = panelGameObj.AddComponent<UIPopupPanel>();
		Utility.SetParentSaveChildLocalTranform(UIRoot.list[0].transform, panelGameObj.transform);

		GameObject widgetColliderGameObj = new GameObject("WidgetCollider");
		Utility.SetParentSaveChildLocalTranform(panelGameObj.transform, widgetColliderGameObj.transform);
		UICamera uiCamera = UICamera.FindCameraForLayer(panelGameObj.layer);
		// 2D event types raycast with 2D physics, which ignores 3D colliders, so the collider type
		// must match the camera's event type.
		if (uiCamera != null && (uiCamera.eventType == UICamera.EventType.World_2D || uiCamera.eventType == UICamera.EventType.UI_2D))
		{
			BoxCollider2D boxCollider = widgetColliderGameObj.AddComponent<BoxCollider2D>();
			// A 2000 by 2000 box under a widget lets the panel catch touches over a large area,
			// blocking input beneath it.
			boxCollider.size = new Vector3(2000, 2000, 1.0f);
		}
		else
		{
			BoxCollider boxCollider = widgetColliderGameObj.AddComponent<BoxCollider>();
			boxCollider.size = new Vector3(2000, 2000, 1.0f);
		}
		widgetColliderGameObj.AddComponent<UIWidget>();
		widgetColliderGameObj.layer = LayerMask.NameToLayer("UI");

		panelGameObj.SetActive(false);
	}

	private string MakeResourcesPath(string panelName)
	{
		return "UI/" + panelName;
	}
	
	public UIPopupPanel GetPanel(string panelName)
	{
		if (string.IsNullOrEmpty(panelName)) return null;

		UIPopupPanel panel = null;
		// On a cache miss, loads the prefab at "UI/" plus the name, for example UI/PanelMessage.
		if (!m_dictPanel.TryGetValue(panelName, out panel))
		{
			Object prefab = Resources.Load(MakeResourcesPath(panelName));
			GameObject go = prefab != null ? GameObject.Instantiate(prefab) as GameObject : null;
			if (go != null)
			{
				panel = go.GetComponent<UIPopupPanel>();
				if (panel != null)
				{
					m_dictPanel.Add(panelName, panel);
					go.SetActive(false);
					Utility.SetParentSaveChildLocalTranform(m_uiRoot2D.transform, go.transform);
				}
				else
				{
					// A prefab without a UIPopupPanel is destroyed at once and null is returned.
					// Nothing is cached, so the load repeats on the next call.
					GameObject.DestroyImmediate(go);
				}
			}
		}

		return panel;
	}

	public T GetPanel<T>(string panelName) where T : UIPopupPanel
	{
		return (T)GetPanel(panelName);
	}

	public T GetPanel<T>() where T : UIPopupPanel
	{
		// The type name is used as the panel name; the cast throws InvalidCastException if that
		// panel has another type.
		return (T)GetPanel(typeof(T).Name);
	}

	[ContextMenu("PlayTouchDefence")]
	// タッチ防止パネル作動（Z)インスペンター検証用
	public void PlayTouchDefence()
	{
		UIPopupPanelManager.PlayPopup(m_inputDefence);
	}

	[ContextMenu("StopTouchDefence")]
	// タッチ防止パネル停止（Z）インスペンター検証用
	public void StopTouchDefence()
	{
		m_inputDefence.Out();
	}

	public void PlayMessage(string head, string message, string btnOkText, System.Action eventOk)
	{
		// This one-button form fills the shared PanelMessage and shows it at once, without
		// queueing.
		PanelMessage panelMessage = GetPanel<PanelMessage>();
		panelMessage.SetDataOk(head, message, btnOkText, eventOk);
		UIPopupPanelManager.PlayPopup(panelMessage);
	}

	public void PlayMessage(string head, string message, string btnOkText, string btnCancelText, System.Action eventOk, System.Action eventCancel)
	{
		// A message waits if one is shown or any is queued, so later calls never overtake earlier
		// ones.
		if (IsPlayingMessage)
		{
			m_qMessageInfo.Enqueue(new MessageInfo() { head = head, message = message, btnOkText = btnOkText, btnCancelText = btnCancelText, eventOk = eventOk, eventCancel = eventCancel });

			if (m_coroutineWaitMessageAndNext != null)
			{
				StopCoroutine(m_coroutineWaitMessageAndNext);
			}
			// Only one waiter runs at a time; restarting it is harmless because it only polls the
			// panel.
			m_coroutineWaitMessageAndNext = StartCoroutine(WaitMessageAndNext());
		}
		else
		{
			PlayMessageNow(head, message, btnOkText, btnCancelText, eventOk, eventCancel);
		}
	}

	public void PlayMessageNow(string head, string message, string btnOkText, string btnCancelText, System.Action eventOk, System.Action eventCancel)
	{
		PanelMessage panelMessage = GetPanel<PanelMessage>();
		panelMessage.SetDataOkCancel(head, message, btnOkText, btnCancelText, eventOk, eventCancel);
		UIPopupPanelManager.PlayPopup(panelMessage);

		// 待ちのメッセージあったら次もみる
		if (m_qMessageInfo.Count > 0)
		{
			if (m_coroutineWaitMessageAndNext != null)
			{
				StopCoroutine(m_coroutineWaitMessageAndNext);
			}
			m_coroutineWaitMessageAndNext = StartCoroutine(WaitMessageAndNext());
		}
	}

	IEnumerator WaitMessageAndNext()
	{
		PanelMessage panelMessage = GetPanel<PanelMessage>();
		while (true)
		{
			// Polls each frame until the shared PanelMessage is no longer active, meaning the
			// shown message was closed.
			if (!panelMessage._activeSelf)
			{
				break;
			}
			yield return null;
		}

		// Dequeues one message; PlayMessageNow restarts this waiter while more remain, so a queue
		// of three is shown over three closes.
		var info = m_qMessageInfo.Dequeue();
		PlayMessageNow(info.head, info.message, info.btnOkText, info.btnCancelText, info.eventOk, info.eventCancel);
	}

	public bool IsPlayingMessage
	{
		get { 
			PanelMessage panelMessage = GetPanel<PanelMessage>();
			// Stays true while messages are queued, even after the panel closes, which keeps the
			// order in PlayMessage.
			return (panelMessage._activeSelf || m_qMessageInfo.Count > 0);
		}
	}
}

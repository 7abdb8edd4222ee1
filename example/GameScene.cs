// The host's part of the game: builds the scene Unity would load, steps its frames and passes the player's taps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class GameScene
{
	// The managers the game finds with FindObjectOfType or MonoSingletonNoCreate<T>.Instance.
	static readonly Type[] s_managers =
	{
		typeof(PhaseManager), typeof(PhaseInitialize), typeof(PhaseMain), typeof(PhaseGame), typeof(PhaseResult),
		typeof(PhaseSetting), typeof(PopupUI), typeof(AccountManager), typeof(ShopManager), typeof(AudioManager),
		typeof(PlatformManager), typeof(GameCenterManager), typeof(AnalyticsManager), typeof(AdManager),
		typeof(VideoShareManager), typeof(CaptureManager), typeof(CommonUI), typeof(ShareManager),
	};

	public static GameObject UIRootObject { get; private set; }

	// What the saved scene holds that the fields' types don't say: the objects the game takes a component from,
	// and the lengths of the arrays that the game indexes.
	static GameScene()
	{
		Type[] button = { typeof(UIButton), typeof(BoxCollider) };
		Type[] toggle = { typeof(UIToggle), typeof(BoxCollider) };
		foreach (var key in new[] { "PanelResult.btnPowerUp", "PanelCollection.btnStart", "PanelCollection.btnShare",
			"PanelCollection.btnGacha", "PanelPowerUp.btnPowerUp", "PanelInvite.btnInvite", "PanelWinPrize.btnDrawBallGem",
			"PanelGame.btnBoost" })
		{
			Host.ExtraComponents[key] = button;
		}
		Host.ExtraComponents["PanelInvite.btnSelectAll"] = toggle;
		Host.ExtraComponents["PanelInviteSlot.btnSelect"] = toggle;

		int languages = Enum.GetValues(typeof(CommonDefine.LANGUAGE)).Length - 1;
		foreach (var field in new[] { "labelLanguage", "goSelected", "btnLanguage" })
		{
			Host.ArrayLengths["PanelLanguage." + field] = languages;
		}
		foreach (var field in new[] { "btnCoinTab", "btnGemTab", "btnBoostTab" })
		{
			Host.ArrayLengths["PanelShop." + field] = 1;
		}
		Host.ArrayLengths["PanelMainmenu.texBalls"] = 1;
	}

	// A fresh scene: the managers, and a UIRoot with its camera and every popup panel named by its class.
	public static void Build()
	{
		Host.Reset();
		GameServerStandIn.Register();
		Host.BuildScene(() =>
		{
			UIRootObject = new GameObject("UIRoot");
			UIRootObject.layer = LayerMask.NameToLayer("UI");
			UIRootObject.AddComponent<UIRoot>();
			var cameraObject = new GameObject("Camera");
			cameraObject.transform.SetParent(UIRootObject.transform, false);
			cameraObject.AddComponent<Camera>().orthographic = true;
			cameraObject.AddComponent<UICamera>();

			var panelTypes = typeof(UIPopupPanel).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(UIPopupPanel)) && !t.IsAbstract).OrderBy(t => t.Name);
			foreach (var type in panelTypes)
			{
				var panel = new GameObject(type.Name);
				panel.transform.SetParent(UIRootObject.transform, false);
				panel.AddComponent<UIPanel>();
				panel.AddComponent(type);
			}
			PanelMainmenuScrollView(UIRootObject.GetComponentInChildren<PanelMainmenu>(true));

			foreach (var type in s_managers)
			{
				new GameObject(type.Name).AddComponent(type);
			}
		});
	}

	// The main menu's pages scroll in one view that centres on a page.
	static void PanelMainmenuScrollView(PanelMainmenu panel)
	{
		var view = new GameObject("uiScrollView");
		view.transform.SetParent(panel.transform, false);
		view.AddComponent<UIPanel>();
		Set(panel, "uiScrollView", view.AddComponent<UIScrollView>());
		Set(panel, "rankCenterOnChild", view.AddComponent<UICenterOnChild>());
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	// Runs frames for that much time.
	public static void Wait(float seconds)
	{
		Host.Run(seconds);
	}

	// The active object at a path from the UI root, or with a unique name.
	public static GameObject Find(string path)
	{
		var all = UnityEngine.Object.FindObjectsOfType<Transform>();
		var byPath = all.Where(t => PathOf(t) == path).ToList();
		if (byPath.Count > 0) return byPath[0].gameObject;
		var byName = all.Where(t => t.name == path || PathOf(t).EndsWith("/" + path)).ToList();
		return byName.Count == 1 ? byName[0].gameObject : null;
	}

	static string PathOf(Transform t)
	{
		var names = new List<string>();
		for (; t != null && t.gameObject != UIRootObject; t = t.parent) names.Insert(0, t.name);
		return string.Join("/", names);
	}

	public static void Press(GameObject target, Vector2 position)
	{
		Host.SetTouch(true, position);
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Host.Step();
	}

	public static void Release(GameObject target, Vector2 position)
	{
		Host.SetTouch(false, position);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Host.Step();
	}

	// The player's tap: press, release and click, as NGUI's camera sends them; an IMGUI button by its caption.
	public static bool Click(string path)
	{
		var target = Find(path);
		if (target == null)
		{
			Host.ClickGUI(path);
			Host.Step();
			return false;
		}
		var position = new Vector2(Screen.width / 2, Screen.height / 2);
		Press(target, position);
		Host.SetTouch(false, position);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Host.Step();
		return true;
	}

	// The screen as text: each active panel and the text of its active labels.
	public static string Screenshot()
	{
		var text = new StringBuilder();
		foreach (var panel in UnityEngine.Object.FindObjectsOfType<UIPopupPanel>().OrderBy(p => p.name))
		{
			text.Append("[").Append(panel.name).Append("]");
			foreach (var label in panel.GetComponentsInChildren<UILabel>())
			{
				if (string.IsNullOrEmpty(label.text)) continue;
				text.Append(" ").Append(label.name).Append("=\"").Append(label.text.Replace("\n", " ")).Append("\"");
			}
			text.AppendLine();
		}
		return text.ToString();
	}
}

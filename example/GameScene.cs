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
			"PanelGame.btnBoost", "PanelMainmenu.btnGameCenter",
			"PanelResult.btnVideoShare", "PanelPopupNewRecord.btnVideoShare" })
		{
			Host.ExtraComponents[key] = button;
		}
		Host.ExtraComponents["PanelInvite.btnSelectAll"] = toggle;
		Host.ExtraComponents["PanelInviteSlot.btnSelect"] = toggle;
		Host.ExtraComponents["PanelMainmenuWeekly.originalSlot"] = new[] { typeof(SlotUserInfo) };
		Host.ExtraComponents["PanelMainmenuAllTime.originalSlot"] = new[] { typeof(SlotUserInfo) };
		Host.ExtraComponents["PanelMainmenuBall.originalSlot"] = new[] { typeof(SlotUserCollectionInfo) };
		Host.ExtraComponents["PanelInvite.originalObject"] = new[] { typeof(PanelInviteSlot) };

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
		int skillTypes = Enum.GetValues(typeof(CommonDefine.BALLCOLLECTIONSKILLTYPE)).Length - 1;
		foreach (var key in new[] { "PanelWinPrizeBonusSkill.iconTextures", "PanelWinPrizeBonusSkill.colorValues",
			"PanelMainmenuAbility.iconTextures", "PanelAbilitySlot.iconTextures", "PanelAbilitySlot.colorValues" })
		{
			Host.ArrayLengths[key] = skillTypes;
		}
		Host.ArrayLengths["PanelAbility.panelAbilitySlots"] = CommonDefine.BALL_COLLECTION_SKILL_COUNT_MAX;
		Host.ArrayLengths["PanelWinPrize.audioBallGrade"] = Enum.GetValues(typeof(CommonDefine.BALLGRADETYPE)).Length;
		Host.ArrayLengths["PanelWeeklyReward.labelRankNums"] = 4;
		Host.ArrayLengths["PanelActiveAudio.activeAudioClips"] = 1;
		Host.ExtraComponents["PanelGame.boostCooltimeEndEffect"] = new[] { typeof(LowSpecDeactiver) };
		// In the play: a sprite a wall type, an effect a ball state, a text page a tutorial step.
		int wallTypes = Enum.GetValues(typeof(CommonDefine.WALLTYPE)).Length;
		Host.ArrayLengths["WallObject.wallSprites"] = wallTypes;
		Host.ArrayLengths["WallObject.backSprites"] = wallTypes;
		Host.ArrayLengths["BallObject.goStateEffects"] = Enum.GetValues(typeof(CommonDefine.BALLSTATE)).Length - 1;
		Host.ArrayLengths["PanelTutorial.panelTutorialTexts"] = (int)PanelTutorial.Type.MAX_NUM;
		foreach (var field in new[] { "objTexts", "animTexts", "animTextNames" })
		{
			Host.ArrayLengths["PanelTutorialText." + field] = 1;
		}
		Host.ArrayLengths["PanelMessage.labelHeads"] = 1;
		Host.ArrayLengths["PanelMessage.labelMessages"] = 1;
		// A label a ball grade.
		Host.ArrayLengths["PanelRequiredBall.labelMyBallCounts"] = 3;
		Host.ArrayLengths["PanelRequiredBall.labelBallToLevelCount"] = 3;
		// The clips: a panel's in and out, the power-up, which outlasts the 1.5 s that PanelPowerUp waits, and the pause panels' effect.
		Host.ClipLengths["PanelIn"] = 0.3f;
		Host.ClipLengths["PanelOut"] = 0.3f;
		Host.ClipLengths["PowerUp"] = 2f;
		Host.ClipLengths["Effect"] = 1f;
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
				// Each panel comes in and goes out by its clips, but for two that have none: the logo, which asks to go out
				// each frame once its own clip ends, and the power-up, whose own OnAniFinish would stop the wait for its out clip.
				var popup = panel.AddComponent(type);
				if (type == typeof(PanelLogoPM) || type == typeof(PanelPowerUp)) continue;
				PopupField("animationObject").SetValue(popup, panel.AddComponent<Animation>());
				PopupField("inAnimationName").SetValue(popup, "PanelIn");
				PopupField("outAnimationName").SetValue(popup, "PanelOut");
			}
			// The perfect sign goes out by itself once its animation has played.
			PopupField("isAutomaticallyOut").SetValue(UIRootObject.GetComponentInChildren<PanelPerfect>(true), true);
			PanelMainmenuScrollView(UIRootObject.GetComponentInChildren<PanelMainmenu>(true));
			ShopSlots(UIRootObject.GetComponentInChildren<PanelShop>(true));
			PanelCollectionScrollViews(UIRootObject.GetComponentInChildren<PanelCollection>(true));

			foreach (var type in s_managers)
			{
				new GameObject(type.Name).AddComponent(type);
			}
			PanelPowerUpCenters(UIRootObject.GetComponentInChildren<PanelPowerUp>(true));
			SceneComponents(UIRootObject.transform);
			InGame();
		}, () =>
		{
			// The labels print in the language's font, and the panels' buttons, but the play's touch area, report their taps.
			foreach (var label in UIRootObject.GetComponentsInChildren<UILabel>(true))
			{
				label.trueTypeFont = new Font("Default");
				label.gameObject.AddComponent<UILocalizeFont>();
			}
			foreach (var button in UIRootObject.GetComponentsInChildren<Transform>(true).Where(t => t.name.StartsWith("btn") && t.name != "btnTouch"))
			{
				button.gameObject.AddComponent<AnalyticsButtonEvent>();
			}
		});
		// The video-coin button carries its label.
		var result = UIRootObject.transform.Find("PanelResult");
		result.Find("labelEarnCoin").SetParent(result.Find("btnEarnCoin"), false);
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

	// The shop's tabs hold a slot for each row of the Coin, Gem and Boost tables (slot ids 1..n); the tabs start hidden.
	static void ShopSlots(PanelShop panel)
	{
		var tabs = new[] { ("objCoinShop", "coin", typeof(PanelShopCoinSlot), "shopCoinId", 4),
			("objGemShop", "gem", typeof(PanelShopGemSlot), "shopGemId", 6), ("objBoostShop", "boost", typeof(PanelShopBoostSlot), "shopBoostId", 3) };
		foreach (var (tabName, slotName, type, idField, count) in tabs)
		{
			var tab = new GameObject(tabName);
			tab.transform.SetParent(panel.transform, false);
			tab.SetActive(false);
			for (int id = 1; id <= count; id++)
			{
				var slot = new GameObject(slotName + id);
				slot.transform.SetParent(tab.transform, false);
				Set(slot.AddComponent(type), idField, id);
			}
		}
		// The boost tab shows the boosts owned.
		Child(panel.transform.Find("objBoostShop"), "boostIcon", 0).gameObject.AddComponent<PanelShopBoostIcon>();
	}

	// The collection's two scroll views: a column of collections and a row of the centred collection's balls after
	// its gacha slot. Each slot's InDistanceDelegator tells when the view centres on it.
	static void PanelCollectionScrollViews(PanelCollection panel)
	{
		var collections = ScrollView(panel, "panelCollectionScrollView", typeof(PanelCollectionScrollView), UIGrid.Arrangement.Vertical);
		Set(panel, "uiCollectionScrollView", collections);
		Slot(collections, collections.transform, "originalSlot", typeof(PanelCollectionScrollViewSlot));
		// The centred collection jumps up.
		var jump = Child(collections.transform.Find("originalSlot"), "jumpY", 0).gameObject.AddComponent<JumpYObjectFromPositionY>();
		Set(jump, "standTransform", collections.transform);
		Set(jump, "targetTransform", jump.transform.parent);
		Set(jump, "isParentTarget", true);
		Set(jump, "targetJumpY", 20f);

		var balls = ScrollView(panel, "panelCollectionBallListScrollView", typeof(PanelCollectionBallListScrollView), UIGrid.Arrangement.Horizontal);
		Set(panel, "uiCollectionBallListScrollView", balls);
		Slot(balls, balls.transform.Find("uiGrid"), "slotGacha", typeof(PanelCollectionBallListScrollViewGachaSlot));
		Slot(balls, balls.transform, "originalObject", typeof(PanelCollectionBallListScrollViewSlot));
	}

	static UIScrollView ScrollView(Component panel, string name, Type type, UIGrid.Arrangement arrangement)
	{
		var go = new GameObject(name);
		go.transform.SetParent(panel.transform, false);
		go.AddComponent<UIPanel>();
		var view = go.AddComponent<UIScrollView>();
		Set(go.AddComponent(type), "uiScrollView", view);
		var grid = new GameObject("uiGrid");
		grid.transform.SetParent(go.transform, false);
		grid.AddComponent<UIGrid>().arrangement = arrangement;
		grid.AddComponent<UICenterOnChild>();
		return view;
	}

	static void Slot(UIScrollView view, Transform parent, string name, Type type)
	{
		var slot = new GameObject(name);
		slot.transform.SetParent(parent, false);
		slot.AddComponent(type);
		var delegator = new GameObject("inDistanceDelegator");
		delegator.transform.SetParent(slot.transform, false);
		var component = delegator.AddComponent<InDistanceDelegator>();
		Set(component, "standTransform", view.transform);
		Set(component, "targetTransform", slot.transform);
		Set(component, "isParentTarget", true);
	}

	// The components the saved scene puts where they work: the back button on the panels (it clicks a panel's
	// close button, quits from the main menu and the loading screen, closes the offline notice), the panels' own
	// sounds and the volumes they turn down, the effects the low-spec setting turns off, the frame rate of the play.
	static void SceneComponents(Transform root)
	{
		foreach (var path in new[] { "PanelShop/btnClose", "PanelSettings/btnClose", "PanelAbility/btnClose", "PanelMsgLogOut/btnClose",
			"PanelRequiredBall/btnClose", "PanelWeeklyReward/btnClose", "PanelCollection/btnBack", "PanelNewBall/btnBack",
			"PanelPowerUp/btnBack", "PanelCredits/btnBack", "PanelLanguage/btnBack", "PanelMessage/btnCancel", "PanelInvite/btnClose",
			"PanelWinPrize/btnBack", "PanelCompleteSet/btnNext", "PanelContinue/btnClose", "PanelGame/btnPause" })
		{
			var names = path.Split('/');
			var button = Child(root.Find(names[0]), names[1], 0).gameObject;
			Set(button.AddComponent<NguiClickBtnFromBackBtn>(), "target", button);
		}
		root.Find("PanelMainmenu").gameObject.AddComponent<NguiApplicationQuitFromBackBtn>();
		root.Find("PanelLoading").gameObject.AddComponent<ApplicationQuitFromBackBtn>();
		var offline = root.Find("PanelOffline").GetComponent<UIPopupPanel>();
		Set(offline.gameObject.AddComponent<UIPopupPanelOutFromBackButton>(), "outPopupPanel", offline);
		var ok = Child(offline.transform, "btnOk", 0).gameObject;
		ok.AddComponent<UIButton>();
		ok.AddComponent<BoxCollider>();
		Set(ok.AddComponent<UIPopupPanelOutFromButton>(), "outPopupPanel", offline);

		foreach (var name in new[] { "PanelNewBall", "PanelPopupNewRecord", "PanelWinPrize", "PanelCompleteSet" })
		{
			root.Find(name).gameObject.AddComponent<PanelActiveAudio>();
		}
		Set(root.Find("PanelWinPrize").gameObject.AddComponent<BgaVolumeChanger>(), "volumePercent01", 0.5f);
		Set(root.Find("PanelContinue").gameObject.AddComponent<EffectVolumeChanger>(), "volumePercent01", 0.5f);
		// The pause and continue panels' effects play on in real time while the game is paused.
		foreach (var name in new[] { "PanelCountdown", "PanelContinue" })
		{
			var effect = Child(root.Find(name), "effect", 0).gameObject;
			effect.AddComponent<Animation>().clip = new AnimationClip { name = "Effect", wrapMode = WrapMode.Loop };
			effect.AddComponent<AnimationAnimatorFromUnscaleTime>();
			effect.AddComponent<ParticleSystem>();
			effect.AddComponent<ParticleAnimatorFromUnscaleTime>();
		}
		GameObject.Find("PhaseGame").AddComponent<AvgFpsChecker>();
	}

	// The power-up's clip, and its judgment-line pieces: one a level of a group of five (BallPower rows change texture every five levels).
	static void PanelPowerUpCenters(PanelPowerUp panel)
	{
		Set(panel, "animPowerUpName", "PowerUp");
		var centers = new PanelPowerUp.Center[5];
		for (int i = 0; i <= centers.Length; i++)
		{
			var center = new PanelPowerUp.Center { go = Child(panel.transform, i < centers.Length ? "centerObjects" + i : "newCenterObject", 0).gameObject, texs = new UITexture[0] };
			center.anim = center.go.AddComponent<Animator>();
			if (i < centers.Length) centers[i] = center;
			else Set(panel, "newCenterObject", center);
		}
		Set(panel, "centerObjects", centers);
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	// The game's world in screen pixels around the centre: the managers of the play, their pools' originals,
	// the stage that scrolls the walls down, the side edges, the judgment line and the dead line below it.
	static void InGame()
	{
		float halfWidth = CommonDefine.MAP_WIDTH / 2, halfHeight = CommonDefine.SCREEN_HEIGHT / 2, ball = CommonDefine.BALL_SIZE;
		int ballLayer = LayerMask.NameToLayer("Ball");
		Physics2D.IgnoreLayerCollision(ballLayer, ballLayer, true);
		new GameObject("GameUI").AddComponent<GameUI>();
		new GameObject("FeverManager").AddComponent<FeverManager>();

		var background = new GameObject("BackGroundManager").AddComponent<BackGroundManager>();
		var stage = Child(background.transform, "trStagePosition", 0);
		var bgInfos = (Array)Field(background, "bgInfos").GetValue(background);
		object bgInfo = bgInfos.GetValue(0);
		Field(bgInfo, "trBG").SetValue(bgInfo, Child(background.transform, "bg", 0));
		Field(bgInfo, "speedBonus").SetValue(bgInfo, 1f);
		bgInfos.SetValue(bgInfo, 0);
		// A decoration of the stage, whose area the items keep off.
		var decoration = Child(background.transform, "backgroundChildObject", halfHeight / 2).gameObject.AddComponent<BackgroundChildObject>();
		Set(decoration, "width", halfWidth);
		Set(decoration, "height", ball * 2);

		foreach (float side in new[] { -1f, 1f })
		{
			Box(Child(null, "BackGroundEdge", 0), new Vector2(side * (halfWidth + ball), 0), new Vector2(ball * 2, halfHeight * 4), false).AddComponent<BackGroundEdge>();
		}
		Box(Child(null, "DeadLine", 0), new Vector2(0, -halfHeight - ball), new Vector2(halfWidth * 4, ball * 2), true).tag = CommonDefine.TAG_DEADLINE;
		Child(null, "JudgmentLineObject", -halfHeight + ball * 4).gameObject.AddComponent<JudgmentLineObject>();

		var walls = new GameObject("WallObjectManager").AddComponent<WallObjectManager>();
		float wallHeight = (float)Field(walls, "wallHeight").GetValue(walls), lastWallHeight = (float)Field(walls, "lastWallHeight").GetValue(walls);
		Set(walls, "wallObjectPool", Pool(stage, "wallObjectPool", typeof(WallObjectPool), typeof(WallObject), CommonDefine.WALL_MAX_VIEW_COUNT + 2,
			wall => Box(wall.transform, new Vector2(0, wallHeight / 2), new Vector2(CommonDefine.MAP_WIDTH, wallHeight), true)));
		Set(walls, "transformWallPosition", Child(stage, "transformWallPosition", (float)Field(walls, "defaultWallPositionY").GetValue(walls) + CommonDefine.WALL_DOWN_BOOST_DELTA_Y));
		var lastWall = Child(stage, "lastWallObject", 0).gameObject.AddComponent<LastWallObject>();
		Set(walls, "lastWallObject", lastWall);
		var topWall = Child(lastWall.transform, "topWallObject", 0);
		Set(walls, "topWallObject", topWall.gameObject.AddComponent<TopWallObject>());
		Box(topWall, new Vector2(0, lastWallHeight / 2), new Vector2(CommonDefine.MAP_WIDTH, lastWallHeight), true);

		var balls = new GameObject("BallObjectManager").AddComponent<BallObjectManager>();
		Set(balls, "ballObjectPool", Pool(balls.transform, "ballObjectPool", typeof(BallObjectPool), typeof(BallObject), CommonDefine.BALL_COUNT_MAX * 5, go =>
		{
			go.tag = CommonDefine.TAG_BALL;
			go.layer = ballLayer;
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			go.AddComponent<CircleCollider2D>().radius = ball / 2;
		}));

		var items = new GameObject("ItemObjectManager").AddComponent<ItemObjectManager>();
		float itemSize = (float)Field(items, "itemWidth").GetValue(items);
		Type[] itemTypes = { typeof(FireBallItemObject), typeof(WallStopItemObject), typeof(CoinItemObject) };
		var itemPools = new ItemObjectPool[itemTypes.Length];
		for (int i = 0; i < itemTypes.Length; i++)
		{
			itemPools[i] = (ItemObjectPool)Pool(stage, "itemObjectPools" + i, typeof(ItemObjectPool), itemTypes[i], 2,
				go => Box(go.transform, Vector2.zero, new Vector2(itemSize, itemSize), true));
		}
		Set(items, "itemObjectPools", itemPools);

		var coins = new GameObject("CoinObjectManager").AddComponent<CoinObjectManager>();
		Set(coins, "coinObjectPool", Pool(stage, "coinObjectPool", typeof(CoinObjectPool), typeof(CoinObject), CommonDefine.BALL_COUNT_MAX, go =>
		{
			go.layer = LayerMask.NameToLayer(CommonDefine.LAYER_COIN);
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			Set(go.GetComponent<CoinObject>(), "colliders", new Collider2D[] { Box(go.transform, Vector2.zero, new Vector2(ball, ball), true).GetComponent<Collider2D>() });
		}));

		var bombs = new GameObject("CoolbombObjectManager").AddComponent<CoolbombObjectManager>();
		foreach (var field in typeof(CoolbombObjectManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(CoolbombObjectPool)))
		{
			field.SetValue(bombs, Pool(bombs.transform, field.Name, typeof(CoolbombObjectPool), typeof(CoolbombObject), 4, null));
		}

		var huddles = new GameObject("HuddleObjectManager").AddComponent<HuddleObjectManager>();
		Set(huddles, "pebbleObjectPool", Pool(stage, "pebbleObjectPool", typeof(PebbleObjectPool), typeof(PebbleObject), 4, null));

		var effects = new GameObject("WallEffectManager").AddComponent<WallEffectManager>();
		var glue = Child(effects.transform, "glueEffectObject", 0);
		glue.gameObject.SetActive(false);
		Set(effects, "glueEffectObject", glue.gameObject.AddComponent<GlueEffectObject>());
		// The glue hangs a ball size below its wall: the ball meets it first.
		Box(glue, new Vector2(0, (wallHeight - ball) / 2), new Vector2(CommonDefine.MAP_WIDTH, wallHeight + ball), true);
	}

	static FieldInfo PopupField(string field)
	{
		return typeof(UIPopupPanel).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	static FieldInfo Field(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	static Transform Child(Transform parent, string name, float y)
	{
		var child = new GameObject(name).transform;
		child.SetParent(parent, false);
		child.localPosition = new Vector3(0, y, 0);
		return child;
	}

	// A box collider on the object at an offset from it.
	static GameObject Box(Transform target, Vector2 offset, Vector2 size, bool isTrigger)
	{
		var box = target.gameObject.AddComponent<BoxCollider2D>();
		box.offset = offset;
		box.size = size;
		box.isTrigger = isTrigger;
		return target.gameObject;
	}

	// A pool of count clones of an inactive original (its child), shaped by the given action.
	static Component Pool(Transform parent, string name, Type poolType, Type objectType, int count, Action<GameObject> shape)
	{
		var pool = Child(parent, name, 0).gameObject.AddComponent(poolType);
		var original = Child(pool.transform, "originalObject", 0).gameObject;
		original.SetActive(false);
		var component = original.AddComponent(objectType);
		shape?.Invoke(original);
		Set(pool, "poolCount", count);
		Set(pool, "originalObject", component);
		return pool;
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

	static Vector2 s_pressPosition;

	public static void Press(GameObject target, Vector2 position)
	{
		s_pressPosition = position;
		Host.SetTouch(true, position);
		Host.Step();
		// NGUI's camera sends the touch within the frame that reads it.
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	public static void Release(GameObject target, Vector2 position)
	{
		Host.SetTouch(false, position);
		Host.Step();
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		// A touch let go elsewhere than it began was a drag.
		if (position != s_pressPosition) target.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
	}

	// The player's tap: press, release and click, as NGUI's camera sends them; an IMGUI button by its caption; "Escape" the back button.
	public static bool Click(string path)
	{
		var target = Find(path);
		if (target == null && path == "Escape")
		{
			// The device's back button.
			Host.SetKey(KeyCode.Escape, true);
			Host.Step();
			Host.SetKey(KeyCode.Escape, false);
			Host.Step();
			return false;
		}
		if (target == null)
		{
			Host.ClickGUI(path);
			Host.Step();
			return false;
		}
		var collider = target.GetComponent<Collider>();
		if (collider != null && !collider.enabled)
		{
			// A disabled button's collider takes no touch.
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

	// The screen as text: each active panel, the text of its active labels and the art of its textures.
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
			foreach (var texture in panel.GetComponentsInChildren<UITexture>())
			{
				if (texture.mainTexture == null || string.IsNullOrEmpty(texture.mainTexture.name)) continue;
				text.Append(" ").Append(texture.name).Append("=<").Append(texture.mainTexture.name).Append(">");
			}
			text.AppendLine();
		}
		var game = UnityEngine.Object.FindObjectOfType<PhaseGame>();
		if (game != null && game.IsEnter) text.AppendLine(World());
		return text.ToString();
	}

	// The play as text: the judgment line and its band, the balls (^ going up, v down), the lowest walls (number, hp, height),
	// the items lying, the judgments so far, the fever gauge.
	static string World()
	{
		var line = JudgmentLineObject.Instance;
		var text = new StringBuilder("[World] line=" + (int)Math.Round(line.PositionY) + "±" + (int)Math.Round(line.NormalDelta));
		var ready = BallObjectManager.Instance.ReadyBallObject;
		if (ready != null) text.Append(" ready=" + Point(ready._position));
		text.Append(" balls=" + string.Join(" ", BallObjectManager.Instance.GetPlayedBallObjects().Select(b => Point(b._position) + (b.IsUpDirection ? "^" : "v"))));
		text.Append(" walls=");
		foreach (var wall in WallObjectManager.Instance.GetLastWallObjects(3))
		{
			text.Append("#" + wall.Number + (wall.IsBoss ? "boss" : "") + " hp" + wall.HP + " y" + (int)Math.Round(wall._position.y) + " ");
		}
		foreach (var item in UnityEngine.Object.FindObjectsOfType<ItemObject>())
		{
			text.Append(item.GetType().Name + Point(item._position) + " ");
		}
		var game = PhaseGame.Instance;
		text.Append("perfect=" + game.JudgmentPerfectCount + " normal=" + game.JudgmentNormalCount + " miss=" + game.JudgmentMissCount);
		text.Append(" fever=" + FeverManager.Instance.FeverGauge.ToString("0.00") + (FeverManager.Instance.IsFeverMode ? " FEVER" : ""));
		return text.ToString();
	}

	static string Point(Vector3 p)
	{
		return "(" + (int)Math.Round(p.x) + "," + (int)Math.Round(p.y) + ")";
	}
}

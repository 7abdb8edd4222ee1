/*
 * Each test either starts the game at its main menu with TestGame.StartToMain or clears saved data
 * and builds objects by hand. It then drives frames with Host.Step and GameScene.Wait, clicks and
 * touches, and asserts on component state or captured console output. Tests that change shared
 * Screen, language or low-spec state set it back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The components the scene places on objects, each doing its job where it is put.
public class ComponentTests
{
	/// <summary>
	/// Fields are found on T by name, public or not, and set after AddComponent returns; a name not
	/// found gives null from GetField, so SetValue throws.
	/// </summary>
	static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
	{
		var component = go.AddComponent<T>();
		foreach (var (name, value) in fields)
		{
			typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
		}
		return component;
	}


	[Fact]
	public void BackButtonClosesTheFocusedPanelThenQuitsFromTheMainMenu()
	{
		TestGame.StartToMain();
		// The shop opened from the coin counter takes focus, so the first Escape must close it
		// without printing Application.Quit.
		GameScene.Click("PanelCoins/btnAdd");
		var shop = TestGame.Panel<PanelShop>();
		Assert.True(shop._activeSelf);
		GameScene.Wait(0.5f);

		Assert.DoesNotContain("Application.Quit", TestGame.Printed(() => GameScene.Click("Escape")));
		GameScene.Wait(1);
		Assert.False(shop._activeSelf);

		// Back from the collection returns to the menu only; the menu's own clip plays meanwhile.
		GameScene.Click("PanelMainmenu/btnCollectionBall");
		GameScene.Wait(0.5f);
		Assert.DoesNotContain("Application.Quit", TestGame.Printed(() => GameScene.Click("Escape")));
		// One Escape from the collection leaves the main menu current; only the next Escape there
		// prints Application.Quit.
		Assert.Equal(TestGame.Panel<PanelMainmenu>(), UIPopupPanelManager.CurrentMainPopupPanel);
		GameScene.Wait(0.5f);
		Assert.Contains("Application.Quit", TestGame.Printed(() => GameScene.Click("Escape")));
	}

	[Fact]
	public void OfflineNoticeGoesOutByTheBackButtonOrItsOkButton()
	{
		TestGame.StartToMain();
		var offline = TestGame.Panel<PanelOffline>();
		// The current main panel goes out before the loop; each pass shows the offline notice
		// again and closes it one way, Escape first, then its OK button.
		UIPopupPanelManager.CurrentMainPopupPanel.Out(true);
		foreach (var close in new[] { "Escape", "PanelOffline/btnOk" })
		{
			UIPopupPanelManager.Play(offline);
			GameScene.Wait(1);
			Assert.True(offline._activeSelf);
			GameScene.Click(close);
			GameScene.Wait(1);
			Assert.False(offline._activeSelf);
		}
	}

	[Fact]
	public void PanelsPlayTheirSoundAndTurnTheVolumesDownWhileShown()
	{
		TestGame.StartToMain();
		var audio = MonoSingletonNoCreate<AudioManager>.Instance;
		var prize = TestGame.Panel<PanelWinPrize>();
		var clip = prize.GetComponent<PanelActiveAudio>().activeAudioClips[0];
		float bgm = audio.BgaVolume, effect = audio.EffectVolume;

		prize.SetActive(true);
		GameScene.Wait(0.1f);
		audio.FindAudioSource(clip, out AudioSource source);
		Assert.NotNull(source);
		// Showing a panel halves a volume and hiding it restores the exact earlier value: the
		// prize panel does this to background volume, the continue panel to effect volume.
		Assert.Equal(bgm * 0.5f, audio.BgaVolume);
		prize.SetActive(false);
		Assert.Equal(bgm, audio.BgaVolume);

		var pause = TestGame.Panel<PanelContinue>();
		pause.SetActive(true);
		Assert.Equal(effect * 0.5f, audio.EffectVolume);
		pause.SetActive(false);
		Assert.Equal(effect, audio.EffectVolume);
	}

	[Fact]
	public void LowSpecSettingTurnsTheEffectsOffAndOn()
	{
		TestGame.StartToMain();
		// Passing true also searches inactive children, since the effect object may be inactive
		// here.
		var effect = TestGame.Panel<PanelGame>().GetComponentInChildren<LowSpecDeactiver>(true).gameObject;
		var settings = Singleton<SettingManager>.Instance;
		// The finally block turns low spec off even if an assertion fails; the check after it
		// expects the effect reactivated.
		try
		{
			settings.SetLowSpec(true);
			GameScene.Click("PanelMainmenu/btnStart");
			GameScene.Wait(3);
			Assert.False(effect.activeSelf);
		}
		finally
		{
			settings.SetLowSpec(false);
		}
		Assert.True(effect.activeSelf);

		var deactiver = effect.GetComponent<LowSpecDeactiver>();
		UnityEngine.Object.Destroy(effect);
		// One step lets the destruction happen before checking that the LowSpecDeactiver no longer
		// handles eventChangeLowSpec; a null event, with no handlers, counts as empty.
		Host.Step();
		Assert.DoesNotContain(deactiver, settings.eventChangeLowSpec?.GetInvocationList().Select(d => d.Target) ?? new object[0]);
	}

	[Fact]
	public void PlayMeasuresItsAverageFrameRate()
	{
		TestGame.StartToMain();
		GameScene.Click("PanelMainmenu/btnStart");
		GameScene.Wait(3);
		// After three seconds of play the average must be 60 to one decimal place.
		Assert.Equal(60f, UnityEngine.Object.FindObjectOfType<PhaseGame>().LastAvgFps, 1);
	}

	[Fact]
	public void DeveloperCheatShowsAfterATenSecondHoldAndItsCoinButtonAddsCoins()
	{
		TestGame.StartToMain();
		new GameObject("CommonDefineChanger").AddComponent<CommonDefineChanger>();
		var account = MonoSingletonNoCreate<AccountManager>.Instance;
		int coin = account.Coin;
		var corner = new Vector2(10, 10);

		// The touch is held at (10, 10) for 10.2 seconds, just past ten, then "Coin 100" must add
		// exactly 100 coins.
		Host.SetTouch(true, corner);
		GameScene.Wait(10.2f);
		Host.SetTouch(false, corner);
		GameScene.Click("Coin 100");
		Assert.Equal(coin + 100, account.Coin);
	}

	[Fact]
	public void TestPlatformManagerLoginButtonSignsThePlayerIn()
	{
		TestGame.StartToMain();
		var platform = MonoSingletonNoCreate<PlatformManager>.Instance;
		// The player starts signed out and must be signed in two seconds after Login.
		Assert.False(platform.IsLogin);
		new GameObject("TestPlatformManager").AddComponent<TestPlatformManager>();
		GameScene.Click("Login");
		GameScene.Wait(2);
		Assert.True(platform.IsLogin);
	}

	[Fact]
	public void ScaleAndAlphaFollowTheDistance()
	{
		TestGame.CleanData();
		var stand = new GameObject("stand").transform;
		var target = new GameObject("target").transform;
		var widget = new GameObject("widget").AddComponent<UIWidget>();
		ScaleObjectFromDistance scaled = null, doubled = null;
		Host.BuildScene(() =>
		{
			var fields = new (string, object)[] { ("standTransform", stand), ("targetTransform", target), ("maxDistance", 100f), ("farScale", 0.5f) };
			scaled = Add<ScaleObjectFromDistance>(new GameObject("scaled"), fields);
			doubled = Add<ScaleObjectFromDistance>(new GameObject("doubled"), fields.Append(("isFixedScreenRatio", true)).ToArray());
			doubled.transform.localScale = Vector3.one * 2;
			Add<NguiAlphaObjectFromDistance>(new GameObject("faded"), fields.Append(("widgetAlpha", widget)).ToArray());
		});

		// Expected values fall linearly from 1 at distance 0 to farScale 0.5 at maxDistance 100
		// and stay there: x 50 gives 1 − 0.5 × 50/100 = 0.75, x 300 gives 0.5, and x 0 gives 1
		// again.
		foreach (var (x, expected) in new[] { (50f, 0.75f), (300f, 0.5f), (0f, 1f) })
		{
			target.position = new Vector3(x, 0, 0);
			Host.Step();
			Assert.Equal(expected, scaled.transform.localScale.x, 3);
			// The fixed-ratio scaler, starting at 2, also scales by aspect over 1.775: at x 50, 2
			// × 0.75 × 1.7778/1.775 ≈ 1.502.
			Assert.Equal(2 * expected * (1280f / 720 / 1.775f), doubled.transform.localScale.x, 3);
			Assert.Equal(expected, widget.alpha, 3);
		}
	}

	[Fact]
	public void CombineMeshesAndTexturesMergesItsObjectsIntoOneMeshOnAnAtlas()
	{
		TestGame.CleanData();
		Texture2D Texture(Color color)
		{
			var texture = new Texture2D(2, 2);
			texture.SetPixels(Enumerable.Repeat(color, 4).ToArray());
			return texture;
		}
		GameObject Part(float x, Texture2D texture)
		{
			var go = new GameObject("part");
			go.transform.position = new Vector3(x, 0, 0);
			go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, uv = new[] { Vector2.zero, Vector2.up, Vector2.right }, triangles = new[] { 0, 1, 2 } };
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { mainTexture = texture };
			return go;
		}
		var combiner = new GameObject("combined").AddComponent<CombineMeshesAndTextures>();
		combiner.objectsToCombine = new[] { Part(0, Texture(Color.red)), Part(10, Texture(Color.black)) };
		Host.Step();

		var mesh = combiner.GetComponent<MeshFilter>().mesh;
		// Two triangles give indices 0 to 5; vertex 5 is the second part's (1, 0, 0) moved by its
		// x of 10, and its uv (1, 0) stays at the right edge of the 4-wide atlas.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
		Assert.Equal(new Vector3(11, 0, 0), mesh.vertices[5]);
		Assert.Equal(new Vector2(1, 0), mesh.uv[5]);
		var atlas = (Texture2D)combiner.GetComponent<MeshRenderer>().material.mainTexture;
		Assert.Equal(4, atlas.width);
		Assert.Equal(Color.red, atlas.GetPixels()[0]);
		Assert.Equal(Color.black, atlas.GetPixels()[3]);

		// parts that share a texture take one slot of the atlas
		var red = Texture(Color.red);
		var shared = new GameObject("shared").AddComponent<CombineMeshesAndTextures>();
		shared.objectsToCombine = new[] { Part(0, red), Part(1, red), Part(2, red), Part(3, red), Part(4, Texture(Color.black)) };
		Host.Step();
		atlas = (Texture2D)shared.GetComponent<MeshRenderer>().material.mainTexture;
		// Four parts share the red texture, so black still fills pixel 3, and uv 14, the fifth
		// part's third vertex (4 × 3 + 2), is (1, 0).
		Assert.Equal(Color.black, atlas.GetPixels()[3]);
		Assert.Equal(new Vector2(1, 0), shared.GetComponent<MeshFilter>().mesh.uv[14]);
	}

	[Fact]
	public void ScreenFittersSizeToThePortraitScreen()
	{
		TestGame.CleanData();
		var resizer = new GameObject("resizer").AddComponent<AutoResizer>();
		resizer.isSizeUp = true;
		var widget = new GameObject("widget").AddComponent<UIWidget>();
		widget.height = 960;
		widget.gameObject.AddComponent<UIWidgetAutoScreenScaling>();
		var heightBased = new GameObject("heightBased").AddComponent<UIWidget>();
		heightBased.width = 640;
		Add<UIWidgetAutoScreenScaling>(heightBased.gameObject, ("widthBase", false));
		var wideOnly = new GameObject("wideOnly");
		wideOnly.AddComponent<AutoDeactiveFromScreenRatio>();
		Host.Step();

		// On 720×1280 the size-up resizer scales by (1280/720)/(720/1280) ≈ 3.16; on 1600×720 it
		// stays at 1.
		Assert.Equal((1280f / 720) / (720f / 1280), resizer.transform.localScale.x, 3);
		// Height 960 becomes 1137 and width 640 becomes 540, factors of about 1.184 and 0.844
		// whose product is about one.
		Assert.Equal(1137, widget.height);
		Assert.Equal(540, heightBased.width);
		Assert.False(wideOnly.activeSelf);

		Screen.SetResolution(1600, 720, true);
		Host.Step();
		Assert.Equal(1f, resizer.transform.localScale.x);
		Screen.SetResolution(720, 1280, true);
	}

	[Fact]
	public void NguiCenterObjectCentresItsWidgets()
	{
		TestGame.CleanData();
		var root = new GameObject("root");
		var widgets = new[] { 100f, 300f }.Select(x =>
		{
			var w = new GameObject("w").AddComponent<UIWidget>();
			w.transform.SetParent(root.transform, false);
			w.transform.localPosition = new Vector3(x, 0, 0);
			return w;
		}).ToArray();

		// Centring happens as the component is added, with no step: widgets at 100 and 300 have
		// midpoint 200, so move to −100 and 100.
		root.AddComponent<NguiCenterObject>();
		Assert.Equal(-100f, widgets[0].transform.localPosition.x);
		Assert.Equal(100f, widgets[1].transform.localPosition.x);
	}

	[Fact]
	public void UITextureSubTextureSetsItsTextureOnTheMaterial()
	{
		TestGame.CleanData();
		var texture = new GameObject("texture").AddComponent<UITexture>();
		texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		var sub = new Texture2D(2, 2);
		texture.gameObject.AddComponent<UITextureSubTexture>().subTexture = sub;
		Host.Step();
		// Assert.Same needs the very instance given as subTexture in the material's "_Alpha" slot.
		Assert.Same(sub, texture.material.GetTexture("_Alpha"));
	}

	[Fact]
	public void RenderersTakeTheirUVOffsetAndTheSpritesSortingLayer()
	{
		TestGame.CleanData();
		var uv = new GameObject("uv");
		var mesh = uv.AddComponent<MeshRenderer>();
		Add<UVAnimtaionObject>(uv, ("offset", new Vector2(0.25f, 0)), ("scale", new Vector2(2, 1)));
		var particle = new GameObject("particle");
		var sprite = particle.AddComponent<SpriteRenderer>();
		sprite.sortingLayerID = 3;
		sprite.sortingOrder = 7;
		particle.AddComponent<ParticleSystem>();
		var particleRenderer = particle.AddComponent<ParticleSystemRenderer>();
		particle.AddComponent<SetParticleRenderLayerFromSprite>();
		// One step must put offset (0.25, 0) and scale (2, 1) on the mesh material and copy
		// sorting layer 3 and order 7 to the particle renderer.
		Host.Step();

		Assert.Equal(new Vector2(0.25f, 0), mesh.material.mainTextureOffset);
		Assert.Equal(new Vector2(2, 1), mesh.material.mainTextureScale);
		Assert.Equal(3, particleRenderer.sortingLayerID);
		Assert.Equal(7, particleRenderer.sortingOrder);
	}

	[Fact]
	public void UILocalizeTextMeshFollowsTheLanguage()
	{
		TestGame.CleanData();
		Localization.language = "English";
		TextMesh text = null;
		Host.BuildScene(() =>
		{
			var go = new GameObject("text");
			text = go.AddComponent<TextMesh>();
			Add<UILocalizeTextMesh>(go, ("key", "RankError"));
		});
		// The text follows Localization.language at once, with no step between; English is set
		// back afterwards.
		Assert.Equal("Unknown", text.text);
		Localization.language = "Korean";
		Assert.Equal("알 수 없음", text.text);
		Localization.language = "English";
		text.gameObject.SetActive(false);
	}

	[Fact]
	public void ScrollViewReturnsToItsSavedPosition()
	{
		TestGame.CleanData();
		var view = new GameObject("view").AddComponent<UIScrollView>();
		view.transform.localPosition = new Vector3(0, 100, 0);
		UIScrollViewPositionSaver.SavePosition(view);
		// Moving by −300 in y and then loading brings the view back to exactly (0, 100, 0), with
		// no frame stepped.
		view.MoveRelative(new Vector3(0, -300, 0));
		UIScrollViewPositionSaver.LoadPosition(view);
		Assert.Equal(new Vector3(0, 100, 0), view.transform.localPosition);
	}
}

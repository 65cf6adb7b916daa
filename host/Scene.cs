// Does the engine's part of loading a scene: makes the objects the scripts expect, attaches the
// scripts and sets their public fields as the scene would. Textures, sprites, clips and materials
// are blank placeholders. Prefabs are kept out of play under an inactive root and only cloned.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build is the only public entry. Each layout is made of objects with fixed names, because the
/// scripts and Host.Find look objects up by name. ButtonSends, for one, finds "GUImanager_GO", and
/// the layouts below find "earth".
/// </summary>
public static class Scene
{
	/// <summary>
	/// Build checks only for the two swipe scene names. So "game", like any other name, builds the
	/// full game.
	/// </summary>
	public const string Game = "game";

	public static void Build(string name)
	{
		Engine.Clear();
		// The swipeCamera layout is the only one that builds its globe without a collider. Because
		// Globe returns only the camera, the planet has to be found by name.
		if (name == "swipeCamera") Globe(false).AddComponent<swipeCamera>().planet = GameObject.Find("earth");
		else if (name == "swipeCamera2") BuildSwipeCamera2();
		else BuildGame();
	}

	static GameObject Make(string name, GameObject parent = null, float z = 0f, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		// The position is set in local space after parenting, so z is an offset along the parent's
		// z axis. With the globe at the origin and radius 50, a child at -50 sits on the surface
		// facing the camera at -140, as long as nothing is rotated.
		go.transform.localPosition = new Vector3(0, 0, z);
		// An inactive object stays inactive when children are made under it later. Those children
		// remain active themselves but not activeInHierarchy, which Host.Find ranks after active
		// objects.
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A placeholder material holds only a name and a colour. The colour is what Host.Show prints
	/// for a renderer, so red, yellow or white tells you which of these materials is in use.
	/// </summary>
	static Material Mat(string name, Color color) => new Material { name = name, color = color };

	// The globe (a sphere collider of radius 50) and the camera rig: a rotator at the origin with
	// the main camera under it. Returns the camera.
	static GameObject Globe(bool collider)
	{
		var earth = Make("earth");
		earth.AddComponent<Renderer>();
		// A radius of 50 matches the -50 offsets of the pin points below, so pins sit on the
		// collider's surface.
		if (collider) earth.AddComponent<SphereCollider>().radius = 50f;
		Make("audioCont", earth).AddComponent<AudioSource>();
		// The rotator stays at the origin with the camera 140 units out along its -z axis. Turning
		// the rotator therefore moves the camera on a sphere of radius 140, which is 90 units
		// above the globe's surface.
		var camera = Make("MainCamera", Make("rotator"), -140f);
		// This is the tag Unity's Camera.main looks for.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	static void BuildSwipeCamera2()
	{
		// Globe returns the camera, so the swipe script is attached to the camera itself.
		var swipe = Globe(true).AddComponent<swipeCamera2>();
		swipe.planet = GameObject.Find("earth");
		// ZoomPoint and HitPoint are separate root objects at the origin, handed to the script
		// rather than found by it.
		swipe.ZoomPointGo = Make("ZoomPoint");
		swipe.HitPointGo = Make("HitPoint");
	}

	static void BuildGame()
	{
		// Host.IsPrefab treats anything under an ancestor named "Prefabs" as a prefab, and
		// Host.Find then picks it last among objects with the same name. Renaming this root would
		// let prefab copies win name lookups.
		var prefabs = Make("Prefabs", null, 0f, false);

		var simplePin = Make("CityPinPRFB_simple", prefabs);
		simplePin.AddComponent<SimplePinScript>();
		Make("Quad", Make("CityPoint", simplePin, -50f)).AddComponent<Renderer>();

		var pointerPin = Make("CityPinPRFB_pointer", prefabs);
		var pointer = pointerPin.AddComponent<PlacePointerController>();
		pointer.shineMat = Mat("shine", Color.white);
		pointer.markedMat = Mat("marked", Color.yellow);
		pointer.markedMatRED = Mat("markedRED", Color.red);
		pointer.gradMat = Mat("grad", Color.gray);
		pointer.clipYellow = new AudioClip { name = "yellow" };
		pointer.clipRed = new AudioClip { name = "red" };
		pointer.clipBoo = new AudioClip { name = "boo" };
		var cityPoint = Make("CityPoint", pointerPin, -50f);
		Make("audioCont", cityPoint).AddComponent<AudioSource>();
		Make("hitpoint", cityPoint, 0f, false);
		Make("hitpointHead", cityPoint, 0f, false);
		// Six rings, ring0 to ring5, all start inactive at the same -50 offset as CityPoint.
		for (int i = 0; i <= 5; i++) Make("ring" + i, pointerPin, -50f, false).AddComponent<Renderer>();

		var tracerPin = Make("TracerPinPRFB", prefabs);
		Make("audioCont", Make("TracerCapsule", tracerPin, -50f)).AddComponent<AudioSource>();

		var line = Make("OneLinePRFB", prefabs);
		line.AddComponent<OneLinePrfb>().lineMaterial = Mat("line", Color.white);

		// FileLoader is made first, so it starts before GUImanager_script, which reads its data.
		var fileLoaderGo = Make("FileLoader_GO");
		var fileLoader = fileLoaderGo.AddComponent<FileLoader>();
		var gameGo = Make("GameCTR_GO");
		var game = gameGo.AddComponent<GameController>();
		var tracerGo = Make("Tracer_GO");
		var tracer = tracerGo.AddComponent<Tracer_script>();
		Make("Tracer", tracerGo, -50f);

		var camera = Globe(true);
		var earth = GameObject.Find("earth");
		var atmosphere = Make("atmosphere", earth);
		atmosphere.AddComponent<Renderer>();
		atmosphere.AddComponent<atmos>();
		var sorting = atmosphere.AddComponent<SetSortingLayer>();
		sorting.SortingLayerName = "Atmosphere";
		sorting.SortingLayerValue = 1;
		var borders = Make("bordersSphere", earth);
		// Both border materials are fully transparent placeholders. The same object is handed to
		// the GUI as bordersSphere below.
		borders.AddComponent<Renderer>().sharedMaterials = new[] { Mat("borders0", Color.clear), Mat("borders1", Color.clear) };
		// The game scene uses swipeCamera3, not the swipeCamera or swipeCamera2 scripts the other
		// layouts test.
		var swipe = camera.AddComponent<swipeCamera3>();
		swipe.planet = earth;
		swipe.ZoomPointGo = Make("ZoomPoint");
		swipe.HitPointGo = Make("HitPoint");

		var canvasGo = Make("Canvas");
		var canvas = canvasGo.AddComponent<Canvas>();
		canvasGo.AddComponent<GraphicRaycaster>();

		var guiGo = Make("GUImanager_GO");
		// ButtonSends finds this object by the name GUImanager_GO and calls GUImanager_script on
		// it, so the name and the component must stay together.
		var gui = guiGo.AddComponent<GUImanager_script>();
		var analytics = guiGo.AddComponent<GoogleAnalyticsV3>();
		guiGo.AddComponent<AdMobPlugin>();

		// Every panel gets a CanvasGroup, which is why Host.Show can print its alpha and
		// interactable state. Objects made with plain Make, such as RateMePanel or
		// AdvBackgroundPanel, show neither.
		GameObject Panel(string name, GameObject parent)
		{
			var p = Make(name, parent);
			p.AddComponent<CanvasGroup>();
			p.AddComponent<PanelFadeTo>();
			return p;
		}
		gui.MainPanel = Panel("MainPanel", canvasGo);
		gui.MP_allCat = Panel("MP_allCat", gui.MainPanel);
		string[] icons = { "icon-capitals", "icon-cities", "icon-usa", "icon-football", "icon-wars1945plus", "icon-unesco", "icon-poi", "icon-mountains" };
		// Eight icon names give Button_cat1 to Button_cat8, numbered from 1 to match the array
		// index plus one.
		for (int i = 0; i < icons.Length; i++) Make("Button_cat" + (i + 1), gui.MP_allCat).AddComponent<SetThemeIconName>().iconname = icons[i];
		gui.MP_oneCat = Panel("MP_oneCat", gui.MainPanel);
		gui.MP_oC_lev = Make("MP_oC_lev", gui.MP_oneCat);
		gui.MP_oC_lastBestStats = Make("MP_oC_lastBestStats", gui.MP_oneCat);
		gui.MP_oC_lBs_StatsVGroup = Make("MP_oC_lBs_StatsVGroup", gui.MP_oC_lastBestStats);
		gui.MP_oC_lBs_StatsButt = Make("MP_oC_lBs_StatsButt", gui.MP_oC_lastBestStats);
		gui.MP_oC_imageKloda = Make("MP_oC_imageKloda", gui.MP_oneCat);
		gui.MP_oC_blockedCat = Make("MP_oC_blockedCat", gui.MP_oneCat);
		gui.MP_oC_PlayBackButtons = Make("MP_oC_PlayBackButtons", gui.MP_oneCat);
		gui.MP_oC_PBB_ButtonPlay = Make("MP_oC_PBB_ButtonPlay", gui.MP_oC_PlayBackButtons);
		// This Button lets Host.Show report whether Play is interactable.
		gui.MP_oC_PBB_ButtonPlay.AddComponent<Button>();
		gui.ResetCat_Button = Make("ResetCat_Button", gui.MP_oneCat);
		gui.Add100Cat_Button = Make("Add100Cat_Button", gui.MP_oneCat);
		gui.BigReset_Button = Make("BigReset_Button", gui.MP_oneCat);
		gui.StatisticsPanel = Panel("StatisticsPanel", canvasGo);
		gui.LanguageButton = Panel("LanguageButton", canvasGo);
		gui.LanguagePanel = Panel("LanguagePanel", canvasGo);
		// Six rows of four give 24 language buttons. Each one gets a ButtonSends, whose
		// SendLanguage a host call reaches by a path such as
		// LanguagePanel/langs_grid_v/langs_hor_group1/Button2.
		for (int row = 1; row <= 6; row++)
			for (int b = 1; b <= 4; b++)
				gui.LanguagePanel.transform.Find("langs_grid_v/langs_hor_group" + row + "/Button" + b).gameObject.AddComponent<ButtonSends>();
		gui.PlayPanel = Panel("PlayPanel", canvasGo);
		gui.PP_HitButton = Make("PP_HitButton", gui.PlayPanel);
		gui.PP_HitButton.AddComponent<Button>();
		gui.PP_ExtraField = Make("PP_ExtraField", gui.PlayPanel);
		gui.ProgressButton = Panel("ProgressButton", canvasGo);
		gui.DiffButton = Panel("DiffButton", canvasGo);
		Make("ButtonDiffStandard", gui.DiffButton);
		Make("ButtonDiffExpert", gui.DiffButton, 0f, false);
		gui.RoundPanel = Panel("RoundPanel", canvasGo);
		gui.GameOverPanel = Panel("GameOverPanel", canvasGo);
		gui.RateMePanel = Make("RateMePanel", gui.GameOverPanel, 0f, false);
		gui.NewRecordPanel = Panel("NewRecordPanel", canvasGo);
		gui.UnblockedPanel = Panel("UnblockedPanel", canvasGo);
		gui.ProgressPanel = Panel("ProgressPanel", canvasGo);
		gui.AdvBackgroundPanel = Make("AdvBackgroundPanel", canvasGo, 0f, false);
		gui.bordersSphere = borders;
		gui.googleAnalytics = analytics;
		gui.FileLoader_go = fileLoaderGo;
		gui.GameController_go = gameGo;
		gui.footballTexture = new Texture2D(8, 8);
		gui.zoomINsprite = new Sprite { name = "zoomIN" };
		gui.zoomOUTsprite = new Sprite { name = "zoomOUT" };
		// Every public Texture2D[] field is filled by reflection with four blank 8×8 textures,
		// named after the field plus 0 to 3 (field X gets X0 to X3). A new field of that type is
		// filled without any change here, but arrays of any other type are not.
		foreach (var f in typeof(GUImanager_script).GetFields().Where(f => f.FieldType == typeof(Texture2D[])))
			f.SetValue(gui, Enumerable.Range(0, 4).Select(i => new Texture2D(8, 8) { name = f.Name + i }).ToArray());

		// All cross-references are set after every object exists and before Program runs the first
		// frame. The scripts therefore see them from their first update.
		fileLoader.CityPinPRFB_simple = simplePin;
		fileLoader.CityPinPRFB_pointer = pointerPin;
		fileLoader.GUImanager_go = guiGo;
		fileLoader.GameController_go = gameGo;
		fileLoader.Tracer_go = tracerGo;
		game.googleAnalytics = analytics;
		game.FileLoader_go = fileLoaderGo;
		game.GUImanager_go = guiGo;
		game.Tracer_go = tracerGo;
		tracer.FileLoader_go = fileLoaderGo;
		tracer.GameController_go = gameGo;
		tracer.TracerPinPRFB = tracerPin;
		tracer.OneLinePRFB = line;
		swipe.myCanvas = canvas;
		swipe.FileLoader_go = fileLoaderGo;
		swipe.GUImanager_go = guiGo;
		swipe.TracerRot_go = tracerGo;
		swipe.GameController_go = gameGo;
	}
}

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine has one scene, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene the host builds, with its own PlayerPrefs file, an English system with the
/// invariant number format and a fixed random seed, and drives it with the host's commands. A test
/// fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "globe-test-" + Guid.NewGuid() + ".txt");
	readonly StringWriter console = new StringWriter();
	readonly TextWriter stdout = Console.Out;
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable(PlayerPrefs.FileVariable, prefsFile);
		Environment.SetEnvironmentVariable("LC_ALL", null);
		Environment.SetEnvironmentVariable("LC_MESSAGES", null);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.isMobilePlatform = false;
		// The stats the game posts go to a closed local port, never out of this machine.
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:9");
		Console.SetOut(console);
		Engine.Errors.Clear();
		Start();
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		CultureInfo.CurrentCulture = culture;
		File.Delete(prefsFile);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>What the game printed so far.</summary>
	protected string Printed => console.ToString();

	protected static void Start(string scene = Scene.Game)
	{
		UnityEngine.Random.InitState(7);
		Scene.Build(scene);
		Host.Frames(Host.Frame);
	}

	protected static void Do(params string[] commands)
	{
		foreach (string c in commands) Assert.Equal("", Host.Execute(c));
	}

	protected static T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();
	protected static string Text(string path) => Get<Text>(path).text;
	protected static bool Shown(string panel) => Get<CanvasGroup>(panel).interactable;
	protected static FileLoader Loader => Get<FileLoader>("FileLoader_GO");
	protected static GameController Game => Get<GameController>("GameCTR_GO");
	protected static GUImanager_script Gui => Get<GUImanager_script>("GUImanager_GO");
	protected static PlaceLangData Current => Loader.GetAllRandomPlaceData();
	protected static string DistanceLeft => Text("PlayPanel/Panel_Round_distLeft/Text_distLeft");
	protected static string Points => Text("PlayPanel/Panel_Round_distLeft/Text_roundPoints");

	protected static void Open(string icon) => Do("call GUImanager_GO OpenCategoryPanel " + icon);

	protected static void Play(string icon = "icon-capitals")
	{
		Open(icon);
		Do("call GUImanager_GO OpenPlayPanel", "wait 2");
	}

	/// <summary>Places the guess at a screen pixel with the mouse and hits.</summary>
	protected static void Shoot(float x = 640, float y = 360) =>
		Do($"mouse {x} {y}", "release", "call MainCamera StartTracing", "wait 3");

	/// <summary>Hits the current place itself.</summary>
	protected static void ShootAtPlace()
	{
		Vector2 p = ScreenPoint(PlacePosition(Current.placeId));
		Shoot(p.x, p.y);
	}

	protected static void Continue() => Do("call GameCTR_GO FinishCheckPhase", "wait 2");

	/// <summary>Where a place stands on the globe of radius 50.</summary>
	protected static Vector3 PlacePosition(string placeId)
	{
		PlaceData p = Loader.PlacesDict[placeId];
		return Quaternion.Euler(Loader.GetRotxFromCoordLati(p.latitude), Loader.GetRotyFromCoordLong(p.longitude), 0) * new Vector3(0, 0, -50);
	}

	/// <summary>The screen pixel the main camera shows a point at.</summary>
	protected static Vector2 ScreenPoint(Vector3 world)
	{
		Transform cam = Camera.main.transform;
		Vector3 v = Quaternion.Inverse(cam.rotation) * (world - cam.position);
		float h = Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6);
		return new Vector2((v.x / v.z / (h * Screen.width / Screen.height) + 1) / 2 * Screen.width, (v.y / v.z / h + 1) / 2 * Screen.height);
	}

	protected static float AngleBetween(Vector3 a, Vector3 b) =>
		(float)(Math.Acos(Math.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f)) * 180 / Math.PI);

	protected static string[] Lines(string text) => text.Split('\n', StringSplitOptions.RemoveEmptyEntries);

	protected static Color BordersTint => Get<Renderer>("bordersSphere").materials[1].GetColor("_TintColor");

	protected static Color PinColor(string placeId) =>
		Loader.PlacesDict[placeId].placePin.transform.Find("CityPoint/Quad").GetComponent<Renderer>().material.color;

	protected static void Near(float expected, float actual, float tolerance) =>
		Assert.InRange(actual, expected - tolerance, expected + tolerance);

	protected static int[] RoundIndexes()
	{
		int attempt = Game.GetAttempt();
		var list = Enumerable.Range(0, 5).Select(i => { Game.SetAttempt(i); return Game.GetDataListIndex(); }).ToArray();
		Game.SetAttempt(attempt);
		return list;
	}
}

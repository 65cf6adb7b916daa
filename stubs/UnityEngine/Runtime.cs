// Stand-in for the rest of the Unity engine this project's scripts call: input, camera and physics
// (rays against sphere colliders), rendering and sound that draw and play nothing but keep their
// state, saved settings (PlayerPrefs in a file), resources, the application, the screen, logging
// and web requests. Stand-in-only members, for the host and the tests, are marked so.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		/// <summary>
		/// Unlike Unity, which only logs the message, this stub also turns it into an exception
		/// kept in Engine.Errors and printed to the error stream.
		/// </summary>
		public static void LogError(object message) => Engine.Report(new Exception(message?.ToString()));
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseHeld;

		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 can ever be held here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		/// <summary>
		/// Because keysDown is cleared at each frame's end, GetKey is true only for the frame after
		/// PressKey, unlike Unity, where it stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		/// <summary>Stand-in only: the left button held (or let go) at a screen pixel.</summary>
		public static void SetMouse(Vector2 position, bool held)
		{
			mousePosition = position;
			mouseHeld = held;
		}

		/// <summary>Stand-in only: the fingers now down; none lifts them all. A finger that moved
		/// since the last frame is Moved, a new one Began, a lifted one Ended.</summary>
		public static void SetTouches(params Vector2[] positions)
		{
			for (int i = 0; i < Math.Max(positions.Length, touches.Count); i++)
			{
				if (i >= positions.Length)
				{
					var t = touches[i];
					t.phase = TouchPhase.Ended;
					t.deltaPosition = Vector2.zero;
					touches[i] = t;
				}
				else if (i >= touches.Count)
					touches.Add(new Touch { fingerId = i, position = positions[i], phase = TouchPhase.Began });
				else
				{
					var t = touches[i];
					t.deltaPosition = positions[i] - t.position;
					t.position = positions[i];
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
					touches[i] = t;
				}
			}
		}

		/// <summary>Stand-in only: a key pressed for the next frame.</summary>
		public static void PressKey(KeyCode key) => keysDown.Add(key);

		internal static void EndFrame()
		{
			keysDown.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				var t = touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touches[i] = t;
			}
		}

		internal static void Reset()
		{
			touches.Clear();
			keysDown.Clear();
			mouseHeld = false;
			mousePosition = Vector3.zero;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.TryGetComponent(out Camera c) && c.enabled) return c;
				return null;
			}
		}

		// A perspective projection over the whole screen, fieldOfView being the vertical angle.
		public Ray ScreenPointToRay(Vector3 position)
		{
			double h = Math.Tan(fieldOfView * Math.PI / 360.0);
			float aspect = (float)Screen.width / Screen.height;
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			var dir = new Vector3((float)(nx * h * aspect), (float)(ny * h), 1f);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public abstract class Collider : Component { }

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		/// <summary>The nearest hit on the scene's active sphere colliders.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			bool found = false;
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy || !go.TryGetComponent(out SphereCollider s)) continue;
				Vector3 c = go.transform.position + go.transform.rotation * s.center;
				Vector3 oc = ray.origin - c;
				float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - s.radius * s.radius);
				if (disc < 0) continue;
				float root = (float)Math.Sqrt(disc), t = -b - root;
				// A ray starting inside a sphere hits its far side here, whereas Unity's raycasts
				// don't detect colliders whose inside the ray starts from.
				if (t < 0) t = -b + root;
				if (t < 0 || (found && t >= hit.distance)) continue;
				found = true;
				hit.distance = t;
				hit.point = ray.GetPoint(t);
				hit.normal = (hit.point - c).normalized;
				hit.collider = s;
			}
			return found;
		}
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { color = Color.white; }
		public Material(Material source) { name = source.name; foreach (var p in source.colors) colors[p.Key] = p.Value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : Color.clear;
		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		Material[] sharedMats = { new Material() };

		public Material sharedMaterial { get => sharedMats.FirstOrDefault(); set => sharedMats = new[] { value }; }
		public Material[] sharedMaterials { get => sharedMats; set => sharedMats = value; }

		// As in Unity, reading material gives this renderer its own copy to change.
		public Material material { get => materials.FirstOrDefault(); set => sharedMats = new[] { value }; }
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < sharedMats.Length; i++)
					if (sharedMats[i] != null && sharedMats[i].owner != this) sharedMats[i] = new Material(sharedMats[i]) { owner = this };
				return sharedMats;
			}
			set => sharedMats = value;
		}
	}

	public class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f;
		Vector3[] positions = new Vector3[2];
		public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public static Texture2D blackTexture { get; } = new Texture2D(4, 4) { name = "blackTexture" };
	}

	public class Sprite : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Reads a text resource from the Resources folder beside the program.</summary>
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ext in new[] { ".json", ".txt", ".bytes" })
			{
				string file = Path.Combine(dir, path + ext);
				if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>Plays nothing; it only keeps whether a sound would be playing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		double playingUntil = -1;
		public bool isPlaying => Time.now < playingUntil;
		public void Play() { playingUntil = Time.now + (clip?.length ?? 1f); }
		public void PlayOneShot(AudioClip shot) { playingUntil = Math.Max(playingUntil, Time.now + (shot?.length ?? 1f)); }
		public void Pause() { playingUntil = -1; }
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing, unlike Unity's, which draws the text during OnGUI.
		/// </summary>
		public static void Label(Rect position, string text) { }
	}

	public static class PlayerPrefs
	{
		/// <summary>The setting naming the file; without it, a file in the user's data folder.</summary>
		public const string FileVariable = "PLAYERPREFS_FILE";
		static Dictionary<string, string> values;

		static string FilePath => Environment.GetEnvironmentVariable(FileVariable) is string p && p.Length > 0 ? p
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "globe-quiz", "playerprefs.txt");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		public static void DeleteAll() => Values.Clear();

		/// <summary>
		/// Settings reach the file only through Save or Application.Quit; Unity also saves them by
		/// itself when the application quits.
		/// </summary>
		public static void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
		}

		/// <summary>Stand-in only: forgets what is held, so the next read loads the file again.</summary>
		public static void Reload() { values = null; }
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, Hungarian, Unknown
	}

	public static class Application
	{
		static readonly Dictionary<string, SystemLanguage> isoCodes = new Dictionary<string, SystemLanguage>
		{
			["af"] = SystemLanguage.Afrikaans, ["ar"] = SystemLanguage.Arabic, ["eu"] = SystemLanguage.Basque,
			["be"] = SystemLanguage.Belarusian, ["bg"] = SystemLanguage.Bulgarian, ["ca"] = SystemLanguage.Catalan,
			["zh"] = SystemLanguage.Chinese, ["cs"] = SystemLanguage.Czech, ["da"] = SystemLanguage.Danish,
			["nl"] = SystemLanguage.Dutch, ["en"] = SystemLanguage.English, ["et"] = SystemLanguage.Estonian,
			["fo"] = SystemLanguage.Faroese, ["fi"] = SystemLanguage.Finnish, ["fr"] = SystemLanguage.French,
			["de"] = SystemLanguage.German, ["el"] = SystemLanguage.Greek, ["he"] = SystemLanguage.Hebrew,
			["is"] = SystemLanguage.Icelandic, ["id"] = SystemLanguage.Indonesian, ["it"] = SystemLanguage.Italian,
			["ja"] = SystemLanguage.Japanese, ["ko"] = SystemLanguage.Korean, ["lv"] = SystemLanguage.Latvian,
			["lt"] = SystemLanguage.Lithuanian, ["no"] = SystemLanguage.Norwegian, ["nb"] = SystemLanguage.Norwegian,
			["nn"] = SystemLanguage.Norwegian, ["pl"] = SystemLanguage.Polish, ["pt"] = SystemLanguage.Portuguese,
			["ro"] = SystemLanguage.Romanian, ["ru"] = SystemLanguage.Russian, ["sh"] = SystemLanguage.SerboCroatian,
			["hr"] = SystemLanguage.SerboCroatian, ["sr"] = SystemLanguage.SerboCroatian, ["sk"] = SystemLanguage.Slovak,
			["sl"] = SystemLanguage.Slovenian, ["es"] = SystemLanguage.Spanish, ["sv"] = SystemLanguage.Swedish,
			["th"] = SystemLanguage.Thai, ["tr"] = SystemLanguage.Turkish, ["uk"] = SystemLanguage.Ukrainian,
			["vi"] = SystemLanguage.Vietnamese, ["hu"] = SystemLanguage.Hungarian,
		};

		/// <summary>Stand-in only: set by the host for a phone run.</summary>
		public static bool isMobilePlatform { get; set; }
		/// <summary>
		/// Only LinuxPlayer or Android, whatever the host system is, unlike Unity, which reports
		/// the platform it really runs on.
		/// </summary>
		public static RuntimePlatform platform => isMobilePlatform ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

		/// <summary>From the system's language setting (LC_ALL, LC_MESSAGES, LANG); Unknown where it names none.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string setting = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
				string code = setting.Split('_', '.', '@', '-')[0].ToLowerInvariant();
				return isoCodes.TryGetValue(code, out var lang) ? lang : SystemLanguage.Unknown;
			}
		}

		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

		/// <summary>Saves the settings and asks the host to end the run.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			quitRequested = true;
			Console.WriteLine("Application.Quit");
		}

		/// <summary>Stand-in only: whether the game has asked to quit.</summary>
		public static bool quitRequested { get; private set; }

		internal static void Reset() { quitRequested = false; }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here, while Unity's Screen.width, height and dpi are read-only.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 96f;
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	/// <summary>A file: address reads the file; an http address is fetched, or POSTed with a form,
	/// through HttpClient, which honours the http_proxy setting.</summary>
	public class WWW
	{
		volatile bool done;
		public bool isDone => done;
		public string error { get; private set; }
		public string text { get; private set; } = "";
		/// <summary>
		/// Always an 8 by 8 texture, never one decoded from the fetched data as Unity's WWW does.
		/// </summary>
		public Texture2D texture { get; private set; } = new Texture2D(8, 8);

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			if (url.StartsWith("http://") || url.StartsWith("https://")) { Send(url, form); return; }
			string path = url.StartsWith("file:") ? "/" + url.Substring(5).TrimStart('/') : null;
			// A file that exists only sets the texture's name; text stays empty, whereas Unity's
			// WWW reads the file's contents.
			if (path != null && File.Exists(path)) texture.name = path;
			else error = "Couldn't open file " + (path ?? url);
			done = true;
		}

		static int sending;

		/// <summary>Stand-in only: waits up to the timeout for the requests still being sent.</summary>
		public static bool WaitForRequests(TimeSpan timeout) => System.Threading.SpinWait.SpinUntil(() => Volatile.Read(ref sending) == 0, timeout);

		async void Send(string url, WWWForm form)
		{
			Interlocked.Increment(ref sending);
			try
			{
				using (var client = new HttpClient())
				using (var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
				{
					text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			done = true;
			Interlocked.Decrement(ref sending);
		}
	}
}

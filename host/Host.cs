// The host's commands, one a line, each what a player does; every input takes one frame of 1/30 s.
//   wait SECONDS            runs frames for that long
//   call OBJECT METHOD [ARG] a button's click: the method on OBJECT's scripts, ARG converted to its type
//   mouse X Y | release     holds and lets go the left mouse button at a screen pixel
//   touch X Y [X2 Y2] | lift one or two fingers down or moving, then up
//   key NAME                a key pressed for one frame
//   show OBJECT             prints what the object shows
// OBJECT is an object's name or a path from a named object, such as LanguagePanel/langs_grid_v/langs_hor_group1/Button2.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const float Frame = 1f / 30f;

	public static void Frames(float seconds)
	{
		for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / Frame)); i < n && !Application.quitRequested; i++) Engine.Step(Frame);
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Execute(string line)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return "";
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		string output = "";
		switch (a[0])
		{
			case "wait": Frames(F(1)); return "";
			case "show": return Show(Find(a[1]));
			case "call": output = Call(Find(a[1]), a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null); break;
			case "mouse": Input.SetMouse(new Vector2(F(1), F(2)), true); break;
			case "release": Input.SetMouse(Input.mousePosition, false); break;
			case "touch": Input.SetTouches(Enumerable.Range(0, (a.Length - 1) / 2).Select(i => new Vector2(F(1 + 2 * i), F(2 + 2 * i))).ToArray()); break;
			case "lift": Input.SetTouches(); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
			default: return "unknown command: " + a[0] + "\n";
		}
		Frames(Frame);
		return output;
	}

	/// <summary>An object by name (active ones first, prefabs last) or by a path from a named object.</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		var go = Engine.Objects.Where(o => o.name == parts[0])
			.OrderBy(o => o.activeInHierarchy ? 0 : IsPrefab(o) ? 2 : 1).FirstOrDefault();
		if (go == null) throw new ArgumentException("no object named " + parts[0]);
		return parts.Length > 1 ? go.transform.Find(parts[1]).gameObject : go;
	}

	static bool IsPrefab(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent) if (t.name == "Prefabs") return true;
		return false;
	}

	static string Call(GameObject go, string method, string arg)
	{
		foreach (var script in go.GetComponents<MonoBehaviour>())
		{
			var m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) continue;
			object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
			try { m.Invoke(script, args); }
			catch (System.Reflection.TargetInvocationException e) { Engine.Report(e); }
			return "";
		}
		return "no method " + method + " on " + go.name + "\n";
	}

	public static string Show(GameObject go)
	{
		var sb = new StringBuilder();
		sb.Append(go.name).Append(go.activeInHierarchy ? " active" : " inactive");
		if (go.TryGetComponent(out CanvasGroup cg)) sb.Append($" alpha={cg.alpha:0.##} interactable={cg.interactable}");
		if (go.TryGetComponent(out Text text) || go.transform.Cast<Transform>().FirstOrDefault(c => c.name == "Text")?.TryGetComponent(out text) == true) sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
		if (go.TryGetComponent(out Slider slider)) sb.Append($" slider={slider.value:0.###}");
		if (go.TryGetComponent(out Button button)) sb.Append($" button interactable={button.interactable}");
		if (go.TryGetComponent(out Graphic graphic)) sb.Append(" color=").Append(graphic.color);
		if (go.TryGetComponent(out Renderer renderer) && renderer.sharedMaterial != null) sb.Append(" color=").Append(renderer.sharedMaterial.color);
		if (go.TryGetComponent(out AudioSource audio)) sb.Append(audio.isPlaying ? " playing" : " silent");
		sb.Append(" position=").Append(go.transform.position).Append(" angles=").Append(go.transform.eulerAngles);
		var children = new List<string>();
		foreach (Transform child in go.transform) children.Add(child.name);
		if (children.Count > 0) sb.Append("\n  children: ").Append(string.Join(", ", children));
		return sb.Append('\n').ToString();
	}
}

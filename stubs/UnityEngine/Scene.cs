// Stand-in for the Unity engine's scene and script life: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, coroutines and the frame loop, with only the members this project's
// scripts call. Nothing is rendered. The engine's scene file is not written: in its place
// Transform.Find makes a child that is missing, and GetComponent<T> adds a component that is
// missing (running its Awake), so the paths the scripts look up exist.
// Stand-in-only calls, for the host and the tests: Engine.Step runs one frame, Engine.Clear empties
// the scene, Engine.Objects lists every object, Engine.Errors holds what the scripts threw and
// Engine.Report adds to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Accepts only a GameObject, and the cast throws for anything else; Unity also clones
			// components and other objects.
			var go = Engine.Clone((GameObject)original);
			go.transform.position = position;
			go.transform.rotation = rotation;
			if (((GameObject)original).activeSelf) go.SetActive(true);
			return go;
		}

		public static void Destroy(Object obj)
		{
			if (!(obj is null) && !obj.destroyed && !Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other && this == other;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a plain Transform unless
			// the object is a UI element.
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !destroyed && activeFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (destroyed || activeFlag == value) return;
			bool before = activeInHierarchy;
			activeFlag = value;
			if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
		}

		public bool TryGetComponent<T>(out T component) where T : Component
		{
			component = components.OfType<T>().FirstOrDefault();
			return !(component is null);
		}

		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

		public T GetComponent<T>() where T : Component
		{
			if (TryGetComponent(out T found)) return found;
			if (destroyed || typeof(T).IsAbstract) return null;
			return AddComponent<T>();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = Engine.Attach(this, type);
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Wake(b);
			return c;
		}

		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(b, methodName, value, true);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Compares whole names only; Unity's GameObject.Find also takes a slash-separated path and
		/// walks the hierarchy.
		/// </summary>
		public static GameObject Find(string name) =>
			Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool TryGetComponent<T>(out T component) where T : Component => gameObject.TryGetComponent(out component);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get => parentT; set => SetParent(value, true); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool before = gameObject.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (before != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !before);
		}

		public Vector3 position
		{
			// Scale is not kept in this stub, so only the parent's rotation and position apply,
			// where Unity applies the parent's scale too.
			get => parentT is null ? localPosition : parentT.rotation * localPosition + parentT.position;
			set => localPosition = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
		}
		public Quaternion rotation
		{
			get => parentT is null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		// Stands in for the scene file: a child missing on the path is made.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.name == part);
				if (next is null)
				{
					next = new GameObject(part).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMin;
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls neither OnEnable nor OnDisable, unlike Unity's enabled
		/// property.
		/// </summary>
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitingFor;
		internal int yieldFrame;
		internal double resumeAt;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.Methods(GetType(), methodName).FirstOrDefault(x => x.GetParameters().Length == (value is null ? 0 : 1))
				?? Engine.Methods(GetType(), methodName).First();
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		// Stops only those started by this name, as in Unity.
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines) if (c.owner == (object)this && c.methodName == methodName) c.done = true;
		}
		public void StopCoroutine(Coroutine routine) => routine.done = true;
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true;
		}
	}

	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		public static IReadOnlyList<GameObject> Objects => objects;
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Runs one frame: Starts, FixedUpdates, Updates, coroutines, then destroys.</summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			Time.frameCount++;
			for (int i = 0; i < behaviours.Count; i++)
			{
				var b = behaviours[i];
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			}
			// FixedUpdate runs exactly once per Step, whatever the deltaTime, and LateUpdate is
			// never called; Unity runs FixedUpdate as often as its fixed timestep demands and
			// calls LateUpdate after Update.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (var b in behaviours.ToList())
					if (b.started && b.isActiveAndEnabled) Call(b, message);
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			Input.EndFrame();
		}

		/// <summary>Empties the scene and resets time, input, settings and saved-data caches.</summary>
		public static void Clear()
		{
			foreach (var go in objects.Where(o => o.transform.parent is null).ToList()) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			Time.now = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.Reload();
			Application.Reset();
		}

		/// <summary>Keeps and prints what a script threw, as Unity logs it and goes on.</summary>
		public static void Report(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Errors.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			lock (methodCache)
			{
				if (!methodCache.TryGetValue((type, name), out var found))
				{
					var list = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.Where(m => m.Name == name && m.GetParameters().Length <= 1));
					methodCache[(type, name)] = found = list.ToArray();
				}
				return found;
			}
		}

		// Calls a message on a script, of any access level; with a value, a one-parameter method is
		// preferred. Returns whether a method was found.
		internal static bool Call(MonoBehaviour b, string name, object value = null, bool hasValue = false)
		{
			var ms = Methods(b.GetType(), name);
			var m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasValue && value != null ? 1 : 0)) ?? ms.FirstOrDefault();
			if (m == null) return false;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (Exception e) { Report(e); }
			return true;
		}

		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour b) behaviours.Add(b);
			return c;
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.destroyed) Call(b, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (active) Wake(b);
				else
				{
					if (b.enabled && b.awoken) Call(b, "OnDisable");
					b.StopAllCoroutines();
				}
			}
			foreach (var child in go.transform.children.ToList())
				if (child.gameObject.activeFlag) ActivationChanged(child.gameObject, active);
		}

		// A copy of the object, its children and its components' field values, as a new inactive
		// root; references inside the copied tree point at the copies.
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(original, null, map);
			root.name = original.name + "(Clone)";
			root.activeFlag = false;
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name) { tag = src.tag, activeFlag = src.activeFlag };
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			if (parent != null) { dst.transform.parentT = parent; parent.children.Add(dst.transform); }
			foreach (var c in src.components.Where(c => !(c is Transform)).ToList()) map[c] = Attach(dst, c.GetType());
			foreach (var child in src.transform.children.ToList()) CloneTree(child.gameObject, dst.transform, map);
			return dst;
		}

		// Scripts keep their public and [SerializeField] fields, as Unity serializes them; engine
		// components keep all their state.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
			if (value is Array a)
			{
				var arr = (Array)a.Clone();
				for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
				return arr;
			}
			return value;
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) ActivationChanged(go, false);
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				MarkDestroyed(go);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.isActiveAndEnabled && b.awoken) Call(b, "OnDisable");
					b.StopAllCoroutines();
					Call(b, "OnDestroy");
					behaviours.Remove(b);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>()) { Call(b, "OnDestroy"); behaviours.Remove(b); b.StopAllCoroutines(); }
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
			foreach (var child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
		}

		// Runs at once up to the first yield; none starts on an inactive object.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; Report(e); return; }
			c.waitingFor = c.routine.Current;
			c.yieldFrame = Time.frameCount;
			if (c.waitingFor is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitingFor)
			{
				case WaitForSeconds _: return Time.now >= c.resumeAt - 1e-6;
				case WWW w: return w.isDone;
				// Any other yielded value, a Coroutine included, resumes on the next frame,
				// whereas Unity waits for a yielded Coroutine to finish.
				default: return Time.frameCount > c.yieldFrame;
			}
		}
	}
}

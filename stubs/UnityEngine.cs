// Stand-in for the Unity engine: the members the game's scripts call, with a frame loop the host
// drives (EngineLoop); not the engine. No rendering, physics or animation; rotation does not enter
// world positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	public enum SystemLanguage { English, Korean, Unknown }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public class Object
	{
		static int lastId;
		readonly int id = --lastId;
		internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID()
		{
			return id;
		}

		// As in Unity, a destroyed object equals null.
		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object other ? this == other : o == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// Destruction happens at once here, so OnDisable and OnDestroy run inside this call and
		/// the object equals null on the next line. Unity instead delays destruction until after
		/// the current Update loop. Unity also refuses to destroy a Transform; this stub has no
		/// such check.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				go.DestroyObject();
			else if (obj is Component c && c)
				c.gameObject.RemoveComponent(c);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool wasActive;

		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			wasActive = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Calling this on a destroyed object does nothing here. Unity raises an error instead.
			if (destroyed || activeSelf == value)
				return;
			activeSelf = value;
			RefreshActive();
		}

		// Sends Awake/OnEnable or OnDisable where the object (or a child) changed its activity in
		// the hierarchy.
		internal void RefreshActive()
		{
			bool now = activeInHierarchy;
			if (now != wasActive)
			{
				wasActive = now;
				foreach (var c in components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null || b.destroyed)
						continue;
					if (now)
					{
						b.AwakeOnce();
						if (b.enabled && activeInHierarchy)
							EngineLoop.Call(b, "OnEnable");
					}
					else
					{
						if (b.awake && b.enabled)
							EngineLoop.Call(b, "OnDisable");
						b.StopAllCoroutines();
					}
				}
			}
			foreach (var child in transform.children.ToArray())
				child.gameObject.RefreshActive();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			var b = c as MonoBehaviour;
			if (b != null)
			{
				EngineLoop.behaviours.Add(b);
				if (activeInHierarchy)
				{
					b.AwakeOnce();
					if (b.enabled && activeInHierarchy)
						EngineLoop.Call(b, "OnEnable");
				}
			}
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				if (activeInHierarchy && b.awake && b.enabled)
					EngineLoop.Call(b, "OnDisable");
				b.StopAllCoroutines();
				if (b.awake)
					EngineLoop.Call(b, "OnDestroy");
				EngineLoop.behaviours.Remove(b);
			}
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyObject()
		{
			if (destroyed)
				return;
			foreach (var child in transform.children.ToArray())
				child.gameObject.DestroyObject();
			foreach (var c in components.ToArray())
				if (c != transform)
					RemoveComponent(c);
			if (transform.parent != null)
				transform.parent.children.Remove(transform);
			transform.destroyed = true;
			destroyed = true;
			EngineLoop.objects.Remove(this);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			foreach (var c in t.gameObject.components)
				if (c is T item)
					list.Add(item);
			foreach (var child in t.children)
				Collect(child, includeInactive, list);
		}

		// Calls the method (any visibility, no parameter or one) on every component that has it.
		public void SendMessage(string methodName, object value = null)
		{
			// A component that lacks the method is skipped silently. By default, Unity logs an
			// error when no component receives the message.
			foreach (var c in components.ToArray())
			{
				var m = EngineLoop.FindMessage(c.GetType(), methodName, value != null);
				if (m != null && !c.destroyed)
					EngineLoop.Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTfm;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTfm; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		internal Vector3 lossyScale
		{
			get { return parentTfm == null ? localScale : Vector3.Scale(parentTfm.lossyScale, localScale); }
		}

		// World position: parent offsets scaled by the parents' scale (rotation is not applied).
		public Vector3 position
		{
			get { return parentTfm == null ? localPosition : parentTfm.position + Vector3.Scale(parentTfm.lossyScale, localPosition); }
			set { localPosition = parentTfm == null ? value : Divide(value - parentTfm.position, parentTfm.lossyScale, localPosition); }
		}

		static Vector3 Divide(Vector3 a, Vector3 b, Vector3 keep)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : keep.x, b.y != 0f ? a.y / b.y : keep.y, b.z != 0f ? a.z / b.z : keep.z);
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == parentTfm)
				return;
			Vector3 worldPos = position, worldScale = lossyScale;
			if (parentTfm != null)
				parentTfm.children.Remove(this);
			parentTfm = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPos;
				localScale = parentTfm == null ? worldScale : Divide(worldScale, parentTfm.lossyScale, localScale);
			}
			gameObject.RefreshActive();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awake;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awake && gameObject.activeInHierarchy && this is MonoBehaviour)
					EngineLoop.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal void AwakeOnce()
		{
			if (awake)
				return;
			awake = true;
			EngineLoop.Call(this, "Awake");
		}

		// As in the engine, only a coroutine started by name can be stopped by name.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineLoop.FindMessage(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, name);
			EngineLoop.coroutines.Add(co);
			EngineLoop.Step(co);
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
				routine.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in EngineLoop.coroutines)
				if (co.owner == this && co.root == routine)
					co.done = true;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var co in EngineLoop.coroutines)
				if (co.owner == this && co.name == methodName)
					co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var co in EngineLoop.coroutines)
				if (co.owner == this)
					co.done = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running coroutine: a stack of iterators (nested IEnumerator yields) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int yieldFrame;
		internal double resumeTime;
		internal int endOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string name)
		{
			this.owner = owner;
			this.root = root;
			this.name = name;
			stack.Push(root);
		}
	}

	// The host's clock: each RunFrame is one 1/60 s frame.
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static double clock;
		static bool inFrame, inEndOfFrame;
		static GameObject pointerOver;

		public static event Action onFrame;

		public static IReadOnlyList<GameObject> AllObjects { get { return objects; } }

		public static void RunSeconds(float s)
		{
			int frames = (int)Math.Ceiling(s / FrameTime - 0.001);
			for (int i = 0; i < frames; i++)
				RunFrame();
		}

		public static void RunFrame()
		{
			inFrame = true;
			Time.frameCount++;
			clock += FrameTime;
			Time.time = (float)clock;
			Time.deltaTime = FrameTime;
			Input.NextFrame();

			// Start, once, for behaviours enabled on active objects (also those started by a Start).
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var b in behaviours.ToArray())
				{
					if (!b.started && b.awake && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					{
						b.started = true;
						any = true;
						Call(b, "Start");
					}
				}
			}
			foreach (var b in behaviours.ToArray())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					Call(b, "Update");

			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.wait is WaitForEndOfFrame || Time.frameCount <= co.yieldFrame)
					continue;
				if (co.wait is WaitForSeconds && clock < co.resumeTime - 1e-6)
					continue;
				if (co.wait is Coroutine other && !other.done)
					continue;
				Step(co);
			}
			coroutines.RemoveAll(co => co.done);

			if (onFrame != null)
				onFrame();

			inEndOfFrame = true;
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.wait is WaitForEndOfFrame && co.endOfFrame <= Time.frameCount)
					Step(co);
			coroutines.RemoveAll(co => co.done);
			inEndOfFrame = false;
			inFrame = false;
		}

		// pixel = world * 100 + half the screen; button 0 follows pressed; OnMouseExit/OnMouseEnter
		// go to the object left and the object now under the pointer.
		public static void SetPointer(Vector3 worldPos, bool pressed, GameObject over)
		{
			Input.mousePosition = new Vector3(worldPos.x * 100f + Screen.width / 2f, worldPos.y * 100f + Screen.height / 2f, 0f);
			Input.SetButton(pressed);
			if (over == pointerOver)
				return;
			var old = pointerOver;
			pointerOver = over;
			if (old)
				old.SendMessage("OnMouseExit");
			if (over)
				over.SendMessage("OnMouseEnter");
		}

		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					co.done = true;
					return;
				}
				if (co.done)
					return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
						co.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.wait = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w)
					co.resumeTime = clock + w.seconds;
				co.endOfFrame = inFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				return;
			}
		}

		// Public or private methods of the type and its bases, by name.
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName))
				methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
							list.Add(m);
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		internal static MethodInfo FindMessage(Type type, string name, bool withArg)
		{
			MethodInfo other = null;
			foreach (var m in Methods(type, name))
			{
				if ((m.GetParameters().Length == 1) == withArg)
					return m;
				other = other ?? m;
			}
			return other;
		}

		internal static void Call(Component c, string name)
		{
			foreach (var m in Methods(c.GetType(), name))
			{
				if (m.GetParameters().Length == 0)
				{
					Invoke(c, m, null);
					return;
				}
			}
		}

		// Like the engine, an exception in a script is logged and the loop goes on.
		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// The value is always 1/60 s, because the host's loop advances exactly one FrameTime per
		/// RunFrame. In Unity it is the measured duration of the last frame and varies.
		/// </summary>
		public static float deltaTime { get; internal set; } = EngineLoop.FrameTime;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1080 by 1920 pixels. Unity reports the size of the actual
		/// display or window.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Input
	{
		static bool held, pressEvent, releaseEvent, down, up, frameHeld;

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; }

		internal static void SetButton(bool pressed)
		{
			if (pressed && !held)
				pressEvent = true;
			if (!pressed && held)
				releaseEvent = true;
			held = pressed;
		}

		// Presses and releases since the last frame show in this frame.
		internal static void NextFrame()
		{
			down = pressEvent;
			up = releaseEvent;
			frameHeld = held;
			pressEvent = releaseEvent = false;
		}

		/// <summary>
		/// Only button 0 is modelled, so buttons 1 and 2 always read false. Unity reports the right
		/// and middle buttons as well.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && frameHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}
	}

	public static class Application
	{
		public static bool isQuitRequested;
		/// <summary>
		/// The value is only stored. Frames advance only when the host calls RunFrame, so this does
		/// not cap anything, unlike Unity.
		/// </summary>
		public static int targetFrameRate = -1;
		/// <summary>
		/// The default is a local network, and the host or a test can change it. In Unity this
		/// property is read-only and reflects the device's real connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Only Korean and English are recognised, using the process's UI culture; any other
		/// language gives Unknown. Unity has a separate value for each language it recognises.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		// Asks the host to stop; behaviours get OnApplicationQuit as the engine sends it on quitting.
		public static void Quit()
		{
			if (isQuitRequested)
				return;
			isQuitRequested = true;
			foreach (var b in EngineLoop.behaviours.ToArray())
				if (!b.destroyed)
					EngineLoop.Call(b, "OnApplicationQuit");
		}
	}

	public static class Handheld
	{
		/// <summary>
		/// The body is empty, so nothing happens. On handheld devices, Unity hides the operating
		/// system's activity indicator here.
		/// </summary>
		public static void StopActivityIndicator()
		{
		}
	}

	public static class Debug
	{
		static readonly bool verbose = Environment.GetEnvironmentVariable("PIPES_LOG") != null;

		/// <summary>
		/// Log and LogWarning print only when the PIPES_LOG environment variable is set, whereas
		/// LogError always writes to standard error. Unity records every message regardless of any
		/// setting.
		/// </summary>
		public static void Log(object message)
		{
			if (verbose)
				Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			if (verbose)
				Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	// Kept in a text file, one "type<TAB>key<TAB>value" line a key (tab, newline, backslash escaped).
	public static class PlayerPrefs
	{
		public static string FilePath = Environment.GetEnvironmentVariable("PIPES_PREFS") ?? "playerprefs.txt";
		static Dictionary<string, KeyValuePair<char, string>> values;

		public static void Reset()
		{
			values = null;
		}

		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
				{
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var parts = line.Split('\t');
						if (parts.Length == 3 && parts[0].Length == 1)
							values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
					}
				}
				return values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
				sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, sb.ToString());
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = new KeyValuePair<char, string>(type, value);
			// Every SetInt or SetString rewrites the whole file immediately. Unity keeps changes
			// in memory until Save is called or the application quits.
			Save();
		}

		static string Get(string key, char type)
		{
			KeyValuePair<char, string> v;
			return Values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			var s = Get(key, 'i');
			return s != null ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, 's', value ?? "");
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Equal when closer than 1e-5, as in Unity.
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			var d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Z, then X, then Y, in degrees, as in Unity.
		public static Quaternion Euler(Vector3 euler)
		{
			double hx = euler.x * Math.PI / 360.0, hy = euler.y * Math.PI / 360.0, hz = euler.z * Math.PI / 360.0;
			double cx = Math.Cos(hx), sx = Math.Sin(hx), cy = Math.Cos(hy), sy = Math.Sin(hy), cz = Math.Cos(hz), sz = Math.Sin(hz);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color grey { get { return gray; } }
		public static Color magenta { get { return new Color(1f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Clamp01(float f) { return f < 0f ? 0f : f > 1f ? 1f : f; }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
	}

	public class Renderer : Component
	{
		public Bounds bounds;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	// Screen pixels map to world units as pixel = world * 100 + half the screen.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var go in EngineLoop.objects)
				{
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled && go.activeInHierarchy)
						return cam;
				}
				// When no enabled camera is on an active object, a new "Main Camera" object is
				// created and returned. Unity returns null in that case.
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The camera's own position and projection are ignored, so the same pixel always maps
			// to the same point. In Unity the result depends on the camera's transform and
			// projection.
			return new Vector3((p.x - Screen.width / 2f) / 100f, (p.y - Screen.height / 2f) / 100f, p.z);
		}
	}

	// Holds the trigger and speed the scripts set; no animation is played.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string lastTrigger;

		public void SetTrigger(string name)
		{
			lastTrigger = name;
		}

		public void Rebind()
		{
			lastTrigger = null;
		}
	}
}

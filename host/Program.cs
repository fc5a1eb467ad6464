using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Does Unity's part and no more: builds the scenes, starts Director as the engine would, runs
/// frames at 60 a second without sleeping, and turns the lines of standard input into what a
/// finger would do. After every command it prints the screen.
/// </summary>
public static class Program
{
	const float settleSeconds = 0.1f;

	const string Legend =
		"board: rows top to bottom, each led by the index of its first tile; '.' floor, a-p pipe of colour 0-15,\n" +
		"A-P hole, '#' block, ' ' no tile; '|' wall and ':' frame on a tile's right side, '_' wall and '=' frame\n" +
		"on its upper side (in the line above the row).";

	const string Usage =
		"commands: down N | drag N | up | send TYPE[#K] METHOD [NAME] | set TYPE[#K] FIELD VALUE | back | wait S |\n" +
		"          network off|on | sort PACKIDX | minus PACKIDX";

	static readonly Assembly game = typeof(Director).Assembly;
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	static Vector3 pointerPos;
	static GameObject pointerOver;

	public static int Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("PIPES_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length)
			{
				prefs = args[++i];
			}
			else
			{
				Console.Error.WriteLine("usage: PipesHost [--prefs FILE] < commands");
				return 2;
			}
		}
		PlayerPrefs.FilePath = prefs;
		// SortLevel writes into Assets/Data/text/ of the working directory, as in the Unity project.
		Directory.CreateDirectory(Path.Combine("Assets", "Data", "text"));

		GameObject director = SceneBuilder.BuildAll();
		director.SetActive(true);
		EngineLoop.RunSeconds(settleSeconds);
		Console.WriteLine(Legend);
		Console.WriteLine(Usage);
		PrintScreen();

		string line;
		while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine();
			Console.WriteLine("> " + line);
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
			}
			EngineLoop.RunSeconds(settleSeconds);
			PrintScreen();
		}
		if (Application.isQuitRequested)
			Console.WriteLine("(the game quit)");
		PlayerPrefs.Save();
		return 0;
	}

	static void Run(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "down":
			case "drag":
				Point(int.Parse(Arg(w, 1)));
				break;

			case "up":
				// Released where it is, then the finger lifts off the tile.
				EngineLoop.SetPointer(pointerPos, false, pointerOver);
				EngineLoop.RunFrame();
				EngineLoop.SetPointer(pointerPos, false, null);
				pointerOver = null;
				break;

			case "send":
				Send(Arg(w, 1), Arg(w, 2), w.Length > 3 ? w[3] : null);
				break;

			case "set":
				string[] parts = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
				SetField(Arg(parts, 1), Arg(parts, 2), Arg(parts, 3));
				break;

			case "back":
				Scene.SendEscape();
				break;

			case "wait":
				float seconds = float.Parse(Arg(w, 1), CultureInfo.InvariantCulture);
				EngineLoop.RunSeconds(seconds);
				// Real time passes too, as the game tells a double tap by the clock.
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
				break;

			case "network":
				Application.internetReachability = Arg(w, 1) == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				Console.WriteLine("network: " + Application.internetReachability);
				break;

			case "sort":
			case "minus":
				Data.Package pack = DataContainer<Data.Root>.Data.packs[int.Parse(Arg(w, 1))];
				string file;
				if (w[0] == "sort")
				{
					SortLevel.SortByNum(pack);
					file = "Assets/Data/text/new_package.txt";
				}
				else
				{
					SortLevel.MinusMinusNum(pack);
					file = "Assets/Data/text/" + pack.name + "_package.txt";
				}
				Console.WriteLine((File.Exists(file) ? "wrote " : "not written: ") + Path.GetFullPath(file));
				break;

			default:
				Console.WriteLine(Usage);
				break;
		}
	}

	static string Arg(string[] w, int i)
	{
		if (i >= w.Length)
			throw new ArgumentException("missing argument; " + Usage);
		return w[i];
	}

	// ---------------------------------------------------------------- the pointer

	/// <summary>
	/// Presses (or keeps pressing) over tile n of the board on screen; the tile gets OnMouseEnter.
	/// </summary>
	static void Point(int n)
	{
		GameObject tile = FindTile(n);
		if (tile == null)
		{
			Console.WriteLine("no tile " + n + " on the screen");
			return;
		}
		pointerPos = tile.transform.position;
		pointerOver = tile;
		EngineLoop.SetPointer(pointerPos, true, tile);
	}

	static GameObject FindTile(int n)
	{
		if (Scene.CurrentName == "EditorScene")
		{
			foreach (EditorTileProperty t in EditorBoardDrawer.tileList)
				if (t.index == n && t.gameObject.activeInHierarchy)
					return t.gameObject;
			return null;
		}
		if (Scene.CurrentName != "PlayScene")
			return null;
		foreach (Tile t in Board.tileList)
			if (t.index == n)
				return t.gameObject;
		foreach (Tile t in Board.blockList)
			if (t.index == n)
				return t.gameObject;
		return null;
	}

	// ---------------------------------------------------------------- send and set

	/// <summary>
	/// The message a tapped button sends: METHOD on the K-th active TYPE, with the tk2dUIItem of
	/// the button named NAME when the method takes one.
	/// </summary>
	static void Send(string typeName, string methodName, string buttonName)
	{
		int k;
		Type type = FindType(typeName, out k);
		Component target = FindComponent(type, k);
		if (target == null)
		{
			Console.WriteLine("no active " + typeName + " on the screen");
			return;
		}
		MethodInfo method = FindMethod(type, methodName, buttonName != null);
		if (method == null)
		{
			Console.WriteLine(type.Name + " has no method " + methodName + " taking nothing or one argument");
			return;
		}
		GameObject button = buttonName != null ? FindVisible(RootOf(target.gameObject), buttonName) : null;
		if (Scene.IsLocked)
		{
			Console.WriteLine("the button does not respond (the scene is locked)");
			return;
		}
		if (Scene.OpenPopups.Count > 0 && RootOf(target.gameObject).name != Scene.OpenPopups[Scene.OpenPopups.Count - 1])
		{
			Console.WriteLine("the button does not respond (a popup is on top)");
			return;
		}
		if (button == null && buttonName != null && AccessOpt.GetChildOrNull(RootOf(target.gameObject), buttonName) != null)
		{
			Console.WriteLine("the button does not respond (" + buttonName + " is hidden)");
			return;
		}
		if (button != null)
		{
			BoxCollider collider = button.GetComponent<BoxCollider>();
			if (collider != null && !collider.enabled)
			{
				Console.WriteLine("the button does not respond (" + buttonName + " is off)");
				return;
			}
		}

		// The finger goes down and up on the button before it sends its message.
		if (button != null && button.GetComponent<tk2dUIItem>() != null)
			button.GetComponent<tk2dUIItem>().SimulateClick();

		object[] args = null;
		GameObject temp = null;
		ParameterInfo[] parameters = method.GetParameters();
		if (parameters.Length == 1)
		{
			if (parameters[0].ParameterType == typeof(tk2dUIItem))
			{
				tk2dUIItem item = button != null ? button.GetComponent<tk2dUIItem>() : null;
				if (item == null)
				{
					temp = new GameObject(buttonName ?? "button");
					item = temp.AddComponent<tk2dUIItem>();
				}
				args = new object[] { item };
			}
			else
			{
				args = new object[] { Parse(buttonName, parameters[0].ParameterType) };
			}
		}
		try
		{
			method.Invoke(target, args);
		}
		finally
		{
			if (temp != null)
				UnityEngine.Object.Destroy(temp);
		}
	}

	/// <summary>
	/// What the inspector sets: a field of any visibility, static or on the K-th active TYPE.
	/// </summary>
	static void SetField(string typeName, string fieldName, string text)
	{
		int k;
		Type type = FindType(typeName, out k);
		if (!typeof(Component).IsAssignableFrom(type))
		{
			Console.WriteLine(type.Name + " is not a component");
			return;
		}
		FieldInfo field = null;
		for (Type t = type; t != null && field == null; t = t.BaseType)
			field = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		if (field == null)
		{
			Console.WriteLine(type.Name + " has no field " + fieldName);
			return;
		}
		object target = null;
		if (!field.IsStatic)
		{
			target = FindComponent(type, k);
			if (target == null)
			{
				Console.WriteLine("no active " + typeName + " on the screen");
				return;
			}
		}
		field.SetValue(target, Parse(text, field.FieldType));
		Console.WriteLine(type.Name + "." + field.Name + " = " + field.GetValue(target));
	}

	static object Parse(string text, Type type)
	{
		if (text == null)
			throw new ArgumentException("missing value");
		if (type == typeof(string))
			return text;
		if (type.IsEnum)
			return Enum.Parse(type, text, true);
		if (type == typeof(bool))
			return bool.Parse(text);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A type of the Game assembly by name; "TYPE#K" also gives K (0 by default).
	/// </summary>
	static Type FindType(string name, out int k)
	{
		k = 0;
		int hash = name.IndexOf('#');
		if (hash >= 0)
		{
			k = int.Parse(name.Substring(hash + 1));
			name = name.Substring(0, hash);
		}
		Type type;
		if (!types.TryGetValue(name, out type))
		{
			foreach (Type t in game.GetTypes())
				if (t.Name == name || t.FullName == name)
					type = t;
			if (type == null)
				throw new ArgumentException("no type " + name + " in the game");
			types[name] = type;
		}
		return type;
	}

	/// <summary>
	/// The k-th enabled component of the type on an object on the screen, in creation order.
	/// </summary>
	static Component FindComponent(Type type, int k)
	{
		HashSet<GameObject> hidden = HiddenPages();
		foreach (GameObject go in EngineLoop.AllObjects)
		{
			if (!IsVisible(go, hidden))
				continue;
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (type.IsInstanceOfType(c) && (b == null || b.enabled) && k-- == 0)
					return c;
			}
		}
		return null;
	}

	static MethodInfo FindMethod(Type type, string name, bool withArgument)
	{
		MethodInfo none = null, one = null;
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name)
					continue;
				int count = m.GetParameters().Length;
				if (count == 0 && none == null)
					none = m;
				if (count == 1 && one == null)
					one = m;
			}
		}
		return withArgument ? one ?? none : none ?? one;
	}

	static GameObject RootOf(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null)
			t = t.parent;
		return t.gameObject;
	}

	/// <summary>
	/// The active object of that name under root, on the page shown.
	/// </summary>
	static GameObject FindVisible(GameObject root, string name)
	{
		HashSet<GameObject> hidden = HiddenPages();
		Stack<Transform> stack = new Stack<Transform>();
		stack.Push(root.transform);
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			if (!t.gameObject.activeSelf || hidden.Contains(t.gameObject))
				continue;
			if (t.gameObject.name == name)
				return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--)
				stack.Push(t.GetChild(i));
		}
		return null;
	}

	/// <summary>
	/// The pages of scroll areas that are not the page shown: active, but off the screen.
	/// </summary>
	static HashSet<GameObject> HiddenPages()
	{
		HashSet<GameObject> hidden = new HashSet<GameObject>();
		foreach (GameObject go in EngineLoop.AllObjects)
		{
			tk2dUIScrollPage pager = go.GetComponent<tk2dUIScrollPage>();
			if (pager == null || !go.activeInHierarchy)
				continue;
			for (int i = 0; i < pager.customPages.Length; i++)
				if (pager.customPages[i] != null && pager.customPages[i] != pager.customPages[pager.PageIndex])
					hidden.Add(pager.customPages[i]);
		}
		return hidden;
	}

	static bool IsVisible(GameObject go, HashSet<GameObject> hidden)
	{
		if (!go.activeInHierarchy)
			return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (hidden.Contains(t.gameObject))
				return false;
		return true;
	}

	// ---------------------------------------------------------------- the screen

	/// <summary>
	/// The scene, the open popups, and for each of their roots the labels and buttons shown (a
	/// button with its sprite, "(off)" when its collider is off, and the labels on it), then the
	/// board.
	/// </summary>
	static void PrintScreen()
	{
		StringBuilder sb = new StringBuilder();
		IList<string> popups = Scene.OpenPopups;
		sb.Append("scene: ").Append(Scene.CurrentName ?? "(none)").Append('\n');
		sb.Append("popups: ").Append(popups.Count == 0 ? "(none)" : string.Join(", ", popups)).Append('\n');
		HashSet<GameObject> hidden = HiddenPages();
		if (Scene.CurrentName != null)
		{
			Describe(Scene.CurrentName, hidden, sb);
			if (Scene.CurrentName == "PlayScene")
			{
				// The zoom bar's camera zoom, which nothing else on the screen shows.
				foreach (GameObject go in EngineLoop.AllObjects)
					if (go.activeInHierarchy && go.GetComponent<TopOverlayHandler>() is TopOverlayHandler overlay)
						sb.Append("zoom: ").Append(((tk2dCamera)typeof(TopOverlayHandler).GetField("playSceneCam", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(overlay)).ZoomFactor).Append('\n');
				PrintPlayBoard(sb);
			}
			else if (Scene.CurrentName == "EditorScene")
				PrintEditorBoard(sb);
		}
		foreach (string popup in popups)
			Describe(popup, hidden, sb);
		Console.Write(sb.ToString());
	}

	static void Describe(string name, HashSet<GameObject> hidden, StringBuilder sb)
	{
		GameObject root = null;
		foreach (GameObject go in EngineLoop.AllObjects)
			if (go.transform.parent == null && go.name == name && go.activeSelf)
				root = go;
		sb.Append('[').Append(name).Append("]\n");
		if (root == null)
			return;

		// Buttons that share a name (pooled ones) are told apart by their order: "PackageButton#1".
		List<GameObject> buttons = new List<GameObject>();
		Collect(root.transform, root, hidden, buttons);
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach (GameObject b in buttons)
			counts[b.name] = counts.ContainsKey(b.name) ? counts[b.name] + 1 : 1;
		Dictionary<string, int> seen = new Dictionary<string, int>();
		Walk(root.transform, root, hidden, counts, seen, sb);
	}

	static void Collect(Transform t, GameObject root, HashSet<GameObject> hidden, List<GameObject> buttons)
	{
		if (!t.gameObject.activeSelf || hidden.Contains(t.gameObject))
			return;
		if (t.gameObject != root && t.GetComponent<tk2dUIItem>() != null)
		{
			buttons.Add(t.gameObject);
			return;
		}
		for (int i = 0; i < t.childCount; i++)
			Collect(t.GetChild(i), root, hidden, buttons);
	}

	static void Walk(Transform t, GameObject root, HashSet<GameObject> hidden, Dictionary<string, int> counts, Dictionary<string, int> seen, StringBuilder sb)
	{
		GameObject go = t.gameObject;
		if (!go.activeSelf || hidden.Contains(go))
			return;
		if (go != root && go.GetComponent<tk2dUIItem>() != null)
		{
			string name = go.name;
			if (counts[name] > 1)
			{
				int n = seen.ContainsKey(name) ? seen[name] : 0;
				seen[name] = n + 1;
				name += "#" + n;
			}
			sb.Append("* ").Append(name);
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
				sb.Append(" <").Append(sprite.spriteName).Append('>');
			BoxCollider collider = go.GetComponent<BoxCollider>();
			if (collider != null && !collider.enabled)
				sb.Append(" (off)");
			List<string> texts = new List<string>();
			Texts(t, texts);
			if (texts.Count > 0)
				sb.Append(": ").Append(string.Join(" | ", texts));
			sb.Append('\n');
			return;
		}
		string text = LabelText(go);
		if (text != null)
			sb.Append("  ").Append(go.name).Append(": ").Append(text).Append('\n');
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), root, hidden, counts, seen, sb);
	}

	static void Texts(Transform t, List<string> texts)
	{
		if (!t.gameObject.activeSelf)
			return;
		string text = LabelText(t.gameObject);
		if (text != null)
			texts.Add(text);
		for (int i = 0; i < t.childCount; i++)
			Texts(t.GetChild(i), texts);
	}

	/// <summary>
	/// The text of an enabled, visible (not fully transparent) label, on one line; null if none.
	/// </summary>
	static string LabelText(GameObject go)
	{
		string text = null;
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		if (mesh != null && mesh.enabled && mesh.color.a > 0f)
			text = mesh.text;
		TMPro.TextMeshPro pro = go.GetComponent<TMPro.TextMeshPro>();
		if (pro != null && pro.enabled && pro.color.a > 0f)
			text = pro.text;
		return string.IsNullOrEmpty(text) ? null : text.Replace("\n", "\\n");
	}

	static void PrintPlayBoard(StringBuilder sb)
	{
		int width = Board.maxX, height = Board.maxY;
		if (width <= 0 || height <= 0)
			return;
		Tile[] cells = new Tile[width * height];
		foreach (Tile t in Board.tileList)
			if (t.index >= 0 && t.index < cells.Length)
				cells[t.index] = t;
		foreach (Tile t in Board.blockList)
			if (t.index >= 0 && t.index < cells.Length)
				cells[t.index] = t;

		PrintGrid(sb, "board", width, height, i =>
		{
			Tile t = cells[i];
			if (t == null)
				return null;
			char cell = t.hasBlock ? '#' : t.IsHole ? (char)('A' + t.holeColorIdx) : t.pipeColorIdx != -1 ? (char)('a' + t.pipeColorIdx) : '.';
			char up = t.hasUpWall ? '_' : t.hasUpArtWall ? '=' : ' ';
			char right = t.hasRightWall ? '|' : t.hasRightArtWall ? ':' : ' ';
			return new string(new[] { cell, up, right });
		});
	}

	static void PrintEditorBoard(StringBuilder sb)
	{
		List<EditorTileProperty> tiles = EditorBoardDrawer.tileList;
		int width = EditorBoardDrawer.Instance != null ? EditorBoardDrawer.Instance.widthNumber : 0;
		if (width <= 0 || tiles.Count == 0)
			return;
		int height = (tiles.Count + width - 1) / width;
		EditorTileProperty[] cells = new EditorTileProperty[width * height];
		foreach (EditorTileProperty t in tiles)
			if (t.index >= 0 && t.index < cells.Length)
				cells[t.index] = t;

		PrintGrid(sb, "editor board", width, height, i =>
		{
			EditorTileProperty t = cells[i];
			if (t == null)
				return null;
			char cell = t.hasBlock ? '#' : t.colorIdx == -1 ? '.' : (char)((t.isHole ? 'A' : 'a') + t.colorIdx);
			char up = t.hasUpWall ? '_' : t.hasUpFrame ? '=' : ' ';
			char right = t.hasRightWall ? '|' : t.hasRightFrame ? ':' : ' ';
			return new string(new[] { cell, up, right });
		});
	}

	/// <summary>
	/// Rows top to bottom, each led by the index of its first cell; cellAt gives a cell's mark, its
	/// upper side and its right side, or null where there is no tile.
	/// </summary>
	static void PrintGrid(StringBuilder sb, string title, int width, int height, Func<int, string> cellAt)
	{
		sb.Append(title).Append(' ').Append(width).Append('x').Append(height).Append(":\n");
		for (int y = height - 1; y >= 0; y--)
		{
			StringBuilder walls = new StringBuilder("     ");
			StringBuilder row = new StringBuilder(string.Format("{0,4} ", y * width));
			bool anyWall = false;
			for (int x = 0; x < width; x++)
			{
				string c = cellAt(y * width + x) ?? "   ";
				anyWall |= c[1] != ' ';
				walls.Append(c[1]).Append(' ');
				row.Append(c[0]).Append(c[2]);
			}
			if (anyWall)
				sb.Append(walls.ToString().TrimEnd()).Append('\n');
			sb.Append(row.ToString().TrimEnd()).Append('\n');
		}
	}
}

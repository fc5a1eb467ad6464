// Stands in for the maker's scene framework (global `Scene`, `IUIOverlay`): scenes and popups are
// roots the host builds and registers; changes happen at once, without a transition.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An overlay that lives in a scene's root; it is entered with its scene and left with it.
/// </summary>
public interface IUIOverlay : IHandlerBase
{
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}

public static class Scene
{
	class Entry
	{
		public string name;
		public GameObject root;
		public bool isPopup;
		public Callback<object> callback;
	}

	class Queued
	{
		public string name;
		public object param;
		public Callback<object> callback;
	}

	static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
	static readonly List<Entry> popups = new List<Entry>();
	static readonly Queue<Queued> queue = new Queue<Queued>();

	public static string TransitionName;
	public static float SceneChangeTime;
	public static bool EnableAndroidEscapeEvent;
	public static event Action onSceneEntered;

	public static string CurrentName { get; private set; }
	public static bool IsLocked { get; private set; }

	/// <summary>
	/// Names of the open popups, bottom to top.
	/// </summary>
	public static IList<string> OpenPopups
	{
		get { return popups.ConvertAll(p => p.name).AsReadOnly(); }
	}

	/// <summary>
	/// Host-facing: a scene or popup root, built inactive.
	/// </summary>
	public static void Register(string name, GameObject root, bool isPopup)
	{
		root.SetActive(false);
		entries[name] = new Entry { name = name, root = root, isPopup = isPopup };
	}

	static Entry Find(string name, bool isPopup)
	{
		Entry entry;
		if (!entries.TryGetValue(name, out entry) || entry.isPopup != isPopup)
			throw new ArgumentException((isPopup ? "popup" : "scene") + " not registered: " + name);
		return entry;
	}

	public static void ChangeTo(string name, object param)
	{
		Entry next = Find(name, false);
		Entry current;
		if (CurrentName != null && entries.TryGetValue(CurrentName, out current))
		{
			foreach (IUIOverlay overlay in current.root.GetComponentsInChildren<IUIOverlay>(true))
				overlay.OnLeaveUIOveray();
			IGameScene leaving = current.root.GetComponentInChildren<IGameScene>(true);
			if (leaving != null)
				leaving.OnLeaveScene();
			current.root.SetActive(false);
		}

		CurrentName = name;
		next.root.SetActive(true);
		IGameScene entering = next.root.GetComponentInChildren<IGameScene>(true);
		if (entering != null)
			entering.OnEnterScene(param);
		foreach (IUIOverlay overlay in next.root.GetComponentsInChildren<IUIOverlay>(true))
			overlay.OnEnterUIOveray(null);

		if (onSceneEntered != null)
			onSceneEntered();
	}

	public static void ShowPopup(string name, object param = null, Callback<object> callback = null)
	{
		Entry entry = Find(name, true);
		if (popups.Contains(entry))
		{
			Debug.LogWarning("Scene.ShowPopup: already open: " + name);
			return;
		}
		entry.callback = callback;
		popups.Add(entry);
		entry.root.SetActive(true);
		IPopupWnd handler = entry.root.GetComponentInChildren<IPopupWnd>(true);
		if (handler != null)
			handler.OnEnterPopup(param);
	}

	/// <summary>
	/// Opens now if no popup is open, else once the last open popup has closed.
	/// </summary>
	public static void QueuePopup(string name, object param = null, Callback<object> callback = null)
	{
		Find(name, true);
		if (popups.Count == 0)
			ShowPopup(name, param, callback);
		else
			queue.Enqueue(new Queued { name = name, param = param, callback = callback });
	}

	public static void ClosePopup(string name, object result)
	{
		Entry entry = popups.Find(p => p.name == name);
		if (entry == null)
			return;
		IPopupWnd handler = entry.root.GetComponentInChildren<IPopupWnd>(true);
		if (handler != null)
			handler.OnLeavePopup();
		entry.root.SetActive(false);
		popups.Remove(entry);

		Callback<object> callback = entry.callback;
		entry.callback = null;
		if (callback != null)
			callback(result);

		if (popups.Count == 0 && queue.Count > 0)
		{
			Queued next = queue.Dequeue();
			ShowPopup(next.name, next.param, next.callback);
		}
	}

	public static void Lock(string msg = null)
	{
		IsLocked = true;
		if (msg != null)
			Debug.Log("Scene.Lock: " + msg);
	}

	public static void Unlock()
	{
		IsLocked = false;
	}

	/// <summary>
	/// Host-facing: the Android back key. OnEscape goes to the top popup, or to the scene when no
	/// popup is open; nothing happens while locked or when the escape event is off.
	/// </summary>
	public static void SendEscape()
	{
		if (!EnableAndroidEscapeEvent || IsLocked)
			return;
		Component handler = null;
		if (popups.Count > 0)
			handler = popups[popups.Count - 1].root.GetComponentInChildren<IPopupWnd>(true) as Component;
		else if (CurrentName != null)
			handler = entries[CurrentName].root.GetComponentInChildren<IGameScene>(true) as Component;
		if (handler != null)
			handler.gameObject.SendMessage("OnEscape");
	}
}

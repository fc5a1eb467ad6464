// Stands in for the maker's BM framework (global part, BMCommon, BMDataStructure): player settings,
// object pool, sound helper, terms, game-data container, TextMeshPro wrapper, scroll-page handler.
// Sound and links only log.
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using TMPro;
using UnityEngine;

public static class Player
{
	public static bool EnableNoti
	{
		get { return PlayerPrefs.GetInt("Player.EnableNoti", 1) == 1; }
		set { PlayerPrefs.SetInt("Player.EnableNoti", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static bool EnableCheat
	{
		get { return PlayerPrefs.GetInt("Player.EnableCheat", 0) == 1; }
		set { PlayerPrefs.SetInt("Player.EnableCheat", value ? 1 : 0); PlayerPrefs.Save(); }
	}
}

public enum RECYCLE_STATE
{
	PREPARED,
	USING
}

/// <summary>
/// A pooled object; PREPARED means it is free to be handed out again.
/// </summary>
public class BMRecycler : MonoBehaviour
{
	public RECYCLE_STATE State = RECYCLE_STATE.PREPARED;
}

/// <summary>
/// Instances of named prefabs (factories the host registers), reused once abandoned.
/// </summary>
public static class BMPool
{
	static readonly Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
	static readonly Dictionary<string, List<GameObject>> instances = new Dictionary<string, List<GameObject>>();
	static readonly HashSet<GameObject> abandoned = new HashSet<GameObject>();

	/// <summary>
	/// Host-facing: how to build an instance of the named prefab.
	/// </summary>
	public static void RegisterPrefab(string name, Func<GameObject> factory)
	{
		factories[name] = factory;
	}

	static List<GameObject> Instances(string name)
	{
		List<GameObject> list;
		if (!instances.TryGetValue(name, out list))
		{
			list = new List<GameObject>();
			instances[name] = list;
		}
		list.RemoveAll(go => go == null);
		return list;
	}

	static GameObject Build(string name)
	{
		Func<GameObject> factory;
		if (!factories.TryGetValue(name, out factory))
			throw new ArgumentException("BMPool: prefab not registered: " + name);
		GameObject go = factory();
		Instances(name).Add(go);
		return go;
	}

	static bool IsFree(GameObject go)
	{
		BMRecycler recycler = go.GetComponent<BMRecycler>();
		return recycler != null ? recycler.State == RECYCLE_STATE.PREPARED : abandoned.Contains(go);
	}

	public static GameObject GetItem(string name, Transform parent)
	{
		GameObject go = Instances(name).Find(IsFree) ?? Build(name);
		abandoned.Remove(go);
		BMRecycler recycler = go.GetComponent<BMRecycler>();
		if (recycler != null)
			recycler.State = RECYCLE_STATE.USING;
		go.transform.SetParent(parent, false);
		go.SetActive(true);
		return go;
	}

	public static T GetItem<T>(string name, Transform parent) where T : Component
	{
		return GetItem(name, parent).GetComponent<T>();
	}

	public static void Abandon(GameObject go)
	{
		go.SetActive(false);
		abandoned.Add(go);
		BMRecycler recycler = go.GetComponent<BMRecycler>();
		if (recycler != null)
			recycler.State = RECYCLE_STATE.PREPARED;
	}

	/// <summary>
	/// Builds inactive instances until the pool holds count of the named prefab.
	/// </summary>
	public static void WarmUpItem(string name, int count)
	{
		while (Instances(name).Count < count)
			Abandon(Build(name));
	}
}

public static class BMSoundHelper
{
	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt("BMSoundHelper.EnableSFX", 1) == 1; }
		set { PlayerPrefs.SetInt("BMSoundHelper.EnableSFX", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt("BMSoundHelper.EnableBGM", 1) == 1; }
		set { PlayerPrefs.SetInt("BMSoundHelper.EnableBGM", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Logs the sound; a looping one counts as music (EnableBGM), others as effects (EnableSFX).
	/// </summary>
	public static void Play(string name, bool loop = false, float volume = 1f)
	{
		if (loop ? EnableBGM : EnableSFX)
			Debug.Log("[sound] " + name + (loop ? " (loop)" : ""));
	}
}

public static class BMTerms
{
	public static bool IsTermsAgree()
	{
		return PlayerPrefs.GetInt("BMTerms.Agree", 0) == 1;
	}

	public static void ShowTerms()
	{
		Debug.Log("BMTerms.ShowTerms");
	}
}

/// <summary>
/// Game data of type T, read from Folder/{T}_{postfix}.bytes with the project's DataBuilder.
/// </summary>
public static class DataContainer<T> where T : class
{
	static T data;
	static string postfix = "A";

	/// <summary>
	/// Host-facing: the data folder, shared by every T.
	/// </summary>
	public static string Folder
	{
		get { return DataFolder.path; }
		set { DataFolder.path = value; }
	}

	public static T Data
	{
		get
		{
			if (data == null)
			{
				string file = Path.Combine(Folder, typeof(T).Name + "_" + postfix + ".bytes");
				using (FileStream stream = File.OpenRead(file))
				{
					data = (T)new DataBuilder().Deserialize(stream, null, typeof(T));
				}
			}
			return data;
		}
	}

	public static void SetPostfix(string set)
	{
		if (set == postfix)
			return;
		postfix = set;
		data = null;
	}
}

static class DataFolder
{
	internal static string path = Path.Combine(AppContext.BaseDirectory, "data");
}

/// <summary>
/// Shows a value in a TextMeshPro text; format is a composite format ("{0}") or empty.
/// </summary>
public class TextMeshProWrap<T>
{
	readonly TextMeshPro text;
	readonly string format;
	T value;

	public TextMeshProWrap(TextMeshPro text, T value, string format)
	{
		this.text = text;
		this.format = format;
		Value = value;
	}

	public T Value
	{
		get { return value; }
		set
		{
			this.value = value;
			text.text = string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value);
		}
	}
}

/// <summary>
/// Told by tk2dUIScrollPage when its page changes or is refreshed.
/// </summary>
public interface IScrollPage
{
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

namespace BMCommon
{
	public static class Share
	{
		public static void SendFeedback()
		{
			Debug.Log("Share.SendFeedback");
		}

		public static void ShowPrivacyPolicyNotice()
		{
			Debug.Log("Share.ShowPrivacyPolicyNotice");
		}
	}

	public static class BMTool
	{
		/// <summary>
		/// 100 pixels to a world unit.
		/// </summary>
		public static float ConvertPixelToWorldLength(Camera camera, float pixels)
		{
			return pixels / 100f;
		}
	}
}

namespace BMDataStructure.Dictionary { }

// Stands in for the maker's PriveLio platform: wallet, store and billing, ads, platform helpers,
// A/B test, control-center messages, the Debugger, and the global `Context` that hands out its
// services. Billing and ads are stand-ins: nothing is paid, shown or sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Context
{
	static readonly PriveLio.Store.UncleBill uncleBill = new PriveLio.Store.UncleBill();
	static readonly PriveLio.AdManager adManager = new PriveLio.AdManager();
	static readonly PriveLio.Platform platform = new PriveLio.Platform();

	public static PriveLio.Store.UncleBill UncleBill { get { return uncleBill; } }
	public static PriveLio.AdManager AdManager { get { return adManager; } }
	public static PriveLio.Platform BMPlatform { get { return platform; } }
}

namespace PriveLio.Context { }
namespace PriveLio.R2 { }
namespace PriveLio.Date { }

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		public static void Assert(bool condition)
		{
			Assert(condition, null);
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				throw new Exception("Assertion failed" + (message != null ? ": " + message : ""));
		}
	}
}

namespace PriveLio
{
	public class Platform
	{
		const string FirstRunKey = "PriveLio.Platform.FirstRunDone";
		static bool? firstRun;

		public static void Init()
		{
			Debug.Log("Platform.Init");
		}

		public static void SafeCallback(Action callback)
		{
			if (callback != null)
				callback();
		}

		/// <summary>
		/// True only on the very first launch; decided once per process on the first read.
		/// </summary>
		public bool isFirstRun
		{
			get
			{
				if (firstRun == null)
				{
					firstRun = PlayerPrefs.GetInt(FirstRunKey, 0) == 0;
					PlayerPrefs.SetInt(FirstRunKey, 1);
					PlayerPrefs.Save();
				}
				return firstRun.Value;
			}
		}
	}

	public class InventoryItem
	{
		public string id;
		public int count;
	}

	/// <summary>
	/// Item counts, kept in PlayerPrefs under "wallet_" + id.
	/// </summary>
	public static class Wallet
	{
		/// <summary>
		/// Raised on every change with the item (its new count) and the change.
		/// </summary>
		public static event Action<InventoryItem, int> itemChangedCallback;

		static string Key(string id)
		{
			return "wallet_" + id;
		}

		public static InventoryItem Get(string id)
		{
			if (!PlayerPrefs.HasKey(Key(id)))
				return null;
			return new InventoryItem { id = id, count = PlayerPrefs.GetInt(Key(id), 0) };
		}

		public static int GetItemCount(string id)
		{
			return PlayerPrefs.GetInt(Key(id), 0);
		}

		public static void Gain(string id, int count, string reason = null)
		{
			Change(id, count, reason);
		}

		public static void Gain(ShopItem item, string reason)
		{
			foreach (ShopItem.Package pkg in item.rewards)
				Change(pkg.itemId, pkg.count, reason);
		}

		public static bool Use(string id, int count)
		{
			if (GetItemCount(id) < count)
				return false;
			Change(id, -count, "use");
			return true;
		}

		static void Change(string id, int count, string reason)
		{
			int now = GetItemCount(id) + count;
			PlayerPrefs.SetInt(Key(id), now);
			PlayerPrefs.Save();
			Debug.Log("Wallet: " + id + " " + (count >= 0 ? "+" : "") + count + " = " + now + (reason != null ? " (" + reason + ")" : ""));
			if (itemChangedCallback != null)
				itemChangedCallback(new InventoryItem { id = id, count = now }, count);
		}
	}

	/// <summary>
	/// A catalogue entry of the shop (game data, data/shop.json).
	/// </summary>
	public class ShopItem
	{
		public class Package
		{
			public string itemId;
			public int count;
		}

		public string id;
		public string priceId;
		public string name;
		public bool consumable;
		public Package[] rewards;
	}

	/// <summary>
	/// Billing stand-in: a purchase is unpaid unless a test has set UncleBill.TestPurchaseResult.
	/// </summary>
	public static class StoreService
	{
		public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
		{
			bool paid = PriveLio.Store.UncleBill.TestPurchaseResult;
			Debug.Log("StoreService.ProcessBuyItem " + item.id + (paid ? ": paid" : ": not paid"));
			if (paid)
				Wallet.Gain(item, "purchase");
			if (callback != null)
				callback(paid);
		}
	}

	/// <summary>
	/// Ads stand-in: nothing is shown; a video always counts as watched.
	/// </summary>
	public class AdManager
	{
		public void Run(int mode)
		{
			Debug.Log("AdManager.Run " + mode);
			if ((mode & AdManagerMode.Banner) != 0)
				BannerAnchor.BannerActive = true;
		}

		public void Stop()
		{
			Debug.Log("AdManager.Stop");
		}

		public void SkipInterstitial(float seconds)
		{
			Debug.Log("AdManager.SkipInterstitial " + seconds);
		}

		public static bool IsPossibleToShowVideo()
		{
			return true;
		}

		public static void ShowVideo(string zone, Action<bool> callback)
		{
			Debug.Log("AdManager.ShowVideo " + zone);
			if (callback != null)
				callback(true);
		}

		public static float GetBannerHeightInPixel()
		{
			return 0f;
		}
	}

	public class BannerAnchor : MonoBehaviour
	{
		public static bool BannerActive;

		public void UpdatePosition()
		{
		}
	}

	public static class ControlCenter
	{
		public class Msg
		{
		}

		public static event Action<Msg> OnMessageArrived;
	}

	/// <summary>
	/// Puts the player in data set A or B once (B with BPercent % chance), kept in PlayerPrefs
	/// "DataSet", and loads the game data of that set.
	/// </summary>
	public class ABTest
	{
		static readonly ABTest instance = new ABTest();

		public static ABTest Instance { get { return instance; } }

		public bool EnableABTest;
		public int BPercent;

		public void Apply()
		{
			if (EnableABTest && !PlayerPrefs.HasKey("DataSet"))
			{
				string set = new System.Random().Next(100) < BPercent ? "B" : "A";
				PlayerPrefs.SetString("DataSet", set);
				PlayerPrefs.Save();
			}
			DataContainer<Data.Root>.SetPostfix(PlayerPrefs.GetString("DataSet", "A"));
		}
	}
}

namespace PriveLio.Store
{
	public class UncleBill
	{
		/// <summary>
		/// Host/test-facing: only a test's own call may set this, to make a purchase succeed.
		/// </summary>
		public static bool TestPurchaseResult;

		static List<ShopItem> items;
		static string itemsPath;

		public static bool IsRich
		{
			get { return Wallet.GetItemCount("adfree") > 0; }
		}

		/// <summary>
		/// The catalogue, read from shop.json in the data folder (again if the folder changes).
		/// </summary>
		static List<ShopItem> Items
		{
			get
			{
				string path = Path.Combine(DataContainer<Data.Root>.Folder, "shop.json");
				if (items == null || itemsPath != path)
				{
					items = JsonSerializer.Deserialize<List<ShopItem>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
					itemsPath = path;
				}
				return items;
			}
		}

		public ShopItem GetShopItemByID(string id)
		{
			return Items.Find(i => i.id == id);
		}

		public ShopItem GetShopItemByPriceID(string priceId)
		{
			return Items.Find(i => i.priceId == priceId);
		}

		/// <summary>
		/// Nothing was ever bought, so the list of restored price ids is empty.
		/// </summary>
		public static void RestoreAllPurchases(Action<List<string>> callback)
		{
			Debug.Log("UncleBill.RestoreAllPurchases");
			if (callback != null)
				callback(new List<string>());
		}

		public static void OpenStore(string appId, bool review)
		{
			Debug.Log("UncleBill.OpenStore " + (appId ?? "(this app)") + (review ? " review" : ""));
		}
	}
}

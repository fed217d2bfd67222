// Stand-in for the AlleTro native bridge (store, HeyZap incentivized ads, Game Center sign-in, mail,
// store page, native dialogs). Every call is printed. The store never loads by itself and answers
// unpaid; only a test's own call (TestLoadStore, TestPay) changes that.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
	public class Bridge : MonoBehaviour
	{
		static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		static readonly HashSet<string> readyAds = new HashSet<string>();
		static bool pays, signedIn;

		public static event Action<string> OnPurchaseSucceeded, OnPurchaseFailed;
		public static event Action<string> OnAdCompleted, OnAdFailed;

		static Bridge()
		{
			Engine.OnReset += () => {
				prices.Clear();
				readyAds.Clear();
				pays = signedIn = false;
				IsStoreLoaded = IsConnected = false;
				OnPurchaseSucceeded = OnPurchaseFailed = null;
				OnAdCompleted = OnAdFailed = null;
				Dialog.open = null;
				Message.open = null;
			};
		}

		public static bool IsStoreLoaded { get; private set; }
		public static bool IsConnected { get; private set; }

		/// <summary>Test only: the store loads, connected, with these prices.</summary>
		public static void TestLoadStore(Dictionary<string, string> productPrices)
		{
			IsStoreLoaded = IsConnected = true;
			foreach (KeyValuePair<string, string> p in productPrices) {
				prices[p.Key] = p.Value;
			}
		}

		/// <summary>Test only: purchases succeed from now on.</summary>
		public static void TestPay() { pays = true; }

		public static void loadStore() { Debug.Log("Bridge: loadStore"); }

		public static string getProductLocalizedPrice(string productId)
		{
			return prices.TryGetValue(productId, out string price) ? price : "";
		}

		public static void buyProduct(string productId)
		{
			Debug.Log("Bridge: buyProduct " + productId + (pays ? " (paid)" : " (not paid)"));
			if (pays) {
				OnPurchaseSucceeded?.Invoke(productId);
			} else {
				OnPurchaseFailed?.Invoke(productId);
			}
		}

		public static void restorePurchases() { Debug.Log("Bridge: restorePurchases (nothing to restore)"); }

		public static void fetchHZIncentivizedAd(string tag)
		{
			Debug.Log("Bridge: fetchHZIncentivizedAd " + tag);
			readyAds.Add(tag);
		}

		public static bool isAvailableHZIncentivizedAd(string tag) { return readyAds.Contains(tag); }

		/// <summary>A ready ad is watched to the end; without one the ad fails.</summary>
		public static void showHZIncentivizedAd(string tag)
		{
			bool ready = readyAds.Remove(tag);
			Debug.Log("Bridge: showHZIncentivizedAd " + tag + (ready ? " (watched)" : " (none ready)"));
			if (ready) {
				OnAdCompleted?.Invoke(tag);
			} else {
				OnAdFailed?.Invoke(tag);
			}
		}

		public static void initGameCenterManager()
		{
			Debug.Log("Bridge: initGameCenterManager (signed in)");
			signedIn = true;
		}

		public static bool isPlayerAuthenticated() { return signedIn; }

		public static void showLeaderboard(string leaderboardId) { Debug.Log("Bridge: showLeaderboard " + leaderboardId); }

		public static void sendMail(string subject, string to) { Debug.Log("Bridge: sendMail to " + to + ": " + subject); }

		public static void viewStoreProduct(string url) { Debug.Log("Bridge: viewStoreProduct " + url); }
	}

	/// <summary>A native yes/no dialog, open until the host answers it.</summary>
	public class Dialog
	{
		public static Dialog open;

		public string title, message, yes, no;

		public event Action<bool> OnComplete;

		public static Dialog Create(string title, string message, string yes, string no)
		{
			Debug.Log("Dialog: " + title + " | " + message + " [" + yes + "/" + no + "]");
			return open = new Dialog { title = title, message = message, yes = yes, no = no };
		}

		public void Answer(bool result)
		{
			open = null;
			OnComplete?.Invoke(result);
		}
	}

	/// <summary>A native message with one button, open until the host answers it.</summary>
	public class Message
	{
		public static Message open;

		public string title, message;

		public event Action OnComplete;

		public static Message Create(string title, string message)
		{
			Debug.Log("Message: " + title + " | " + message);
			return open = new Message { title = title, message = message };
		}

		public void Answer()
		{
			open = null;
			OnComplete?.Invoke();
		}
	}
}

// Stand-in for the Tapjoy plug-in (TapjoyUnity.Tapjoy, TJPlacement): the offer wall and its
// virtual currency. No Tapjoy server here: the balance is 0 unless a test sets it with
// SetCurrencyBalanceForTest; a placement's content request succeeds, its content and the offer
// wall show and close at once (logged), and each answer comes through the events on the next frame. Not the
// vendor's code.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		private const string CurrencyName = "Points";
		private static int balance = 0;

		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<int> OnViewDidClose;

		/// <summary>
		/// Reached without a network here, so always connected.
		/// </summary>
		public static bool IsConnected
		{
			get { return true; }
		}

		public static void GetCurrencyBalance()
		{
			int answer = balance;
			Debug.Log("Tapjoy: balance " + balance + " " + CurrencyName);
			Engine.NextFrame(() =>
			{
				if (OnGetCurrencyBalanceResponse != null)
				{
					OnGetCurrencyBalanceResponse(CurrencyName, answer);
				}
			});
		}

		public static void SpendCurrency(int amount)
		{
			if (amount <= 0 || amount > balance)
			{
				Debug.Log("Tapjoy: cannot spend " + amount + " of " + balance + " " + CurrencyName);
				return;
			}
			balance -= amount;
			int answer = balance;
			Debug.Log("Tapjoy: spent " + amount + ", balance " + balance + " " + CurrencyName);
			Engine.NextFrame(() =>
			{
				if (OnSpendCurrencyResponse != null)
				{
					OnSpendCurrencyResponse(CurrencyName, answer);
				}
			});
		}

		/// <summary>
		/// Shows the offer wall, which closes at once (view type 1).
		/// </summary>
		public static void ShowOffers()
		{
			Debug.Log("Tapjoy: offer wall shown and closed");
			Engine.NextFrame(() =>
			{
				if (OnViewDidClose != null)
				{
					OnViewDidClose(1);
				}
			});
		}

		/// <summary>
		/// For tests only: the points the player holds on the Tapjoy server.
		/// </summary>
		public static void SetCurrencyBalanceForTest(int points)
		{
			balance = points;
			Debug.Log("Tapjoy: balance set to " + points + " by a test");
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentDismiss;

		private readonly string placementName;
		private bool isContentReady = false;

		private TJPlacement(string placementName)
		{
			this.placementName = placementName;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement(placementName);
		}

		public void RequestContent()
		{
			if (string.IsNullOrEmpty(placementName))
			{
				Debug.Log("Tapjoy: content request failed, the placement has no name");
				Engine.NextFrame(() =>
				{
					if (OnRequestFailure != null)
					{
						OnRequestFailure(this, "placement has no name");
					}
				});
				return;
			}
			isContentReady = true;
			Debug.Log("Tapjoy: content of placement \"" + placementName + "\" ready");
			Engine.NextFrame(() =>
			{
				if (OnRequestSuccess != null)
				{
					OnRequestSuccess(this);
				}
			});
		}

		public void ShowContent()
		{
			if (isContentReady == false)
			{
				Debug.Log("Tapjoy: placement \"" + placementName + "\" has no content requested");
				return;
			}
			isContentReady = false;
			Debug.Log("Tapjoy: content of placement \"" + placementName + "\" shown and dismissed");
			Engine.NextFrame(() =>
			{
				if (OnContentDismiss != null)
				{
					OnContentDismiss(this);
				}
			});
		}
	}
}

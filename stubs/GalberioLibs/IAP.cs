// Stand-in for the GalberioLibs billing plug-in (IAP): there is no store here, so no prices come
// back and a purchase or restore answers unpaid through failedIAPCallback ("RESTORE" for a
// restore), each logged, on the next frame as a store answers. Only a test's own call to SetPaidForTest marks a SKU as paid; then a
// purchase of it completes (a consumable is used up by it, a non-consumable stays owned), a
// restore hands it back, and ConsumeProducts uses up a paid consumable. Not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalberioLibs
{
	public class IAP : MonoBehaviour
	{
		public SKU[] allSKUs;
		public string[] nonConsume;

		public Action<string> completeIAPCallback;
		public Action<string> failedIAPCallback;
		public Action<string[], string[]> restoreIAPCallback;

		private readonly HashSet<string> paid = new HashSet<string>();
		private bool isStarted = false;

		public void InitIAP()
		{
			isStarted = true;
			Debug.Log("IAP: billing started for " + (allSKUs == null ? 0 : allSKUs.Length) + " products (no store here: no prices, purchases answer unpaid)");
		}

		/// <summary>
		/// The store's price text for the SKU; empty, since no store answered with product details.
		/// </summary>
		public string GetPrice(string sku)
		{
			return string.Empty;
		}

		public void PurchaseProduct(string sku)
		{
			if (isStarted == false || IsKnown(sku) == false)
			{
				Debug.Log("IAP: purchase of " + sku + " failed (" + (isStarted ? "unknown product" : "billing not started") + ")");
				Failed(sku);
				return;
			}
			if (paid.Contains(sku) == false)
			{
				Debug.Log("IAP: purchase of " + sku + " not paid");
				Failed(sku);
				return;
			}
			if (IsConsumable(sku))
			{
				paid.Remove(sku);
			}
			Debug.Log("IAP: purchase of " + sku + " paid");
			Answer(completeIAPCallback, sku);
		}

		/// <summary>
		/// Hands back the owned non-consumables and the paid consumables not yet used up.
		/// </summary>
		public void RestoreProducts()
		{
			List<string> owned = new List<string>();
			List<string> leftover = new List<string>();
			foreach (string sku in paid)
			{
				if (IsConsumable(sku))
				{
					leftover.Add(sku);
				}
				else
				{
					owned.Add(sku);
				}
			}
			if (isStarted == false || (owned.Count == 0 && leftover.Count == 0))
			{
				Debug.Log("IAP: restore found nothing paid");
				Failed("RESTORE");
				return;
			}
			Debug.Log("IAP: restore found " + string.Join(", ", owned) + " owned, " + string.Join(", ", leftover) + " to consume");
			Engine.NextFrame(() =>
			{
				if (restoreIAPCallback != null)
				{
					restoreIAPCallback(owned.ToArray(), leftover.ToArray());
				}
			});
		}

		public void ConsumeProducts(string[] skus)
		{
			foreach (string sku in skus)
			{
				if (paid.Contains(sku) && IsConsumable(sku))
				{
					paid.Remove(sku);
					Debug.Log("IAP: consumed " + sku);
					Answer(completeIAPCallback, sku);
				}
				else
				{
					Debug.Log("IAP: nothing paid to consume for " + sku);
					Failed(sku);
				}
			}
		}

		/// <summary>
		/// For tests only: the store now holds a payment for this SKU.
		/// </summary>
		public void SetPaidForTest(string sku)
		{
			paid.Add(sku);
			Debug.Log("IAP: " + sku + " marked as paid by a test");
		}

		private bool IsKnown(string sku)
		{
			if (allSKUs == null || string.IsNullOrEmpty(sku))
			{
				return false;
			}
			return Array.Exists(allSKUs, a => a != null && a.getSKU() == sku);
		}

		private bool IsConsumable(string sku)
		{
			return nonConsume == null || Array.IndexOf(nonConsume, sku) < 0;
		}

		private void Failed(string sku)
		{
			Answer(failedIAPCallback, sku);
		}

		/// <summary>
		/// The store answers on a later frame, not inside the call that asked it.
		/// </summary>
		private void Answer(Action<string> callback, string sku)
		{
			Engine.NextFrame(() =>
			{
				if (callback != null)
				{
					callback(sku);
				}
			});
		}
	}
}

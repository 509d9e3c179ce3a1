// Stand-in for the GalberioLibs billing plug-in (IAP): there is no store here, so no prices come
// back and every purchase, restore or consume answers unpaid through failedIAPCallback ("RESTORE"
// for a restore), each logged, on the next frame as a store answers. Not the vendor's code.
using System;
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

		public void InitIAP()
		{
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
			Debug.Log("IAP: purchase of " + sku + " not paid");
			Failed(sku);
		}

		public void RestoreProducts()
		{
			Debug.Log("IAP: restore found nothing paid");
			Failed("RESTORE");
		}

		public void ConsumeProducts(string[] skus)
		{
			foreach (string sku in skus)
			{
				Debug.Log("IAP: nothing paid to consume for " + sku);
				Failed(sku);
			}
		}

		/// <summary>
		/// The store answers on a later frame, not inside the call that asked it.
		/// </summary>
		private void Failed(string sku)
		{
			Engine.NextFrame(() =>
			{
				if (failedIAPCallback != null)
				{
					failedIAPCallback(sku);
				}
			});
		}
	}
}

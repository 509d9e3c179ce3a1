/*
 * Shop button for one coin pack, picked by index from GameManager.goldData. It shows the pack size
 * and store price and buys through the IAP manager. It subscribes to the purchase callbacks only
 * while its purchase is pending, and the static isBuy blocks every button until that purchase
 * ends. In the editor, coins are added directly.
 */
using UnityEngine;
using GalberioLibs;

public class BuyGoldButton : MonoBehaviour {
	public static bool isBuy = false;

	public int index;
	public UnityEngine.UI.Text valueText;
	public UnityEngine.UI.Text priceText;

	BuyGoldData goldData;

	void Start() {
		// An index past the list leaves goldData null, so the button shows and buys nothing.
		if(GameManager.Instance != null && GameManager.Instance.goldData.Count > index) {
			goldData = GameManager.Instance.goldData[index];
		}

		ChangeUI();
	}

	public void ChangeUI() {
		if(goldData != null) {
			if(valueText != null) {
				valueText.text = "+" + goldData.value;
			}
			
			if(priceText != null) {
				string price = GameManager.Instance.iapManager.GetPrice(goldData.iapSKU.getSKU());
				// Without a price string, the label keeps its existing text.
				if(!string.IsNullOrEmpty(price)) {
					priceText.font = Localization.Instance.GetFont();
					priceText.text = price;
				}
			}
		}
	}

	public void PurchaseGold() {
		if(isBuy) {
			return;
		}
		if(goldData != null && GameManager.Instance != null) {
			if (Application.isEditor){
				GameManager.Instance.AddCoin (goldData.value);
			} else {
				if(GameManager.Instance.iapManager != null) {
					GameManager.Instance.iapManager.completeIAPCallback += BuyCompleteCallback;
					GameManager.Instance.iapManager.failedIAPCallback += BuyFailedCallback;
					GameManager.Instance.ShowProgress(0.0f);
					GameManager.Instance.iapManager.PurchaseProduct(goldData.iapSKU.getSKU());
					isBuy = true;
				}
			}
		}
	}

	public void BuyCompleteCallback(string sku) {
		if(GameManager.Instance.iapManager != null) {
			GameManager.Instance.iapManager.completeIAPCallback -= BuyCompleteCallback;
			GameManager.Instance.iapManager.failedIAPCallback -= BuyFailedCallback;
		}
		// The IAP callbacks report any product, so coins are added only when the SKU matches this
		// pack. Handlers are removed first, so one purchase pays once.
		if(goldData != null && goldData.iapSKU.getSKU().Equals (sku)) {
			GameManager.Instance.AddCoin(goldData.value);
		}
		GameManager.Instance.HideProgress();
		if(isBuy) {
			isBuy = false;
		}
	}

	public void BuyFailedCallback(string sku) {
		
		if(GameManager.Instance.iapManager != null) {
			GameManager.Instance.iapManager.completeIAPCallback -= BuyCompleteCallback;
			GameManager.Instance.iapManager.failedIAPCallback -= BuyFailedCallback;
		}

		GameManager.Instance.HideProgress();
		if(isBuy) {
			isBuy = false;
		}
	}
}

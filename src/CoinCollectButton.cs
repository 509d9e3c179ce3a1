/*
 * A clickable coin that hands its coinValue to the linked CoinCollectUI.
 */
using UnityEngine;
using DG.Tweening;

public class CoinCollectButton : MonoBehaviour {

	public int coinValue;
	public CoinCollectUI collectUI;
	
	public RectTransform rectTransform {
		get {
			return GetComponent<RectTransform>();
		}
	}

	public void GetCoin() {
		if(collectUI != null) {
			collectUI.CollectCoin(coinValue);
		}
	}
}

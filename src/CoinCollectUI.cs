/*
 * Popup that scatters coins on random grid cells inside the coins rect. Each pickup pays the
 * player and counts the shown total down, and the popup closes at zero. Escape or CollectALL pays
 * the rest, and OnDestroy pays anything left. With isShowADs set, an interstitial is scheduled
 * after a random number of pickups.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class CoinCollectUI : MonoBehaviour {
	/// <summary>
	/// ShowCollect sets this before activating, so OnEnable builds a layout only when the object is
	/// enabled some other way.
	/// </summary>
	public static bool IsEnable = false;

	public RectTransform coins;
	public Text totalText;
	public CoinCollectButton[] coinItem;
	public float gridSize = 38.0f;
	public string totalFormat = "{0}";
	public bool isShowADs = false;
	public float AdsShowDelay = 0.3f;

	private float width;
	private float height;
	private int gridX;
	private int gridY;

	List<Vector2> grid;
	private int coinValue;

	private int randAdsCoin;
	private int getCount;

	private Action closeCallback;

	private void OnEnable() {
		if(!IsEnable) {
			ShowCollect();
		}
	}

	private void OnDisable() {
		IsEnable = false;

		if(this.closeCallback != null) {
			closeCallback.Invoke();
			closeCallback = null;
		}
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			CollectALL();
		}
	}

	public void ShowCollect(Action callback = null) {
		closeCallback = callback;

		if(coins != null) {
			IsEnable = true;
			isStartADs = false;
			isInvoke = false;

			width = coins.rect.width;
			height = coins.rect.height;
			// With width 200 and gridSize 38, gridX is 5, giving 6 columns at 0, 38 … 190.
			gridX = (int)(width / gridSize);
			gridY = (int)(height / gridSize);

			grid = new List<Vector2>();
			for(int i=0; i<gridX + 1; i++) {
				for(int j=0; j<gridY + 1; j++) {
					grid.Add(new Vector2(i, j) * gridSize);
				}
			}

			if(coinItem != null) {
				coinValue = 0;
				getCount = 0;
				
				for(int i = 0; i < coinItem.Length; i++) {
					int[] rands = MyUtils.SRandomNumbers(0, grid.Count, grid.Count);
					Vector2 randPos = grid[rands[UnityEngine.Random.Range(0, rands.Length)]];
					// The chosen cell is removed, so no two coins share one.
					grid.Remove(randPos);
					coinValue += coinItem[i].coinValue;
					coinItem[i].gameObject.SetActive(true);
					// Shifts the corner-based grid to the rect's centre.
					coinItem[i].rectTransform.anchoredPosition = randPos - new Vector2(width/2, height/2);
				}
			}

			if(totalText != null) {
				totalText.text = string.Format(totalFormat, coinValue);
			}
		}

		if(isShowADs) {
			int count = coinItem.Length / 4;
			// The ad fires after between a quarter and three quarters of the coins: 8 coins give
			// Range(2, 7), so 2 to 6 pickups.
			randAdsCoin = UnityEngine.Random.Range(count, coinItem.Length - count + 1);
		}


		gameObject.SetActive(true);
	}

	public void CollectCoin(int value) {
		if(GameManager.Instance != null) {
			// Capped at the remaining total, so pickups never pay more than was shown.
			GameManager.Instance.AddCoin(Mathf.Min(value, coinValue));
		}

		coinValue -= value;

		if(isShowADs) {
			getCount++;
			if(!isInvoke && getCount >= randAdsCoin) {
				Invoke("ShowADs", AdsShowDelay);
				isInvoke = true;
			}
		}

		if(coinValue <= 0) {
			coinValue = 0;
			// Disabling runs OnDisable, which clears IsEnable and invokes the close callback once.
			gameObject.SetActive(false);
		}

		if(totalText != null) {
			totalText.text = coinValue.ToString();
		}
	}

	public void CollectALL() {
		if(GameManager.Instance != null) {
			GameManager.Instance.AddCoin(coinValue);
		}

		coinValue = 0;
		if(totalText != null) {
			totalText.text = coinValue.ToString();
		}

		if(coinItem != null) {
			for(int i = 0; i < coinItem.Length; i++) {
				coinItem[i].gameObject.SetActive(false);
			}
		}

		if(isShowADs) {
			CancelInvoke("ShowADs");
			Invoke("ShowADs", 1.0f);
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// isStartADs limits each ShowCollect to one ad; isInvoke keeps the pickup trigger from
	/// scheduling it twice.
	/// </summary>
	private bool isStartADs;
	private bool isInvoke;
	private void ShowADs() {
		if(isStartADs) {
			return;
		}
		isStartADs = true;
		GameManager.Instance.ShowInterstitialAD((bool obj) => {
			GameManager.ResumeSound();
		});
	}

	public void OnDestroy() {
		if(coinValue > 0) {
			if(GameManager.Instance != null) {
				GameManager.Instance.AddCoin(coinValue);
			}
			
			coinValue = 0;
		}
	}
}

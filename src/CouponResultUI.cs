/*
 * Shows a coupon result. The text is localized success or failure, or the invalid text when no
 * coupon is given, and a row is filled per reward item. Submit grants the rewards once through
 * RecieveItem, runs the close callback and hides the panel. isAction guards against a second
 * Submit until Show runs again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CouponResultUI : MonoBehaviour {
	public bool IsEnable { get; private set; }

	public Text Description;
	public string successText;
	public string failedText;
	public string invalidText;
	public CouponItemUI[] itemUI;
	public string valueFormat;

	private bool isAction;
	private System.Action closeCallback;

	private CouponInfo info;

	void OnEnable() {
		IsEnable = true;
	}

	void OnDisable() {
		IsEnable = false;
	}

	public void Show(CouponInfo couponInfo, System.Action callback = null) {
		isAction = false;
		closeCallback = callback;

		info = couponInfo;
		if(info != null) {
			// Init runs before isAvailable and items are read.
			info.Init();

			if(Description != null) {
				Description.font = Localization.Instance.GetFont();
				Description.text = info.isAvailable ? Localization.Instance.Get(successText) : Localization.Instance.Get(failedText);
			}

			if(itemUI != null) {
				for(int i=0; i<itemUI.Length; i++) {
					// Rows past the item count are hidden, and an unavailable coupon shows none.
					if(!info.isAvailable || i >= info.items.Count) {
						itemUI[i].group.SetActive(false);
					} else {
						if(GameManager.Instance != null) {
							if(info.items[i].rewardItem == ItemType.Coin) {
								itemUI[i].icon.sprite = GameManager.Instance.iconGold;
							} else if(info.items[i].rewardItem == ItemType.Animal) {
								// A pet that no longer exists shows no icon; RecieveItem skips it too.
								AnimalData animal = GameManager.Instance.GetAnimalData(info.items[i].rewardValue);
								itemUI[i].icon.sprite = animal != null ? animal.icon : null;
							}
							
							// A coin count of 1 or less shows no number; a pet's value is its index.
							if(info.items[i].rewardItem == ItemType.Coin && info.items[i].rewardValue > 1) {
								if(!string.IsNullOrEmpty(valueFormat)) {
									itemUI[i].count.text = string.Format(valueFormat, info.items[i].rewardValue);
								} else {
									itemUI[i].count.text = info.items[i].rewardValue.ToString();
								}
							} else {
								itemUI[i].count.text = string.Empty;
							}

							itemUI[i].group.SetActive(true);
						}
					}
				}
			}
		} else {
			if(Description != null) {
				Description.font = Localization.Instance.GetFont();
				Description.text = Localization.Instance.Get(invalidText);
			}

			if(itemUI != null) {
				for(int i=0; i<itemUI.Length; i++) {
					itemUI[i].group.SetActive(false);
				}
			}
		}

		gameObject.SetActive(true);
	}

	public void Submit() {
		if(isAction) {
			return;
		}
		// Set before granting, so a repeated press grants nothing more.
		isAction = true;

		if(info != null) {
			info.RecieveItem();
		}

		if(this.closeCallback != null) {
			closeCallback.Invoke();
			closeCallback = null;
		}

		info = null;
		gameObject.SetActive(false);
	}
}

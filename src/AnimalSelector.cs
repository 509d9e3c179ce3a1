/*
 * Shows a horizontal carousel of character previews, lets the player pick the centred one, and
 * buys it through in-app purchase when it is not owned. Start keeps only the entries flagged for
 * the current platform and sizes the scroll content. SortAnimal orders the entries and
 * instantiates one preview per slot. While the player drags, SelectCheck turns the scroll position
 * into a slot index; on release, SnapRect eases to that slot. ChangeIndex enlarges the chosen
 * preview and CheckUI updates the name, price and lock labels. ChangeAnimal either equips an owned
 * entry and hides the selector, or starts a purchase whose result comes back through IAP callbacks
 * subscribed in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class AnimalSelector : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
	/// <summary>
	/// Static, so any code can mark every selector for a rebuild; the next CheckItems calls
	/// SortAnimal, which destroys the old previews and clears the flag.
	/// </summary>
	public static bool isRefresh = false;

	public string lockText = "LOCK";
	public OutlineText nameText;
	public GameObject buttonIcon;
	public Text costText;
	public Text animalCountText;
	public Text lockedText;
	public float itemDistance = 230.0f;
	/// <summary>
	/// Measured in normalized scroll units per second: moving from 0.2 to 0.5 at speed 1 takes 0.3
	/// s.
	/// </summary>
	public float snapSpeed = 1f;
	public AnimationCurve snapCurve = AnimationCurve.Linear(0, 0, 1, 1);
	/// <summary>
	/// When false, SnapRect still computes its target but never moves the scroll.
	/// </summary>
	public bool isUseSnap;

	private ScrollRect scrollRect = null;
	private RectTransform contentRect;
	private int itemCount;
	/// <summary>
	/// targetIndex is the slot being moved to; selectIndex is the slot currently enlarged, and
	/// ChangeIndex copies the first into the second.
	/// </summary>
	private int targetIndex;
	private int selectIndex;
	/// <summary>
	/// Normalized scroll step between neighbouring slots, 1/(itemCount-1): with 5 entries it is
	/// 0.25, so slot 2 sits at 0.5.
	/// </summary>
	private float delta;
	private float startNormal;
	private float endNormal;
	private float duration;
	private List<AnimalData> animalDatas;
	private AnimalData animalData;
	private GameObject[] items;
	/// <summary>
	/// True while a purchase is pending; it blocks TV input and ChangeAnimal.
	/// </summary>
	private bool isBuy;
	private bool isKey = false;
	private float keyDelay;

	/// <summary>
	/// OnDisable removes the same handlers, so each enable adds exactly one subscription.
	/// </summary>
	private void OnEnable() {
		CheckItems();

		if(GameManager.Instance.iapManager != null) {
			GameManager.Instance.iapManager.completeIAPCallback += BuyCompleteCallback;
			GameManager.Instance.iapManager.failedIAPCallback += BuyFailedCallback;
		}

		if(Localization.Instance != null) {
			Localization.Instance.localizingAction += UpdateName;
		}
	}

	private void OnDisable() {
		if(GameManager.Instance.iapManager != null) {
			GameManager.Instance.iapManager.completeIAPCallback -= BuyCompleteCallback;
			GameManager.Instance.iapManager.failedIAPCallback -= BuyFailedCallback;
		}

		if(Localization.Instance != null) {
			Localization.Instance.localizingAction -= UpdateName;
		}
	}

	void Start() {
		int platform = -1;
        // The iPhone player uses the isIOS flag; every other platform uses isAndroid.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            platform = 0;
        } else {
            platform = 1;
        }

		animalDatas = new List<AnimalData>();
		foreach(AnimalData animal in GameManager.Instance.animalData) {
			if(platform == 0) {
				if(animal.isIOS) {
					animalDatas.Add(animal);
				}
			} else if(platform == 1) {
				if(animal.isAndroid) {
					animalDatas.Add(animal);
				}
			}
		}

		scrollRect = GetComponent<ScrollRect>();

		this.contentRect = this.scrollRect.content;
		this.itemCount = animalDatas.Count;

		this.delta = 1f / (this.itemCount - 1);
		this.items = new GameObject[itemCount];
		
		Vector2 sizeDelta = this.contentRect.sizeDelta;
		// Each slot gets itemDistance of width, for example 6 × 230 = 1380.
		sizeDelta.x = this.itemCount * itemDistance;
		this.contentRect.sizeDelta = sizeDelta;
		
		// SortAnimal needs animalDatas, items and delta, so it must come after they are set.
		SortAnimal();
	}

	/// <summary>
	/// On TV, each horizontal axis input moves one slot and jumps straight there without snapping.
	/// Further input is ignored until 0.14 s of real time has passed, so holding the stick steps at
	/// a limited rate.
	/// </summary>
	void Update() {
		if(GameManager.Instance.isTV) {
			if(!isBuy && !isKey) {
				if(Input.GetAxis("Horizontal") > 0) {
					if(selectIndex < items.Length - 1) {
						targetIndex++;
						scrollRect.horizontalNormalizedPosition = this.delta * targetIndex;
						ChangeIndex();

						isKey = true;
						keyDelay = Time.realtimeSinceStartup;
					}
				} else if(Input.GetAxis("Horizontal") < 0) {
					if(selectIndex > 0) {
						targetIndex--;
						scrollRect.horizontalNormalizedPosition = this.delta * targetIndex;
						ChangeIndex();

						isKey = true;
						keyDelay = Time.realtimeSinceStartup;
					}
				}
			} else {
				if(Time.realtimeSinceStartup - keyDelay > 0.14f) {
					isKey = false;
				}
			}
		}
	}

	public void SortAnimal() {
		Vector3 localPos = Vector3.back * 100.0f;
		if(isRefresh) {
			if(this.items != null) {
				for(int i=0; i<this.items.Length; i++) {
					DestroyImmediate(this.items[i]);
					this.items[i] = null;
				}
			}
		}

		// Orders by status, highest first, then entries with isNoGacha false before true, then by
		// position in GameManager's full list. The last key keeps ties in a fixed order.
		animalDatas.Sort(delegate(AnimalData x, AnimalData y) {
			int flag = y.status.CompareTo(x.status);
			if(flag != 0) {
				return flag;
			}

			flag = x.isNoGacha.CompareTo(y.isNoGacha);

			if(flag == 0) {
				flag = GameManager.Instance.animalData.IndexOf(x).CompareTo(GameManager.Instance.animalData.IndexOf(y));
			}

			return flag;
		});

		for(int i=0; i<this.items.Length; i++) {
			// Items without a preview stay null; later code that reads items by index skips them.
			if(animalDatas[i].preview != null) {
				items[i] = Instantiate(animalDatas[i].preview) as GameObject;
				items[i].transform.SetParent(contentRect, false);
				
				// Slot centres are spaced itemDistance apart: slot 2 at 230 is at 115 + 460 = 575.
				// z 200 pushes unselected previews back; ChangeIndex brings the selected one to z
				// 0.
				localPos.x = itemDistance * 0.5f + itemDistance * i;
				localPos.z = 200.0f;
				items[i].transform.localPosition = localPos;
				
				AnimalUI animalUI = items[i].GetComponent<AnimalUI>();
				if(animalDatas[i].hasAnimal()) {
					if(animalUI != null) {
						animalUI.SetGrayScale(false);
					}
					
					CFX2_AutoRotate autoRot = items[i].GetComponent<CFX2_AutoRotate>();
					if(autoRot != null) {
						autoRot.enabled = true;
					}
				} else {
					if(animalUI != null) {
						animalUI.SetGrayScale(true);
					}
				}
			}
		}

		// Starts on the entry GameManager reports as current. targetIndex is set equal to it, so
		// ChangeIndex enlarges that same slot.
		selectIndex = animalDatas.IndexOf(GameManager.Instance.animalData[GameManager.Instance.GetAnimalIndex()]);
		targetIndex = selectIndex;
		scrollRect.horizontalNormalizedPosition = this.delta * selectIndex;
		ChangeIndex();

		if(animalCountText != null) {
			animalCountText.text = string.Format("{0}/{1}", GameManager.Instance.GetAnimalCount(), items.Length);
		}

		isRefresh = false;
	}

	/// <summary>
	/// Called from OnEnable. It refreshes grayscale and rotation for each slot from ownership, then
	/// the count and labels; before Start, items is null and only CheckUI runs.
	/// </summary>
	public void CheckItems() {
		// Before Start has built the list (a first OnEnable), Start sorts it anyway.
		if(isRefresh && animalDatas != null) {
			SortAnimal();
		}
		
		if(this.items != null) {
			for(int i=0; i<this.items.Length; i++) {
				// A character without a preview has no slot object.
				if(items[i] == null) {
					continue;
				}
				AnimalUI animalUI = items[i].GetComponent<AnimalUI>();
				// OriginalSelectIndex finds this same entry in GameManager's list, so this reads
				// ownership for animalDatas[i].
				if(GameManager.Instance.animalData[OriginalSelectIndex(animalDatas[i])].hasAnimal()) {
					if(animalUI != null) {
						animalUI.SetGrayScale(false);
					}
					
					CFX2_AutoRotate autoRot = items[i].GetComponent<CFX2_AutoRotate>();
					if(autoRot != null) {
						autoRot.enabled = true;
					}
				} else {
					if(animalUI != null) {
						animalUI.SetGrayScale(true);
					}
				}
			}
		}
		
		if(animalCountText != null && items != null) {
			animalCountText.text = string.Format("{0}/{1}", GameManager.Instance.GetAnimalCount(), items.Length);
		}
		CheckUI();
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// The coroutine is started by name in OnEndDrag, so it can be stopped by name here when a
		// new drag begins.
		this.StopCoroutine("SnapRect");
	}

	public void OnEndDrag(PointerEventData eventData) {
		this.StartCoroutine("SnapRect");
	}

	private IEnumerator SnapRect() {
		if(this.scrollRect == null) {
			throw new System.Exception("Scroll Rect can not be null");
		}

		if(itemCount == 0) {
			throw new System.Exception("Item count can not be zero");
		}

		this.startNormal = this.scrollRect.horizontalNormalizedPosition;
		// targetIndex is kept current by SelectCheck during the drag, so the snap ends on the
		// nearest slot.
		this.endNormal = this.delta * this.targetIndex;
		this.duration = Mathf.Abs((this.endNormal - this.startNormal) / this.snapSpeed);

		if(isUseSnap) {
			float timer = 0;
			while(timer < 1) {
				// Progress grows by frame time over duration and is capped at 1, so the last frame
				// lands exactly on endNormal.
				timer = Mathf.Min(1, timer + Time.deltaTime / this.duration);
				float value = Mathf.Lerp(this.startNormal, this.endNormal, this.snapCurve.Evaluate(timer));
				this.scrollRect.horizontalNormalizedPosition = value;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void SelectCheck(Vector2 position) {
		if(this.scrollRect != null) {
			// position.x is read as a normalized horizontal position and rounded to the nearest
			// slot: with delta 0.25, 0.6 gives 2.4 and then 2. Indices outside the list, as from
			// overscroll (-0.2 gives -1), are ignored.
			this.targetIndex = Mathf.RoundToInt(position.x / this.delta);
			if(targetIndex >= 0 && targetIndex < this.items.Length && selectIndex != targetIndex) {
				ChangeIndex();
			}
		}
	}

	/// <summary>
	/// The old slot is shrunk back to scale 80 before selectIndex is overwritten. It then switches
	/// the selection, loads the matching GameManager entry and enlarges the new slot to 150.
	/// </summary>
	private void ChangeIndex() {
		if(items != null && items.Length > selectIndex && items[selectIndex] != null) {
			Vector3 pos = this.items[selectIndex].transform.localPosition;
			pos.z = 200.0f;
			this.items[selectIndex].transform.localPosition = pos;
			this.items[selectIndex].transform.localScale = Vector3.one * 80;
		}
		
		this.selectIndex = this.targetIndex;
		animalData = GameManager.Instance.GetAnimalData(OriginalSelectIndex(animalDatas[selectIndex]));
		
		if(items != null && items.Length > selectIndex && items[selectIndex] != null) {
			Vector3 pos = this.items[selectIndex].transform.localPosition;
			pos.z = 0.0f;
			this.items[selectIndex].transform.localPosition = pos;
			this.items[selectIndex].transform.localScale = Vector3.one * 150;
		}

		CheckUI();
	}

	/// <summary>
	/// An owned entry (status above 0) shows its name and the button icon and hides the cost.
	/// Otherwise a no-gacha entry shows the localized lock text, and any other entry shows its
	/// store price.
	/// </summary>
	private void CheckUI() {
		if(animalData != null) {
			bool isHas = animalData.status > 0;
			UpdateName();
			if(nameText != null) {
				nameText.IsActive = isHas;
			}

			if(isHas) {
				if(lockedText != null) {
					lockedText.gameObject.SetActive(false);
				}

				if(costText != null) {
					costText.text = string.Empty;
					costText.gameObject.SetActive(false);
				}
				
				if(buttonIcon != null) {
					buttonIcon.SetActive(true);
				}
			} else {
				if(costText != null) {
					if(animalData.isNoGacha) {
						if(lockedText != null) {
							lockedText.gameObject.SetActive(true);
						}
						costText.text = Localization.Instance.Get(lockText);
					} else {
						if(lockedText != null) {
							lockedText.gameObject.SetActive(false);
						}
						if(GameManager.Instance != null) {
							string price = GameManager.Instance.iapManager.GetPrice(animalData.iapSKU.getSKU());
							// A null or empty price falls back to the fixed label.
							if(!string.IsNullOrEmpty(price)) {
								costText.text = price;
							} else {
								costText.text = "$ 0.99";
							}
						} else {
							costText.text = "$ 0.99";
						}
					}

					costText.gameObject.SetActive(true);
				}

				if(buttonIcon != null) {
					buttonIcon.SetActive(false);
				}
			} 
		}
	}

	/// <summary>
	/// Also runs on Localization's localizingAction, so the name and fonts follow a language
	/// change. It uses nameCode when set, else the raw name.
	/// </summary>
	private void UpdateName() {
		if(nameText != null) {
			nameText.font = Localization.Instance.GetFont();
			nameText.text = (string.IsNullOrEmpty(animalData.nameCode)) ? animalData.name : Localization.Instance.Get(animalData.nameCode);
		}

		if(costText != null) {
			costText.font = Localization.Instance.GetFont();
		}
	}

	private void CheckItem(int index) {
		AnimalData animal = GameManager.Instance.GetAnimalData(index);
		if(animal != null && items.Length > index && items[index] != null) {
			bool isHas = animal.status > 0;
			MeshRenderer meshRenderer = items[index].GetComponent<MeshRenderer>();
			if(meshRenderer != null && meshRenderer.material != null) {
				meshRenderer.material.color = isHas ? Color.white : Color.black;
			}
		}
	}

	/// <summary>
	/// Position of the given entry in GameManager's full list, as List.IndexOf finds it; -1 when
	/// absent.
	/// </summary>
	private int OriginalSelectIndex(AnimalData animal) {
		return GameManager.Instance.animalData.IndexOf(animal);
	}

	/// <summary>
	/// In test mode the purchase completes at once with an empty SKU. Otherwise the outcome arrives
	/// through the callbacks subscribed in OnEnable.
	/// </summary>
	private void BuyAnimal() {
		if(animalData != null) {
			isBuy = true;
			GameManager.Instance.ShowProgress(0.0f);
			if(GameManager.Instance.isTest) {
				BuyCompleteCallback(string.Empty);
			} else {
				if(GameManager.Instance.iapManager != null) {
					GameManager.Instance.iapManager.PurchaseProduct(animalData.iapSKU.getSKU());
				}
			}
		}
	}

	/// <summary>
	/// After marking the entry bought, ChangeAnimal equips it and hides the selector if its status
	/// is now above zero.
	/// </summary>
	private void BuyCompleteCallback(string sku) {
		isBuy = false;
		if(animalData != null) {
			animalData.BuyAnimal();
			if(animalCountText != null) {
				animalCountText.text = string.Format("{0}/{1}", GameManager.Instance.GetAnimalCount(), items.Length);
			}
			ChangeAnimal();
		}
		GameManager.Instance.HideProgress();
	}

	private void BuyFailedCallback(string sku) {
		isBuy = false;
		GameManager.Instance.HideProgress();
	}

	/// <summary>
	/// Ignored while a purchase is pending. Scroll inertia is stopped first. An owned entry is sent
	/// to GameManager and the selector hides whether or not the switch succeeds. A locked no-gacha
	/// entry does nothing.
	/// </summary>
	public void ChangeAnimal() {
		if(isBuy) {
			return;
		}
		scrollRect.StopMovement();
		if(animalData != null) {
			if(animalData.status > 0) {
				if(GameManager.Instance.ChangeAnimal(OriginalSelectIndex(animalData))) {
					CheckUI();
				}

				gameObject.SetActive(false);
			} else if(!animalData.isNoGacha) {
				BuyAnimal();
			}
		} else {
			gameObject.SetActive(false);
		}
	}
}

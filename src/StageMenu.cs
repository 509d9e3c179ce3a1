/*
 * Horizontal stage menu that builds one button per configured stage, links them for left and right
 * navigation and scrolls so a chosen stage is centred. CreateItems runs at Start and on
 * GameManager's reset callback. It destroys old buttons, flags the one for GameManager.PrevStage
 * and scrolls to it. InitScroll also runs on the hidden-stage and stage-select callbacks. When the
 * menu itself is selected, each button's up navigation points at the play button and the first
 * button is selected shortly after.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageMenu : MonoBehaviour ,ISelectHandler
{
	public List<StageMenuItem> menuItems;
	public GameObject itemPrefab;
	public Transform group;
	public Text nextStage;
	public Selectable playButton;
	public RectTransform selectObject;

	private List<StageButton> items;
	private List<Selectable> selectables;
	private ScrollRect scrollRect;

	private RectTransform rectTransform;
	private GridLayoutGroup grid;
	private int stageIndex = -1;

	private void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so callbacks reach the menu even while it
		// is inactive.
		GameManager.ResetCallback += CreateItems;
		GameManager.HiddenStageCallback += InitScroll;
		GameManager.StageSelectCallback += InitScroll;
	}

	private void Start()
	{
		rectTransform = GetComponent<RectTransform>();

		CreateItems();
	}

	private void OnDestroy()
	{
		GameManager.ResetCallback -= CreateItems;
		GameManager.HiddenStageCallback -= InitScroll;
		GameManager.StageSelectCallback -= InitScroll;
	}

	private void CreateItems()
	{
		if (menuItems != null && itemPrefab != null)
		{
			GameObject obj = null;
			StageButton button = null;
			Selectable result = null;
			SelectableUI selectableUI = null;

			stageIndex = -1;

			if (items == null)
			{
				items = new List<StageButton>();
			}
			else
			{
				foreach (var item in items)
				{
					Destroy(item.gameObject);
				}
				items.Clear();
			}

			if (selectables == null)
			{
				selectables = new List<Selectable>();
			}
			else
			{
				selectables.Clear();
			}
			
			if (GameManager.Instance !=null)
			{
				stageIndex = GameManager.Instance.PrevStage;
			}
			

			foreach (var item in menuItems)
			{
				obj = Instantiate(itemPrefab) as GameObject;
				obj.transform.SetParent(group, false);

				button = obj.GetComponent<StageButton>();
				if (button != null)
				{
					// Buttons show 1-based stage numbers; the one matching PrevStage is flagged.
					button.Init(item.stageIndex + 1, item.image, this, stageIndex == item.stageIndex);
					items.Add(button);
				}

				result = obj.GetComponent<Selectable>();
				if (result != null)
				{
					selectables.Add(result);
				}

				selectableUI = obj.GetComponent<SelectableUI>();
				if (selectableUI != null)
				{
					selectableUI.selectObject = selectObject;
				}
			}

			// Chains the buttons left and right; the ends have no neighbour on the outside, and a
			// single button has none.
			Navigation nav = new Navigation();
			for (int i = 0; i < selectables.Count; ++i)
			{
				nav.mode = Navigation.Mode.Explicit;

				if (i == 0)
				{
					nav.selectOnLeft = null;
					nav.selectOnRight = (selectables.Count > 1) ? selectables[i + 1] : null;
				}
				else if (i == (selectables.Count - 1))
				{
					nav.selectOnLeft = selectables[i - 1];
					nav.selectOnRight = null;
				}
				else
				{
					nav.selectOnLeft = selectables[i - 1];
					nav.selectOnRight = selectables[i + 1];
				}

				selectables[i].navigation = nav;
			}

			if (nextStage != null)
			{
				// The number after the last listed stage, e.g. 7 when six stages are listed.
				nextStage.text = (menuItems.Count + 1).ToString();
			}

			// PrevStage is 0-based while InitScroll takes a 1-based index. A PrevStage of -1 gives
			// 0, which InitScroll ignores.
			InitScroll((stageIndex + 1), true);
		}
	}

	public void InitScroll(int index, bool isSelect = true)
	{
		if (!isSelect)
		{
			return;
		}

		if (index < 1)
		{
			return;
		}

		if (scrollRect == null)
		{
			scrollRect = GetComponent<ScrollRect>();
		}

		if (scrollRect != null)
		{
			if (grid == null)
			{
				grid = scrollRect.content.GetComponent<GridLayoutGroup>();
			}

			if (grid != null)
			{
				float width = rectTransform.rect.width;

				float halfWidth = (width / 2.0f);

				// slotSize is one cell plus horizontal padding. Slot index ends at slotSize*index
				// and is centred at slotSpace.
				float slotSize = grid.cellSize.x + grid.padding.left + grid.padding.right;

				float slotSpace = (slotSize * index) - (slotSize / 2.0f);

				float endSlotSpace = (slotSize * menuItems.Count) + (slotSize / 2.0f);

				Vector3 pos = scrollRect.content.anchoredPosition;

				// Centres the slot when it lies past the first half-screen and before the last
				// one; otherwise the list is pinned to its far end or to its start. Example: width
				// 800, slotSize 200, 10 items, index 5. 1000 lies between 400 and 2100-400 = 1700,
				// so pos.x = 400 - 900 = -500.
				if ((halfWidth < (slotSize * index)) && ((slotSize * index) <= (endSlotSpace - halfWidth)))
				{
					pos.x = halfWidth - slotSpace;
				}
				else if (width < (slotSize * index))
				{
					pos.x = width - (slotSize * menuItems.Count);
				}
				else if ((slotSize * index) > 0)
				{
					pos.x = 0;
				}

				scrollRect.content.anchoredPosition = pos;
			}
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		if (selectables != null)
		{
			Navigation nav = new Navigation();

			for (int i = 0; i < selectables.Count; ++i)
			{
				nav = selectables[i].navigation;
				nav.selectOnUp = playButton;
				selectables[i].navigation = nav;
			}			
		}

		// Selection moves on to the first stage button 0.05 s after the menu is selected.
		Invoke("SelectMap", 0.05f);
	}

	private void SelectMap()
	{
		if (selectables != null)
		{
			selectables[0].Select();
		}
	}
}

[System.Serializable]
public class StageMenuItem
{
	public int stageIndex;
	public Sprite image;
}

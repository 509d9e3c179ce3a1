/*
 * Tracks whether this element holds selection in the event system and moves the shared highlight
 * object under itself when selected; on TV builds it also restores a remembered selection each
 * time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectableUI : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public RectTransform selectObject;
    public bool isSelected = false;

    private RectTransform rectTransform;
    private Selectable selectable;
    

	private void OnEnable()
    {
        if (selectable == null)
        {
            selectable = GetComponent<Selectable>();
        }

        // Outside TV mode the selection is not restored; while no GameManager exists yet, the
        // restore still runs.
        if (GameManager.Instance != null && !GameManager.Instance.isTV)
        {
            return;
        }

        // 설정된 오브젝트 선택
        if (isSelected && selectable != null)
        {
            selectable.Select();
        }
    }

    /**
     * @brief 선택 처리
    */
    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;

        Selected();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
    }

    /**
     * @brief 선택 완료 후
    */
    private void Selected()
    {
        if(!isSelected)
        {
            return;
        }

        if(selectObject != null)
        {
            selectObject.SetParent(transform, false);
            selectObject.anchoredPosition = Vector2.zero;

            if(rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            if(rectTransform != null)
            {
                // The highlight becomes a square sized from this element's height plus 50, e.g. a
                // height of 100 gives a 150 by 150 highlight.
                selectObject.sizeDelta = Vector2.one * (rectTransform.sizeDelta.y + 50);
            }
        }
    }
}

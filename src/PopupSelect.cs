/*
 * On TV builds, remembers which UI element was selected when a popup opens and restores it when
 * the popup closes, falling back to closeSubSelect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupSelect : MonoBehaviour {
	public Selectable closeSelect;
	public Selectable closeSubSelect;
	public GameObject selectObject;

	private bool isUnknownCloseSelect = false;

	void OnEnable()
	{	
		if(GameManager.Instance.isTV) {
			// When closeSelect was captured rather than assigned, it is cleared so each opening
			// captures the current selection afresh.
			if(isUnknownCloseSelect) {
				closeSelect = null;
			}

			if(selectObject != null) {
				selectObject.SetActive(true);
			}

			if(closeSelect == null) {
				isUnknownCloseSelect = true;

				GameObject select = EventSystem.current.currentSelectedGameObject;

				if(select != null) {
					Selectable sel = select.GetComponent<Selectable>();
					if(sel != null) {
						closeSelect = sel;
					}
				}
			}
		}
	}

	void OnDisable()
	{		
		if(GameManager.Instance.isTV) {
			if(selectObject != null) {
				selectObject.SetActive(false);
			}

			// Only an active, interactable target is selected. If neither qualifies, the selection
			// is left unchanged.
			if(closeSelect != null && closeSelect.gameObject.activeInHierarchy && closeSelect.interactable) {
				closeSelect.Select();
			} else if(closeSubSelect != null && closeSubSelect.gameObject.activeInHierarchy && closeSubSelect.interactable) {
				closeSubSelect.Select();
			}
		}
	}
}

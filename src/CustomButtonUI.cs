/*
 * Mirrors a Button's interactable state onto a highlight object and extra graphics, rechecking
 * every frame and redrawing only when the state changes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs in the editor as well, so edited graphics follow the button there.
/// </summary>
[ExecuteInEditMode]
public class CustomButtonUI : MonoBehaviour 
{
	public UnityEngine.UI.Button targetButton;
	public GameObject highlight;
	public List<CustomGraphicInfo> graphics;

	/// <summary>
	/// Last interactable value applied; Update compares it with the button to detect a change.
	/// </summary>
	bool interactable;

	void Start() 
	{
		Sync();
	}

	void Update() 
	{
		if (targetButton != null)
		{
			if (interactable != targetButton.interactable)
			{
				Sync();
			}
		}
	}

	void Sync()
	{
		if (targetButton == null)
		{
			return;
		}

		interactable = targetButton.interactable;

		UpdateGraphic();
	}

	void UpdateGraphic()
	{
		if (targetButton == null)
		{
			return;
		}

		if(highlight != null)
		{
			highlight.SetActive(interactable);
		}

		// Extra graphics are recolored only for a ColorTint button, using each entry's disabled or
		// normal color.
		if (targetButton.transition == UnityEngine.UI.Selectable.Transition.ColorTint)
		{
			for (int i =0; i< graphics.Count; i++)
			{
				if (graphics[i].targetGraphic != null)
				{
					if (!interactable)
					{
						graphics[i].targetGraphic.color = graphics[i].colorBlock.disabledColor;
					}
					else
					{
						graphics[i].targetGraphic.color = graphics[i].colorBlock.normalColor;
					}
				}
			}
		}
	}

	/// <summary>
	/// Reset is called by the editor when the component is added or reset, filling in the Button on
	/// the same object.
	/// </summary>
	void Reset()
	{
		targetButton = this.GetComponent<UnityEngine.UI.Button>();
	}
}

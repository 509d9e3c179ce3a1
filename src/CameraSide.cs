/*
 * Drives one bar camera spawned by CameraSetting: Init mirrors the pattern image for its edge and
 * applies the current stage colour, and while enabled it recolours on each GameManager stage
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSide : MonoBehaviour
{
	public Camera target;
	public Image pattern;
	public Color[] colors;

	void OnEnable()
	{
		if (GameManager.Instance != null)
		{
			GameManager.ChangeStageCallback += ChangeColor;
		}
	}

	void OnDisable()
	{
		if (GameManager.Instance != null)
		{
			GameManager.ChangeStageCallback -= ChangeColor;
		}
	}

	public void Init(int direct)
	{
		if (pattern == null)
		{
			return;
		}

		// Code 0 (bottom bar) flips both axes and 2 (left bar) flips horizontally; 1 and 3 reset
		// to unflipped, and any other code leaves the scale as it was.
		if (direct == 0)
		{
			pattern.rectTransform.localScale = new Vector3(-1, -1, 1);
		}
		else if (direct == 1)
		{
			pattern.rectTransform.localScale = new Vector3(1, 1, 1);
		}
		else if (direct == 2)
		{
			pattern.rectTransform.localScale = new Vector3(-1, 1, 1);
		}
		else if (direct == 3)
		{
			pattern.rectTransform.localScale = new Vector3(1, 1, 1);
		}

		if (GameManager.Instance != null)
		{
			ChangeColor(GameManager.Instance.GetStageIndex());
		}
	}

	public void ChangeColor(int index)
	{
		if (colors == null)
		{
			return;
		}

		// A stage index past the end of colors leaves the previous colour in place.
		if (colors.Length > index)
		{
			if (target != null)
			{
				target.backgroundColor = colors[index];
			}

			if (pattern != null)
			{
				pattern.color = colors[index];
			}
		}
	}

	public void Jump()
    {
        StageManager.Instance.JumpKey();
    }

    public void JumpKeyUp()
    {
        StageManager.Instance.JumpKeyUp();
    }
}

/*
 * Runs a covered scene change: one random index picks both a sprite and a localized text key, and
 * the ShowObject cover stays until its ColorChanger reports complete. After Delay the scene loads
 * asynchronously and unused assets are released, then the HideObject cover plays out before the
 * guard is cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MoveScene : MonoBehaviour
{
	public ColorChanger ShowObject;
	public ColorChanger HideObject;
	public Image ShowImage;
	public Image HideImage;
	public Text ShowText;
	public Text HideText;
	public Sprite[] sprites;
	public string[] texts;
	public bool isNativeSize;

	public float Delay;

	bool isLoadLevel;

	public void Move(string scene)
	{
		StartCoroutine("LoadLevel", scene);
	}

	IEnumerator LoadLevel(string sceneName)
	{
		// Calls made while a load is already running do nothing.
		if (!isLoadLevel)
		{
			isLoadLevel = true;

			// texts is indexed with this same value, so it needs at least as many entries as
			// sprites.
			int randSprite = UnityEngine.Random.Range(0, sprites.Length);
		
			if (HideObject != null)
			{
				HideObject.gameObject.SetActive(false);
			}
		
			if (ShowObject != null)
			{
				if (ShowImage != null)
				{
					ShowImage.sprite = sprites[randSprite];

					if (isNativeSize)
						ShowImage.SetNativeSize();
				}

				if (ShowText != null)
				{
					ShowText.font = Localization.Instance.GetFont();
					ShowText.text = Localization.Instance.Get(texts[randSprite]);
				}
				
				ShowObject.gameObject.SetActive(true);
				
				while (!ShowObject.IsComplete())
				{
					yield return new WaitForEndOfFrame();
				}
			}

			yield return new WaitForSeconds(Delay);

			AsyncOperation levelAsync = Application.LoadLevelAsync(sceneName);

			while (!levelAsync.isDone)
			{
				yield return null;
			}

			// Runs after the new scene has finished loading, so assets used only by the old scene
			// can be freed.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			if (ShowObject != null)
			{
				ShowObject.gameObject.SetActive(false);
			}
		
			if (HideObject != null)
			{
				if (HideImage != null)
				{
					HideImage.sprite = sprites[randSprite];

					if (isNativeSize)
						HideImage.SetNativeSize();
				}

				if (HideText != null)
				{
					HideText.font = Localization.Instance.GetFont();
					HideText.text = Localization.Instance.Get(texts[randSprite]);
				}
				
				HideObject.gameObject.SetActive(true);
				
				while (!HideObject.IsComplete())
				{
					yield return new WaitForEndOfFrame();
				}
			
				HideObject.gameObject.SetActive(false);
			}

			isLoadLevel = false;
		}
	}
}

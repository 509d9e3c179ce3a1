/*
 * Shows a popup that reveals an animal. ShowUI looks up its data, fills in the name and spawns an
 * enlarged preview under the preview rect. GetAnimal then calls BuyAnimal on the data, clears the
 * popup's state, runs the callback given to ShowUI and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HiddenAnimalUI : MonoBehaviour {
	public RectTransform preview;
	public Text animalName;
	private System.Action Callback;
	/// <summary>
	/// -1 means no animal is being shown.
	/// </summary>
	private int animalIndex = -1;
	private AnimalData animalData;
	private GameObject previewObj;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShowUI(int _animalIndex, System.Action _callback = null) {
		animalIndex = _animalIndex;
		Callback = _callback;
		if (GameManager.Instance != null) {
			animalData = GameManager.Instance.GetAnimalData(animalIndex);
		}
		gameObject.SetActive (true);
		if(animalData != null) {
			if(animalName != null) {
				animalName.text = string.IsNullOrEmpty(animalData.nameCode) ? animalData.name : Localization.Instance.Get(animalData.nameCode);
			}
			if(animalData.preview != null) {
				previewObj = Instantiate(animalData.preview) as GameObject;
				previewObj.transform.SetParent(preview, false);
				// The preview is shown at twice its prefab scale.
				previewObj.transform.localScale *= 2f;
				// A legacy Animation component plays if present; otherwise the preview spins with
				// CFX2_AutoRotate.
				if(previewObj.animation != null) {
					previewObj.animation.Play();
					Debug.Log ("Play Animation : " + previewObj.animation.isPlaying);
				} else {
					CFX2_AutoRotate autoRotate = previewObj.GetComponent<CFX2_AutoRotate>();
					if(autoRotate != null) {
						autoRotate.enabled = true;
					}
				}
			}
		}
	}
	
	public void GetAnimal() {
		if(animalData != null) {
			animalData.BuyAnimal();
		}
		animalIndex = -1;
		animalData = null;
		if(previewObj != null) {
			// Destroyed so the next ShowUI does not stack a second preview.
			Destroy(previewObj);
		}
		if(animalName != null) {
			animalName.text = string.Empty;
		}
		if(Callback != null) {
			Callback();
		}
		gameObject.SetActive (false);
	}
}

/*
 * Runs a paid random draw of an animal and shows the result. StartGacha and OneMore charge
 * payValue coins and only then start the Gacha coroutine, and isGacha stops a second draw from
 * starting while one runs. The coroutine picks from a pool that Start filters by platform, shows
 * that animal's preview and name, and either adds the animal or shows the failure effect if it is
 * already owned. resultIndex, previewObj and the effect objects are shared by the draw,
 * SelectAnimal, Init and CloseGacha, which clear them for the next use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GachaUI : MonoBehaviour {
	public Transform preview;
	
	public int payValue = 100;
	public float ShowAdsDelay = 1.5f;
	
	public GameObject backButton;
	public Button gachaButton;
	public Button selectButton;
	public Button oneMoreButton;
	
	public GameObject SuccessEffect;
	public GameObject FailedEffect;
	
	public Text animalName;
	
	public AnimationClip startClip;
	public AnimationClip openClip;
	public AnimationClip closeClip;
	
	/// <summary>
	/// Draw pool built once in Start; resultIndex indexes this list, not GameManager's full
	/// animalData.
	/// </summary>
	private List<AnimalData> animals;
	private int resultIndex;
	
	private bool isGacha = false;
	public bool IsGacha{ get{ return isGacha; } }
	
	GameObject previewObj;
	
	/// <summary>
	/// Set in Start, so OnEnable (which also runs on first activation, before Start) plays the
	/// start clip only on later re-enables.
	/// </summary>
	bool isInit = false;
	
	void OnEnable()
	{
		if(isInit)
		{
			PlayAnimation(startClip);
			if(gachaButton != null)
			{
				gachaButton.gameObject.SetActive(true);
				gachaButton.Select();
			}
		}
	}
	
	void Start()
	{
		isInit = true;
		
		int platform = -1;
		
		// iPhone builds keep animals flagged isIOS; every other platform keeps those flagged
		// isAndroid.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platform = 0;
		}
		else
		{
			platform = 1;
		}
		
		if(platform == 0)
		{
			// Element 0 of animalData is excluded by reference, as are animals marked isNoGacha.
			animals = GameManager.Instance.animalData.FindAll(a => 
				a != GameManager.Instance.animalData[0] && !a.isNoGacha && a.isIOS == true);
		}
		else if(platform == 1)
		{
			animals = GameManager.Instance.animalData.FindAll(a => 
				a != GameManager.Instance.animalData[0] && !a.isNoGacha && a.isAndroid == true);
		}
		else
		{
			animals = GameManager.Instance.animalData.FindAll(a => 
				a != GameManager.Instance.animalData[0] && !a.isNoGacha);
		}
		PlayAnimation(startClip);
		if(gachaButton != null)
		{
			gachaButton.Select();
		}
	}
	
	public void StartGacha()
	{
		if(isGacha)
		{
			return;
		}
		
		// The draw starts only if SpendCoin reports that the coins were taken.
		if(GameManager.Instance.SpendCoin(payValue))
		{
			StartCoroutine("Gacha");
		}
	}
	
	IEnumerator Gacha()
	{
		if(animals != null)
		{
			isGacha = true;
			
			if(backButton != null)
			{
				backButton.SetActive(false);
			}
			if(gachaButton != null)
			{
				gachaButton.gameObject.SetActive(false);
			}
			
			if(animation != null)
			{
				animation.clip = openClip;
				AnimationState aniState = animation.PlayQueued(openClip.name);
				
				// The result is revealed once the open clip reaches 80% of its length, so the
				// reveal overlaps the clip's tail.
				while(aniState.normalizedTime < 0.8f)
				{
					yield return null;
				}
			}
			
			// The integer overload excludes the upper bound: with 5 animals the index is 0 to 4.
			resultIndex = Random.Range(0, animals.Count);
			
			if(previewObj != null)
				Destroy(previewObj);
			
			if(preview != null)
				preview.gameObject.SetActive(true);
			
			if(animals[resultIndex].preview != null)
			{
				previewObj = Instantiate(animals[resultIndex].preview) as GameObject;
				previewObj.transform.SetParent(preview, false);
				// Doubles the prefab's own scale; parenting with worldPositionStays false keeps it
				// relative to preview.
				previewObj.transform.localScale *= 2;
				
				if(previewObj.animation != null)
				{
					previewObj.animation.Play();
					
					Debug.Log("Play Animation : " + previewObj.animation.isPlaying);
				}
				else
				{
					// Without an Animation component, the preview falls back to enabling its
					// auto-rotate script, if it has one.
					CFX2_AutoRotate rotate = previewObj.GetComponent<CFX2_AutoRotate>();
					
					if(rotate != null)
						rotate.enabled = true;
				}
			}
			
			if(animalName != null)
			{
				animalName.font = Localization.Instance.GetFont();
				// Uses the raw name when no localization code is set.
				animalName.text = string.IsNullOrEmpty(animals[resultIndex].nameCode) ? animals[resultIndex].name : Localization.Instance.Get(animals[resultIndex].nameCode);
			}
			
			// An owned animal is not added again and only the failure effect shows, though the
			// coins were already spent.
			if(animals[resultIndex].hasAnimal())
			{
				if(FailedEffect != null)
				{
					FailedEffect.SetActive(true);
				}
			}
			else
			{
				//Add animal
				animals[resultIndex].BuyAnimal();
				
				if(SuccessEffect != null)
				{
					SuccessEffect.SetActive(true);
				}
				
				// Raised only when a new animal was actually added.
				AnimalSelector.isRefresh = true;
			}
			
			if(backButton != null)
			{
				backButton.SetActive(true);
			}
			
			if(oneMoreButton != null)
			{
				// For example, with payValue 100, 150 coins enables One More and 99 disables it.
				if(payValue <= GameManager.Instance.GetCoin())
				{
					oneMoreButton.interactable = true;
				}
				else
				{
					oneMoreButton.interactable = false;
				}
			}
			
			if(selectButton != null)
			{
				selectButton.Select();
			}
			
			QuestManager.Instance.QuestCheck(eQuestType.Gacha, 0, 0);
		}
		
		
		
		yield return null;
		
		// Cleared one frame after the result is shown, and also when animals is null.
		isGacha = false;
	}
	
	void ShowADs()
	{	
		GameManager.Instance.ShowInterstitialAD(obj => { GameManager.ResumeSound(); } );
	}
	
	void Init()
	{
		isGacha = false;
		
		if(preview != null)
			preview.gameObject.SetActive(false);
		
		if(previewObj != null)
			Destroy(previewObj);
		
		if(FailedEffect != null)
		{
			FailedEffect.SetActive(false);
		}
		
		if(SuccessEffect != null)
		{
			SuccessEffect.SetActive(false);
		}
	}
	
	/// <summary>
	/// Adds a legacy Animation component when none exists, so the clip can still be assigned and
	/// played.
	/// </summary>
	void PlayAnimation(AnimationClip clip)
	{
		if(clip == null)
		{
			return;
		}
		
		if(animation == null)
		{
			gameObject.AddComponent<Animation>();
		}
		
		if(animation != null)
		{
			animation.clip = clip;
			animation.Play();
		}
	}
	
	public void SelectAnimal()
	{
		// Maps the pool index back to its position in animalData, which ChangeAnimal expects.
		int animalIndex = GameManager.Instance.animalData.IndexOf(animals[resultIndex]);
		GameManager.Instance.ChangeAnimal(animalIndex);
		CloseGacha();
	}
	
	public void OneMore()
	{
		// Refuses while a draw is running, as StartGacha does, so a second tap cannot spend coins
		// twice.
		if(isGacha)
		{
			return;
		}
		
		if(previewObj != null)
			Destroy(previewObj);
		
		if(GameManager.Instance.SpendCoin(payValue))
		{			
			// Hides the previous result's preview and effects before the new draw.
			Init();
			StartCoroutine("Gacha");
		}
	}
	
	public void CloseGacha()
	{
		if(previewObj != null)
			Destroy(previewObj);
		
		gameObject.SetActive(false);
		// Init runs after deactivation, so the next opening starts without a preview or effects;
		// OnEnable then replays the start clip.
		Init();
	}
}

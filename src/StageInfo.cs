/*
 * Runs one stage's lifecycle as a coroutine. Start sets up the animation component and shuffled
 * orders for the hurdle and trigger animations under ObjectGroup. Begin plays the start clip, runs
 * those animations one by one, spawns coins and stars, then initializes the player. The coroutine
 * then waits until the public Finish method sets isFinish. The Finish coroutine retires spawned
 * items and finishes the objects in the same shuffled orders unless the stage is last, plays the
 * end clip, runs the stored callback once and, unless restarting, asks StageManager or
 * InfiniteManager to advance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageInfo : MonoBehaviour {
	// spawn item
	public int minCoin = 0;
	public int maxCoin = 1;
	/// <summary>
	/// Upper limit on the extra coins placed on the points after the regular ones.
	/// </summary>
	public int bonusCoinCount = 1;
	/// <summary>
	/// Inclusive range of coin types picked at random for extra coins in infinite mode.
	/// </summary>
	public int minCoinIndex = 0;
	public int maxCoinIndex = 2;
	public GameObject CoinPrefab;
	public GameObject StarPrefab;
	// hidden stage
	public HiddenStage hiddenStage;
	// path
	public List<Transform> wayPoints;
	/// <summary>
	/// Parents for spawned items: regular coins take the first indices, while extra coins and stars
	/// take later ones.
	/// </summary>
	public List<Transform> coinPoints;
	// animations
	public AnimationClip startClip;
	public AnimationClip endClip;
	public Transform ObjectGroup;
	/// <summary>
	/// Seconds between starting successive object animations; zero or less makes each one wait for
	/// the previous one's completion callback instead.
	/// </summary>
	public float objectDelay = 0.0f;
	// is bonus stage
	public bool isBonus = false;
	// is play finished
	public bool isFinish = false;
	public bool isHidden = false;
	public bool isLast = false;
	public bool isInfinite = false;
	public bool isDoubleGold = false;

	/// <summary>
	/// Invoked once after the end clip finishes, or directly if there is no end clip; it is cleared
	/// after use so it cannot run twice.
	/// </summary>
	private System.Action callback;
	private AnimationInfo[] hurdleObjects;
	private TriggerAnimation[] triggerObjects;
	/// <summary>
	/// Shuffled index orders into hurdleObjects and triggerObjects, so Begin and Finish visit the
	/// objects in the same random order.
	/// </summary>
	private int[] shuffleHurdle;
	private int[] shuffleTrigger;
	private bool isRestart;
	private List<GameObject> items = null;

	/// <summary>
	/// Static double-gold request shared by all stages; CreateCoin resets it to false after every
	/// spawn, so it affects only one stage.
	/// </summary>
	public static bool isDouble = false;

	/// <summary>
	/// Sets the mode flags and shows the hidden stage object only when _isHidden is true.
	/// </summary>
	public void Init(bool _isHidden, bool _isInfinite = false, bool _isDouble = false)
	{
		isHidden = _isHidden;
		isInfinite = _isInfinite;
		isDoubleGold = _isDouble;

		if (hiddenStage != null) {
			hiddenStage.gameObject.SetActive(_isHidden);
		}
	}

	void OnDestroy()
	{
		CoinPrefab = null;
		startClip = null;
		endClip = null;
		ObjectGroup = null;

		wayPoints = null;
		coinPoints = null;
		items = null;

		hurdleObjects = null;
		triggerObjects = null;
	}

	IEnumerator Start()
	{
		InitStage ();

		// Begin runs to completion, including spawning and player setup, before the wait for
		// isFinish starts.
		yield return StartCoroutine ("Begin");

		// Polls once per frame until the public Finish method sets isFinish.
		while (!isFinish)
			yield return null;

		yield return StartCoroutine ("Finish");
	}

	IEnumerator Begin()
	{
		if (animation != null && startClip != null) {
			// Registers the clip on demand so that Play can find it by name.
			if (animation.GetClip (startClip.name) == null) {
				animation.AddClip (startClip, startClip.name);
			}

			yield return StartCoroutine ("PlayAnimation", startClip.name);
		}

		// hurdle objects
		if (hurdleObjects != null) {
			for (int i = 0; i < hurdleObjects.Length; i++) {
				// Declared inside the loop, so each lambda clears only its own object's flag.
				bool isPlaying = true;
				hurdleObjects [shuffleHurdle [i]].Begin (() => {
					isPlaying = false;
				});

				// With a positive delay, the next object starts after that time whether or not the
				// previous animation has ended.
				if (objectDelay > 0.0f) {
					yield return new WaitForSeconds (objectDelay);
				} else {
					while (isPlaying) {
						yield return null;
					}
				}
			}
		}

		if (triggerObjects != null) {
			for (int i = 0; i < triggerObjects.Length; i++) {
				// Triggers not marked isAutoStart are skipped here, but Finish is still called on
				// them at stage end.
				if (triggerObjects [shuffleTrigger [i]].isAutoStart) {
					bool isPlaying = true;
					triggerObjects [shuffleTrigger [i]].AnimationStart (() => {
						isPlaying = false;
					});

					if (objectDelay > 0.0f) {
						yield return new WaitForSeconds (objectDelay);
					} else {
						while (isPlaying) {
							yield return null;
						}
					}
				}
			}
		}

		CreateCoin ();

		// Player setup goes to the manager for the current mode, after all start animations and
		// spawning.
		if (!isInfinite)
			StageManager.Instance.InitPlayer ();
		else
			InfiniteManager.Instance.InitPlayer ();
	}

	IEnumerator Finish()
	{
		// A last stage skips item cleanup and object finish animations and goes straight to the
		// end clip.
		if (!isLast) {
			if (items != null) {
				foreach (GameObject item in items) {
					if (item != null) {
						if (item.activeSelf) {
							// Active items with an AnimationInfo are destroyed from its finish
							// callback after the animation; active items without one are not
							// destroyed here.
							AnimationInfo animInfo = item.GetComponent<AnimationInfo> ();
							if (animInfo != null) {
								animInfo.Finish (() => {
									Destroy (item);
								});

								animInfo = null;
							}
						} else {
							Destroy (item);
						}
					} else {
						Debug.Log("Coin invalid");
					}
				}

				// The list is emptied at once; pending finish callbacks still reach their items
				// through the captured variables.
				items.Clear();
				items = null;
			} else {
				Debug.Log("Coin empty");
			}

			if (hurdleObjects != null) {
				for (int i = 0; i < hurdleObjects.Length; i++) {
					bool isPlaying = true;
					hurdleObjects [shuffleHurdle [i]].Finish (() => {
						isPlaying = false;
					});

					if (objectDelay > 0.0f) {
						yield return new WaitForSeconds (objectDelay);
					} else {
						while (isPlaying) {
							yield return null;
						}
					}
				}
			}

			if (triggerObjects != null) {
				for (int i = 0; i < triggerObjects.Length; i++) {
					bool isPlaying = true;
					triggerObjects [shuffleTrigger [i]].Finish (() => {
						isPlaying = false;
					});

					if (objectDelay > 0.0f) {
						yield return new WaitForSeconds (objectDelay);
					} else {
						while (isPlaying) {
							yield return null;
						}
					}
				}
			}
		}

		if (animation != null && endClip != null) {
			if (animation.GetClip (endClip.name) == null) {
				animation.AddClip (endClip, endClip.name);
			}

			yield return StartCoroutine ("PlayAnimation", endClip.name);
		} else if (callback != null) {
			callback ();
			callback = null;
		}

		// When isRestart is set, neither manager is asked to advance.
		if (!isInfinite) {
			if (!isRestart)
				StageManager.Instance.NextStage ();
		} else {
			if (!isRestart)
				InfiniteManager.Instance.Next ();
		}
	}

	IEnumerator PlayAnimation(string clipName)
	{
		if (animation != null) {
			animation.Play(clipName);
			// Waits frame by frame until the clip stops playing.
			while(animation.IsPlaying(clipName))
				yield return null;
		}

		if (callback != null) {
			callback();
			callback = null;
		}
	}

	/// <summary>
	/// Finish this instance.
	/// </summary>
	/// <param name="_isRestart">if set to <c>true</c> restart stage.</param>
	public void Finish(bool _isRestart, bool _isLast, System.Action _callback = null)
	{
		// Only records the request; the Start coroutine notices isFinish on a later frame and then
		// runs the Finish coroutine.
		callback = _callback;
		isRestart = _isRestart;
		isLast = _isLast;
		isFinish = true;
	}

	/// <summary>
	/// Inits the stage.
	/// </summary>
	void InitStage()
	{
		// Adds an Animation component when none exists and turns off automatic playback, so clips
		// run only through PlayAnimation.
		if (animation == null) {
			gameObject.AddComponent<Animation> ();
			animation.playAutomatically = false;
		}

		if (ObjectGroup != null) {
			int childCount = ObjectGroup.childCount;

			// With a missing or empty group the arrays stay null, and Begin and Finish skip the
			// object animations.
			if (childCount > 0) {	
				hurdleObjects = ObjectGroup.GetComponentsInChildren<AnimationInfo> ();
				triggerObjects = ObjectGroup.GetComponentsInChildren<TriggerAnimation> ();

				shuffleHurdle = MyUtils.ShufflingNumbers (0, hurdleObjects.Length);
				shuffleTrigger = MyUtils.ShufflingNumbers (0, triggerObjects.Length);
			}
		}
	}

	/// <summary>
	/// Creates the coin.
	/// </summary>
	void CreateCoin()
	{
		// The int overload of Random.Range excludes its upper bound, so the +1 makes it inclusive;
		// for example, minCoin 0, maxCoin 1 and five points yields 0 or 1.
		int itemCount = Random.Range (minCoin, Mathf.Min(maxCoin, coinPoints.Count) + 1);
		if (CoinPrefab != null && coinPoints != null) {
			GameObject itemObj = null;
			// Coins are placed only when at least one point is left beyond itemCount.
			if (coinPoints.Count > itemCount) {
				int itemType = 0;

				if (items == null)
					items = new List<GameObject> ();

				CoinInfo info = null;
				for (int i = 0; i < itemCount; i++) {
					itemObj = Instantiate (CoinPrefab) as GameObject;
					info = itemObj.GetComponent<CoinInfo> ();
					if (info != null)
						info.ChangeCoin (0, isInfinite, isDouble || isDoubleGold);

					if (info != null) {
						if (!isInfinite) {
							// In double mode the first (itemCount + bonusCoinCount) / 2 coins get
							// type 1 and the rest type 2; for example, 3 coins and 1 bonus gives
							// 2, so coins 0 and 1 are type 1 and coin 2 is type 2.
							if (isDouble || isDoubleGold)
								itemType = (itemCount + bonusCoinCount) / 2 > i ? 1 : 2;
							else
								itemType = 0;
						} else {
							itemType = 0;
						}

						info.ChangeCoin (itemType, isInfinite, isDouble || isDoubleGold);
					}

					// Coin i is parented to coin point i, keeping its local transform relative to
					// that point.
					itemObj.transform.SetParent (coinPoints [i], false);

					items.Add (itemObj);

					AnimationInfo animInfo = itemObj.GetComponent<AnimationInfo> ();
					if (animInfo != null) {
						animInfo.Begin (null);
					}

					itemObj = null;
				}

				// Extra coins always appear in bonus stages, and otherwise with a one-in-two
				// chance.
				if (isBonus || Random.Range (0, 2) == 1) {
					int createSpareCount = 0;
					int itemRemain = coinPoints.Count - itemCount;
					// Capped by the free points; for example, 5 points, 3 coins and bonusCoinCount
					// 4 leaves room for 2 extra coins.
					if (itemRemain > bonusCoinCount)
						createSpareCount = bonusCoinCount;
					else
						createSpareCount = itemRemain;

					for (int i = 0; i < createSpareCount; i++) {
						itemObj = Instantiate (CoinPrefab) as GameObject;

						info = itemObj.GetComponent<CoinInfo> ();
						if (info != null) {
							if (isInfinite) {
								itemType = Random.Range (minCoinIndex, maxCoinIndex + 1);
							} else {
								// Continues the same split using the overall index itemCount + i,
								// so extra coins past the half get type 2.
								if (isDouble || isDoubleGold)
									itemType = (itemCount + bonusCoinCount) / 2 > itemCount + i ? 1 : 2;
								else
									itemType = 0;
							}

							info.ChangeCoin (itemType, isInfinite, isDouble || isDoubleGold);
						}

						itemObj.transform.SetParent (coinPoints [itemCount + i], false);

						items.Add (itemObj);

						AnimationInfo animInfo = itemObj.GetComponent<AnimationInfo> ();
						if (animInfo != null) {
							animInfo.Begin (null);
						}

						itemObj = null;
					}
				}
			}
		}

		// create star
		if (!isInfinite) {
			if (StarPrefab != null && coinPoints != null) {
				GameObject itemObj = null;

				// Stars need at least three spots past the coins; they start at itemCount, so they
				// may land on points already holding a bonus coin.
				if (coinPoints.Count - itemCount >= 3) {
					// Returns the star point indices, and the loop places one star on each.
					int[] starIds = MyUtils.RandomNumbers (itemCount, coinPoints.Count, 3);

					if (items == null)
						items = new List<GameObject> ();

					for (int i = 0; i < starIds.Length; i++) {
						itemObj = Instantiate (StarPrefab) as GameObject;
						itemObj.transform.SetParent (coinPoints [starIds [i]], false);

						items.Add (itemObj);

						AnimationInfo animInfo = itemObj.GetComponent<AnimationInfo> ();
						if (animInfo != null) {
							animInfo.Begin (null);
						}

						itemObj = null;
					}
				}
			}
		}

		// Cleared even when no coins were spawned, so a double request lasts for exactly one
		// spawn.
		isDouble = false;
	}

	/// <summary>
	/// Editor gizmo drawing red segments between consecutive way points in list order.
	/// </summary>
	void OnDrawGizmos()
	{
		if (wayPoints != null) {
			Gizmos.color = Color.red;
			for (int i = 1; i < wayPoints.Count; i++) {
				Gizmos.DrawLine (wayPoints [i - 1].position, wayPoints [i].position);
			}
			Gizmos.color = Color.white;
		}
	}
}

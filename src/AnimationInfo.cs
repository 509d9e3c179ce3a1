/*
 * Drives one legacy Animation component through three phases: a start clip after an optional
 * delay, then the idle clip, then the end clip. The end clip is requested by End or Finish, or by
 * a "Player"-tagged collider when trigger mode is on. Every phase runs in the same coroutine,
 * which plays a clip by name, polls until it stops and runs the shared callback. It then either
 * moves from start to idle once or, after the end, may destroy the object. Clips are added to the
 * component on first use.
 */
using UnityEngine;
using System.Collections;

public class AnimationInfo : MonoBehaviour {

	public Animation animationTarget;
	public AnimationClip startClip;
	public AnimationClip idleClip;
	public AnimationClip endClip;
	public float startDelay = 0;
	public bool isTriggerMode = false;
	public bool isAutoDestory = false;
	/// <summary>
	/// One slot for all phases: Begin, Idle and Finish replace any callback still pending from an
	/// earlier phase.
	/// </summary>
	System.Action Callback;

	bool isIdle = false;
	bool isEnd = false;
	/// <summary>
	/// Set from startDelay only in Begin and zeroed once the first wait completes, so idle and end
	/// clips normally start at once.
	/// </summary>
	float delay = 0;
	
	void InitAnimation() {
		if (animationTarget == null) {
			if (animation != null) {
				animationTarget = animation;
			} else {
				animationTarget = gameObject.AddComponent<Animation>();
				animationTarget.playAutomatically = false;
			}
		}
	}

	//初回表示
	public void Begin(System.Action _callback = null) {
		Callback = _callback;
		InitAnimation();
		
		
		if (animationTarget != null && startClip != null) {
			if (animationTarget.GetClip(startClip.name) == null) {
				animationTarget.AddClip(startClip, startClip.name);
			}
			delay = startDelay;
			StartCoroutine("PlayAnimation", startClip.name);
		} else {
			if(_callback != null) _callback();
		}
	}
	
	//アイドル表示
	public void Idle(System.Action _callback = null) {
		Callback = _callback;
		InitAnimation();
		
		if (animationTarget != null && idleClip != null) {
			if (animationTarget.GetClip(idleClip.name) == null) {
				animationTarget.AddClip(idleClip, idleClip.name);
			}

			StartCoroutine("PlayAnimation", idleClip.name);
		} else {
			if(_callback != null) _callback();
		}
	}
	
	//終わり
	public void Finish(System.Action _callback = null) {
		Callback = _callback;
		End(_callback);
	}
	
	public void End(System.Action _callback = null) {
		// Only the first End or Finish call plays the end. A later call's callback runs at once if the
		// end is over; while it plays, Finish has already set Callback, which runs when it ends.
		if (isEnd) {
			if (_callback != null && (endClip == null || !animationTarget.IsPlaying(endClip.name))) _callback();
			return;
		}
		isEnd = true;
		
		InitAnimation();
		
		if (animationTarget != null && endClip != null) {
			if (animationTarget.GetClip(endClip.name) == null) {
				animationTarget.AddClip(endClip, endClip.name);
			}
			Callback = _callback;
			// Stopping by name ends any running start or idle coroutine, so their callbacks and
			// the move to idle don't fire after the end begins.
			StopCoroutine("PlayAnimation");
			StartCoroutine("PlayAnimation", endClip.name);
		} else {
			if(_callback != null) _callback();
		}
	}

    IEnumerator PlayAnimation(string clipName) {
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
			delay = 0;
		}

		if (animationTarget != null) {
			animationTarget.Play(clipName);
			
			while (animationTarget.IsPlaying (clipName)) {
				yield return null;
			}
			
			if (Callback != null) {
				Callback();
			}
			
			if(!isEnd) {
				if(!isIdle) {
					isIdle = true;
					Idle();
				}
			} else if(isAutoDestory) {
				Destroy(gameObject);
			}
		}
    }

	void OnTriggerEnter(Collider other) {
		if(isTriggerMode) {
			if(other.tag.Equals("Player")){
				End();//アニメーション終了
			}
		}
	}
}

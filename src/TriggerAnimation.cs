/*
 * Plays a start, idle and end phase on a target transform. Each phase uses an AnimationClip when
 * the target has an Animation component and the clip is set, else a Tween, else calls the callback
 * at once. Phases chain through named coroutines: when a phase completes with isIdle clear, Idle
 * runs next; with isIdle set, Begin runs again only if isLoop is on. The first collider tagged
 * Player to enter starts the sequence.
 */
using UnityEngine;
using System.Collections;

public class TriggerAnimation : RandomTransform
{
	public Transform targetTransform;
	public AnimationClip startClip;
	public AnimationClip idleClip;
	public AnimationClip endClip;

	public Tween startTween; 
	public Tween idleTween; 
	public Tween endTween; 

	public float minAngleAmount;
	public float maxAngleAmount = 1;
	public bool isLoop = false;
	public bool isRandomTransform;
	public bool isRandomRotation;
	public bool isAutoStart;
	
	System.Action Callback;
	
	/// <summary>
	/// Tells a completing phase whether to run Idle next or, with isLoop, restart with Begin.
	/// </summary>
	bool isIdle = false;

	/// <summary>
	/// Set on the first player contact so the trigger starts the sequence only once.
	/// </summary>
	bool isTrigger = false;

	public void AnimationStart(System.Action _callback = null)
	{
		InitTransform();
		Begin(_callback);
	}

	void InitTransform()
	{
		if(isRandomTransform)
		{
			ChangeTransform();
		}

		if(isRandomRotation && targetTransform != null)
		{
			Vector3 startAngle = targetTransform.localRotation.eulerAngles;
			// Adds a random yaw in degrees to the current rotation; the defaults give 0 to 1
			// degree.
			targetTransform.localRotation = Quaternion.Euler(startAngle + (Vector3.up * Random.Range(minAngleAmount, maxAngleAmount)));
		}
	}

	void InitAnimation()
	{
		if(targetTransform.animation == null)
		{
			targetTransform.gameObject.AddComponent<Animation>();
			// Keeps the added component from playing on its own, since the coroutines start each
			// clip by name.
			targetTransform.animation.playAutomatically = false;
		}
	}

	public void Begin(System.Action _callback = null)
	{
		Callback = _callback;
		isIdle = false;
		InitAnimation();

		if(targetTransform.animation != null && startClip != null)
		{
			// Registers the clip under its own name only once, so that Play(clipName) can find it.
			if(targetTransform.animation.GetClip(startClip.name) == null)
			{
				targetTransform.animation.AddClip(startClip, startClip.name);
			}

			StartCoroutine("PlayAnimation", startClip.name);
		}
		else if(startTween != null)
		{
			StartCoroutine("PlayTween", startTween);
		}
		else
		{
			if(_callback != null)
			{
				_callback();
			}
		}
	}

	public void Idle(System.Action _callback = null)
	{
		Callback = _callback;
		InitAnimation();
		
		if(targetTransform.animation != null && idleClip != null)
		{
			if(targetTransform.animation.GetClip(idleClip.name) == null)
			{
				targetTransform.animation.AddClip(idleClip, idleClip.name);
			}
			
			StartCoroutine("PlayAnimation", idleClip.name);
		}
		else if(idleTween != null)
		{
			StartCoroutine("PlayTween", idleTween);
		}
		else
		{
			if(_callback != null)
			{
				_callback();
			}
		}
	}

	public void Finish(System.Action _callback = null)
	{
		Callback = _callback;
		InitAnimation();
		// Stopping by name matches the string-based StartCoroutine calls, so a running phase
		// cannot chain into Idle or Begin after Finish.
		StopCoroutine("PlayAnimation");
		StopCoroutine("PlayTween");
		
		if(targetTransform.animation != null && endClip != null)
		{
			if(targetTransform.animation.GetClip(endClip.name) == null)
			{
				targetTransform.animation.AddClip(endClip, endClip.name);
			}
			
			StartCoroutine("PlayAnimation", endClip.name);
		}
		else if(endTween != null)
		{
			StartCoroutine("PlayTween", endTween);
		}
		else
		{
			if(_callback != null)
			{
				_callback();
			}
		}
	}

	IEnumerator PlayAnimation(string clipName)
	{
		if(targetTransform.animation != null)
		{
			targetTransform.animation.Play(clipName);
			
			while(targetTransform.animation.IsPlaying(clipName)) yield return null;
			
			InitTransform();
			
			// Chained calls to Idle() and Begin() store null, so the caller's callback runs only
			// after the phase it was passed to.
			if(Callback != null)
			{
				Callback();
			}
			
			if(!isIdle)
			{
				isIdle = true;
				Idle();
			}
			else if(isLoop)
			{
				isIdle = false;
				Begin();
			}
		}
	}

	IEnumerator PlayTween(Tween _tween)
	{
		if(_tween != null)
		{
			_tween.Reset(true);
			while(!_tween.IsComplete()) yield return null;

			InitTransform();
			
			if(Callback != null)
			{
				Callback();
			}
			
			if(!isIdle)
			{
				isIdle = true;
				Idle();
			}
			else if(isLoop)
			{
				isIdle = false;
				Begin();
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(!isTrigger && other.tag.Equals("Player"))
		{
			Begin();
			isTrigger = true;
		}
	}
}

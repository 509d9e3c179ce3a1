/*
 * Plays the Animator's on or off state depending on the given flag.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour {
	public Animator animator;
	
	public void ChangeState(bool state)
	{
		if(animator == null)
		{
			return;
		}
		if(state)
		{
			animator.Play("Gamecenter_on");
		}
		else
		{
			animator.Play("Gamecenter_off");
		}
	}
}

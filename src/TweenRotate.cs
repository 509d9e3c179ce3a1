/*
 * Rotates the transform by rotationValue degrees on top of the Euler angles captured at Start, in
 * world or local space.
 */
using UnityEngine;



public class TweenRotate : Tween {
	
	public Vector3 rotationValue;
	public bool IsLocal;
	
	private Vector3 originRotation;
	
	private void OnEnable() 
	{
		Reset();
	}
	
	public override void Start()
	{
		SetRotate();
		
		base.Start();
		
		ApplyAction = Apply;
	}
	
	public void SetRotate()
	{
		if(!IsLocal)
		{
			originRotation =  transform.rotation.eulerAngles;
		}
		else
		{
			originRotation = transform.localRotation.eulerAngles;
		}
	}
	
	private void Apply(float percentage)
	{
		float value = Mathf.Lerp(0,1,percentage);
		if(IsLocal)
		{
			// The Euler offset is interpolated directly, so rotationValue (0,360,0) makes a full
			// turn.
			transform.localRotation =  Quaternion.Euler(originRotation + Vector3.Lerp(Vector3.zero,rotationValue,value));
		}
		else
		{
			transform.rotation =  Quaternion.Euler(originRotation + Vector3.Lerp(Vector3.zero,rotationValue,value));
		}
	}
	
}

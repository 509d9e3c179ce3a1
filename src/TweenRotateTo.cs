/*
 * Sets the rotation by interpolating Euler angles from startRotate to endRotate.
 */
using UnityEngine;


public class TweenRotateTo : Tween {

    public Vector3 startRotate;
    public Vector3 endRotate;
    public bool IsLocal;

    private Vector3 originRotation;

    private void OnEnable() {
        Reset();
    }

	public override void Start()
	{
		base.Start();
		
		ApplyAction = Apply;
	}
	
	private void Apply(float percentage)
	{
		float value = Mathf.Lerp(0,1,percentage);
		if(IsLocal)
		{
			// Angles are blended per axis, so going from 0 to 270 passes through 90 and 180 rather
			// than taking the shorter way.
			transform.localRotation =  Quaternion.Euler(Vector3.Lerp(startRotate,endRotate,value));
		}
		else
		{
			transform.rotation =  Quaternion.Euler(Vector3.Lerp(startRotate,endRotate,value));
		}
	}
	
}

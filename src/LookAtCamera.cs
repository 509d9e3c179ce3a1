using UnityEngine;

public class LookAtCamera : MonoBehaviour {
  public Camera targetCamera;
  public float damping = 6.0f;
  public bool smooth = true;
	// Use this for initialization
	void Start () {
	  if (targetCamera == null)
    {
      targetCamera = Camera.main;
    }
	}
	
	// Update is called once per frame
	void Update () {
    if (targetCamera != null)
    {
      if (smooth)
      {
        // Look at and dampen the rotation
        Quaternion rotation = Quaternion.LookRotation(targetCamera.transform.position - transform.position);
        // The turn fraction is deltaTime*damping; at 60 fps with 6 it is 0.1 per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
      }
      else
      {
        transform.LookAt(targetCamera.transform);
      }
    }
	}
}

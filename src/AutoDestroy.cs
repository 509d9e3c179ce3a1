/*
 * Destroys its game object immediately after a random delay between minTime and maxTime, picked
 * once at Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	public float minTime;
	public float maxTime = 1f;
	float destroyTime;
	// Use this for initialization
	void Start () {
		destroyTime = UnityEngine.Random.Range(minTime, maxTime);
		Invoke("DestroySelf",destroyTime);
	}
	
	void DestroySelf(){
		DestroyImmediate(gameObject);
	}
}

/*
 * Serializable settings pairing a background object with fog color and light intensity.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundInfo {
	public GameObject background;
	public Color fogColor = Color.white;
	public float lightIntensity = 0.75f;
}

/*
 * Sets the high and low water objects to opposite active states, from the saved "ShadowEffect"
 * preference at Start and on each ShadowCallback while alive.
 */
using UnityEngine;

public class BackgroundSetting : MonoBehaviour {

  public GameObject highWater;
  public GameObject lowWater;

  private void Awake() {
    GameManager.ShadowCallback += ShadowSetting;
  }

  private void OnDestroy() {
    GameManager.ShadowCallback -= ShadowSetting;
  }

	// Use this for initialization
	void Start () {
    // A stored 1 shows low water; any other value, or none, shows high water.
    ShadowSetting(!(PlayerPrefs.GetInt("ShadowEffect", 0) == 1));
	}

  void ShadowSetting(bool state) {
    if (highWater != null) {
      highWater.SetActive(state);
    }
    if (lowWater != null) {
      lowWater.SetActive(!state);
    }
  }
}

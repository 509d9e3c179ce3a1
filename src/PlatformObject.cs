/*
 * Holds a scene object with Android and iOS flags, both true by default.
 */
using UnityEngine;

[System.Serializable]
public class PlatformObject {

    public GameObject target;
    public bool Android = true;
    public bool iOS = true;
}

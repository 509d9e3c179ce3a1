/*
 * Holds one reward row's container, icon and count label.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CouponItemUI {
	public GameObject group;
	public Image icon;
	public Text count;
}

/*
 * Describes a redeemable coupon: Init asks GameManager whether the serial is still usable, and
 * RecieveItem grants each listed reward once and records the serial in PlayerPrefs.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;

[Serializable]
public class CouponInfo 
{
	public string serial;
	public List<CouponItemInfo> items;

	public bool isAvailable = false;

	public void Init()
	{
		// Without a GameManager the coupon counts as available.
		if (GameManager.Instance != null)
		{
			isAvailable = GameManager.Instance.CheckCoupon(serial);
		}
		else
		{
			isAvailable = true;
		}
	}

	/// <summary>
	/// Nothing is granted unless the coupon is available and a GameManager exists; reward types
	/// other than Coin and Animal are skipped.
	/// </summary>
	public void RecieveItem()
	{
		if (isAvailable && GameManager.Instance != null)
		{
			for (int i = 0; i < items.Count; i++)
			{
				switch (items[i].rewardItem)
				{
					case ItemType.Coin:
					{
						GameManager.Instance.AddCoin(items[i].rewardValue);
					}break;

					case ItemType.Animal:
					{
						AnimalData newAnimal = GameManager.Instance.GetAnimalData(items[i].rewardValue);
						if (newAnimal != null)
						{
							newAnimal.BuyAnimal();
						}
					}break;
				}
			}

			// Used serials build up as a comma-terminated list, e.g. "A1," plus serial "B2"
			// becomes "A1,B2,".
			string usedCouponString = PlayerPrefs.GetString("UsedCoupon", string.Empty);
			usedCouponString += serial + ",";
			PlayerPrefs.SetString("UsedCoupon", usedCouponString);
			PlayerPrefs.Save();

			// Clearing the flag stops a second call on this object from granting the rewards
			// again.
			isAvailable = false;
		}
	}
}

[Serializable]
public class CouponItemInfo 
{
	public ItemType rewardItem;
	public int rewardValue;

	/// <summary>
	/// The format gets the item label as {0} and rewardValue as {1}; e.g. "{0} x{1}" for a Coin
	/// reward of 100 gives "GOLD x100".
	/// </summary>
	public string ToString(string format)
	{
		string item = string.Empty;
		switch (rewardItem)
		{
			case ItemType.Coin:
			{
				item = "GOLD";
			} break;

			case ItemType.Animal:
			{
				if (GameManager.Instance != null)
				{
					AnimalData sAnimalData = GameManager.Instance.GetAnimalData(rewardValue);
					if (sAnimalData != null)
					{
						item = Localization.Instance.Get(sAnimalData.nameCode);
					}
					else
					{
						item = "ANIMAL";
					}
				}
				else
				{
					item = "ANIMAL";
				}
			} break;

			default:
			{
				item = "UNKOWN";
			} break;
		}

		return string.Format(format, item, rewardValue);
	}
}

/*
 * Takes a typed serial, looks it up among the configured coupons and hands the match to the result
 * UI, which clears the input field through a callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CouponUI : MonoBehaviour
{
	public UnityEngine.UI.InputField inputField;
	public CouponResultUI resultUI;
	public List<CouponInfo> coupons;

	private string serialCode = string.Empty;

	/// <summary>
	/// Stores the entered text and submits it at once.
	/// </summary>
	public void InputCoupon(string result)
	{
		serialCode = result;
		Submit();
	}

	public void Submit()
	{
		// 쿠폰번호 입력 여부 체크
		if (!string.IsNullOrEmpty(serialCode))
		{
			// 유효여부 체크	
			CheckCoupon(serialCode);
		}
		else
		{
			Debug.Log("Empty <color=#ff0000>Serial Number</color>");
		}
	}

	public void CheckCoupon(string serial)
	{
		if (coupons != null)
		{
			// Find yields null when no serial matches, and that null is still passed to
			// resultUI.Show.
			CouponInfo couponInfo = coupons.Find(coupon =>
			{
				return coupon.serial.Equals(serial);
			});

			if (resultUI != null)
			{
				resultUI.Show(couponInfo, () => 
				{
					if (inputField != null)
					{
						inputField.text = string.Empty;
					}
				});
			}
		}
	}
}

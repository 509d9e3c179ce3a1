// Stand-in for the remote-config ad weights (RemoteAdPercentageChecker): in place of the list the
// remote-config server would send, adList is set in the inspector, one entry per ad provider in
// the order of AdsManager's interstitial list. Not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RemoteAdPercentageChecker : MonoBehaviour
{
	[Serializable]
	public class AdPercentage
	{
		/// <summary>
		/// The provider's weight, in percent of all entries.
		/// </summary>
		public int Percentage;
	}

	public List<AdPercentage> adList = new List<AdPercentage>();
}

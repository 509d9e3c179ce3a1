// Stand-in for the GalberioLibs billing plug-in's SKU: a store product's ids, one per store, set
// in the inspector. Written from the callers, not the vendor's code.
using System;
using UnityEngine;

namespace GalberioLibs
{
	[Serializable]
	public class SKU
	{
		public string apple = string.Empty;
		public string google = string.Empty;

		/// <summary>
		/// The id in the store of the platform the game runs on.
		/// </summary>
		public string getSKU()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer ? apple : google;
		}
	}
}

// Stand-in for the GalberioLibs plug-in's Util: device facts and the native services it reaches.
// Android TV is detected from the environment variable DEVICE_TV=1, the locale is the current
// culture, and local notifications and sharing are logged. Not the vendor's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace GalberioLibs
{
	public static class Util
	{
		private static readonly Dictionary<int, string> pendingNotifications = new Dictionary<int, string>();

		/// <summary>
		/// The iOS major version, 0 on any other platform.
		/// </summary>
		public static int iOSVersion
		{
			get
			{
				if (Application.platform != RuntimePlatform.IPhonePlayer)
				{
					return 0;
				}
				return Environment.OSVersion.Version.Major;
			}
		}

		public static bool DetectAndroidTV()
		{
			return Environment.GetEnvironmentVariable("DEVICE_TV") == "1";
		}

		public static LocaleInfo GetCurrentLocale()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			if (string.IsNullOrEmpty(culture.Name))
			{
				// The invariant culture names neither a language nor a country.
				return new LocaleInfo(string.Empty, string.Empty);
			}
			string country = string.Empty;
			try
			{
				country = new RegionInfo(culture.Name).TwoLetterISORegionName;
			}
			catch (ArgumentException)
			{
				// A neutral culture such as "ja" has no region.
			}
			return new LocaleInfo(culture.TwoLetterISOLanguageName, country);
		}

		/// <summary>
		/// Schedules local notification id to show after delaySeconds, replacing one pending with
		/// the same id.
		/// </summary>
		public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
		{
			DateTime at = DateTime.Now.AddSeconds(delaySeconds);
			pendingNotifications[id] = title;
			Debug.Log(string.Format("Util: notification {0} \"{1}\" / \"{2}\" scheduled for {3:yyyy-MM-dd HH:mm:ss} (sound {4}, vibrate {5}, lights {6})",
				id, title, message, at, sound, vibrate, lights));
		}

		public static void CancelNotification(int id)
		{
			if (pendingNotifications.Remove(id))
			{
				Debug.Log("Util: notification " + id + " cancelled");
			}
			else
			{
				Debug.Log("Util: no notification " + id + " to cancel");
			}
		}

		/// <summary>
		/// Opens the system share sheet with the message and the image file.
		/// </summary>
		public static void SharedData(string message, string imagePath)
		{
			Debug.Log("Util: share \"" + message + "\" with " + imagePath + (File.Exists(imagePath) ? "" : " (missing)"));
		}
	}
}

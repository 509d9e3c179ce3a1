// Stand-in for the Nex8 tracking SDK's native side (Nex8Tracking.Internal.Native ITracking, the
// Android bridge AndroidTracking, and Nex8Tracking.Internal.Serialize IJsonSerializer) that
// src/Nex8Tracking/Nex8.cs calls. No Nex8 server here: each event is logged to stdout, and after
// OptOutTracking events are dropped. Not the vendor's code.
using System;
using UnityEngine;

namespace Nex8Tracking.Internal.Serialize
{
	public interface IJsonSerializer
	{
		string ToJsonString();
	}
}

namespace Nex8Tracking.Internal.Native
{
	public interface ITracking
	{
		void InitializeTracker(string sdkKey);
		void SetTrackingMode(int trackingMode);
		void OpenedApp();
		void OptOutTracking();
		void GetOptOutUrl(Action<string> callback);
		void StartSession();
		void EndSession();
		void DisplayedItems(string jsonString);
		void AddedToShippingCart(string jsonString);
		void BoughtItems(string jsonString);
		void RegisteredMember(string jsonString);
		void LoggedIn(string jsonString);
	}
}

namespace Nex8Tracking.Internal.Native.Android
{
	public class AndroidTracking : ITracking
	{
		private bool isOptedOut = false;

		private void Track(string eventName)
		{
			Debug.Log("Nex8: " + eventName + (isOptedOut ? " (dropped, opted out)" : ""));
		}

		public void InitializeTracker(string sdkKey)
		{
			Debug.Log("Nex8: tracker initialized with key " + sdkKey);
		}

		public void SetTrackingMode(int trackingMode)
		{
			Debug.Log("Nex8: tracking mode " + (trackingMode == 1 ? "Debug" : "Release"));
		}

		public void OpenedApp()
		{
			Track("OpenedApp");
		}

		public void OptOutTracking()
		{
			isOptedOut = true;
			Debug.Log("Nex8: opted out of tracking");
		}

		/// <summary>
		/// The opt-out page is on the Nex8 server, which is not here: no URL comes back.
		/// </summary>
		public void GetOptOutUrl(Action<string> callback)
		{
			Debug.Log("Nex8: no opt-out URL (no Nex8 server)");
		}

		public void StartSession()
		{
			Track("StartSession");
		}

		public void EndSession()
		{
			Track("EndSession");
		}

		public void DisplayedItems(string jsonString)
		{
			Track("DisplayedItems " + jsonString);
		}

		public void AddedToShippingCart(string jsonString)
		{
			Track("AddedToShippingCart " + jsonString);
		}

		public void BoughtItems(string jsonString)
		{
			Track("BoughtItems " + jsonString);
		}

		public void RegisteredMember(string jsonString)
		{
			Track("RegisteredMember " + jsonString);
		}

		public void LoggedIn(string jsonString)
		{
			Track("LoggedIn " + jsonString);
		}
	}
}

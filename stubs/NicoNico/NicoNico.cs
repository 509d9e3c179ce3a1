// Stand-in for the niconico recording and live-streaming plug-in (NicoNico, NicoNicoPublisher):
// no niconico service here, so sign-in always succeeds as one local user, recording and
// publishing are states, and each view opens and closes at once (logged). Events, in order:
//   Authenticate                        -> FinishedAuthentication(user)
//   ShowPublishView (signed in)         -> ReadyForPublishing(publisher), WillCloseView
//   Publisher.StartPublishing           -> StartedPublishing, StartedRecording (a live broadcast
//                                          records);  StopPublishing -> StoppedPublishing, StoppedRecording
//   StartRecording -> StartedRecording;  StopRecording -> StoppedRecording
//   ShowPublishMenu, ShowUploadView, ShowPortalView -> WillCloseView
// Nothing here pauses a broadcast, so PausedPublishing never fires. Not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NicoNico
{
	public enum VideoCategory
	{
		GAME,
	}

	public class User
	{
		public User(string nickname)
		{
			Nickname = nickname;
		}

		public string Nickname { get; private set; }
	}

	private static NicoNico sharedInstance;

	public event Action<User> FinishedAuthentication;
	public event Action<NicoNicoPublisher> ReadyForPublishing;
	public event Action StartedPublishing;
	public event Action PausedPublishing;
	public event Action StoppedPublishing;
	public event Action StartedRecording;
	public event Action StoppedRecording;
	public event Action WillCloseView;

	public static NicoNico SharedInstance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = new NicoNico();
			}
			return sharedInstance;
		}
	}

	/// <summary>
	/// The signed-in user, null when signed out.
	/// </summary>
	public User CurrentUser { get; private set; }

	/// <summary>
	/// The broadcast set up in the publish view, null until one is.
	/// </summary>
	public NicoNicoPublisher Publisher { get; private set; }

	public bool IsRecording { get; private set; }

	public bool HasRecordedMovie { get; private set; }

	public void Authenticate()
	{
		if (CurrentUser == null)
		{
			CurrentUser = new User("Player");
			Debug.Log("NicoNico: signed in as " + CurrentUser.Nickname);
		}
		if (FinishedAuthentication != null)
		{
			FinishedAuthentication(CurrentUser);
		}
	}

	public void DestroySession()
	{
		if (Publisher != null)
		{
			Publisher.StopPublishing();
			Publisher = null;
		}
		CurrentUser = null;
		Debug.Log("NicoNico: signed out");
	}

	public void StartRecording()
	{
		if (IsRecording)
		{
			return;
		}
		IsRecording = true;
		Debug.Log("NicoNico: recording started");
		if (StartedRecording != null)
		{
			StartedRecording();
		}
	}

	public void StopRecording()
	{
		if (IsRecording == false)
		{
			return;
		}
		IsRecording = false;
		HasRecordedMovie = true;
		Debug.Log("NicoNico: recording stopped, movie kept");
		if (StoppedRecording != null)
		{
			StoppedRecording();
		}
	}

	/// <summary>
	/// The view that sets up a broadcast; a signed-in user gets a publisher ready to go live.
	/// </summary>
	public void ShowPublishView(string title, string description, List<string> tags)
	{
		if (CurrentUser == null)
		{
			Debug.Log("NicoNico: publish view needs sign-in, closed");
		}
		else
		{
			if (Publisher == null)
			{
				Publisher = new NicoNicoPublisher(this);
			}
			Debug.Log("NicoNico: broadcast \"" + title + "\" set up (" + description + ", tags " + JoinTags(tags) + ")");
			if (ReadyForPublishing != null)
			{
				ReadyForPublishing(Publisher);
			}
		}
		CloseView();
	}

	public void ShowPublishMenu()
	{
		Debug.Log("NicoNico: publish menu shown and closed (" + (Publisher != null && Publisher.IsPublishing ? "live" : "not live") + ")");
		CloseView();
	}

	public void ShowUploadView(VideoCategory category, string title, string description, string thumbnailPath, List<string> tags)
	{
		if (CurrentUser == null)
		{
			Debug.Log("NicoNico: upload view needs sign-in, closed");
		}
		else if (HasRecordedMovie == false)
		{
			Debug.Log("NicoNico: no recorded movie to upload, closed");
		}
		else
		{
			Debug.Log("NicoNico: movie \"" + title + "\" uploaded in " + category + " (" + description + ", tags " + JoinTags(tags) + ")");
		}
		CloseView();
	}

	public void ShowPortalView(string url, string title, string description, List<string> tags)
	{
		Debug.Log("NicoNico: portal view shown and closed" + (string.IsNullOrEmpty(url) ? "" : " (" + url + ")"));
		CloseView();
	}

	internal void PublishingChanged(bool started)
	{
		Action handler = started ? StartedPublishing : StoppedPublishing;
		if (handler != null)
		{
			handler();
		}
		if (started)
		{
			StartRecording();
		}
		else
		{
			StopRecording();
		}
	}

	private void CloseView()
	{
		if (WillCloseView != null)
		{
			WillCloseView();
		}
	}

	private static string JoinTags(List<string> tags)
	{
		return tags == null ? "none" : "[" + string.Join(", ", tags) + "]";
	}
}

public class NicoNicoPublisher
{
	private readonly NicoNico owner;

	internal NicoNicoPublisher(NicoNico owner)
	{
		this.owner = owner;
	}

	public bool IsPublishing { get; private set; }

	public bool IsPaused { get; private set; }

	public void StartPublishing()
	{
		if (IsPublishing)
		{
			return;
		}
		IsPublishing = true;
		IsPaused = false;
		Debug.Log("NicoNico: live broadcast started");
		owner.PublishingChanged(true);
	}

	public void StopPublishing()
	{
		if (IsPublishing == false)
		{
			return;
		}
		IsPublishing = false;
		IsPaused = false;
		Debug.Log("NicoNico: live broadcast stopped");
		owner.PublishingChanged(false);
	}
}

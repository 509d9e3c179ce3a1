/*
 * Shows a recording indicator and a live indicator that follow NicoNico recording and publishing.
 * Awake subscribes to the shared NicoNico events, Start sets each indicator from the current
 * state, and the handlers switch the indicators as events arrive.
 */
using UnityEngine;

public class EveryplayHUD : MonoBehaviour 
{
	public GameObject recObject;
	public GameObject liveObject;

	private NicoNico niconico;
	private MyNicoNico myNiconico;

	/// <summary>
	/// Subscribing here and removing in OnDestroy keeps the handlers attached even while the object
	/// is disabled.
	/// </summary>
	void Awake()
	{
		if (niconico == null)
		{
			niconico = NicoNico.SharedInstance;
		}

		if (niconico != null)
		{
			niconico.StartedRecording += HandleRecordingStarted;
			niconico.StoppedRecording += HandleRecordingStopped;
			
			niconico.StartedPublishing += OnStartedPublishing;
			niconico.PausedPublishing += OnPausedPublishing;
			niconico.StoppedPublishing += OnStoppedPublishing;
		}
	}

	void Start()
	{
		if (myNiconico == null)
		{
			myNiconico = MyNicoNico.Instance;
		}

		// Initial state: the recording indicator reads NicoNico directly, the live one reads
		// MyNicoNico; a missing source hides the indicator.
		if (recObject != null)
		{
			if (niconico != null)
			{
				recObject.SetActive(niconico.IsRecording);
			}
			else
			{
				recObject.SetActive(false);
			}
		}

		if (liveObject != null)
		{
			if (myNiconico != null)
			{
				liveObject.SetActive(myNiconico.IsPublishing());
			}
			else
			{
				liveObject.SetActive(false);
			}
		}
	}

	void OnDestroy()
	{
		if (niconico != null)
		{
			niconico.StartedRecording -= HandleRecordingStarted;
			niconico.StoppedRecording -= HandleRecordingStopped;
			
			niconico.StartedPublishing -= OnStartedPublishing;
			niconico.PausedPublishing -= OnPausedPublishing;
			niconico.StoppedPublishing -= OnStoppedPublishing;
		}
	}

	private void HandleRecordingStarted() 
	{
		if (recObject != null) 
		{
			recObject.SetActive(true);
		}
	}
	
	private void HandleRecordingStopped() 
	{
		if (recObject != null) 
		{
			recObject.SetActive(false);
		}
	}

	void OnStartedPublishing()
	{
		if (liveObject != null)
		{
			liveObject.SetActive(true);
		}
	}

	/// <summary>
	/// Pausing and stopping both hide the live indicator; only a start shows it again.
	/// </summary>
	void OnPausedPublishing()
	{
		if (liveObject != null)
		{
			liveObject.SetActive(false);
		}
	}

	void OnStoppedPublishing()
	{
		if (liveObject != null)
		{
			liveObject.SetActive(false);
		}
	}
}

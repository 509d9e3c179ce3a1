/*
 * Menu for NicoNico login, recording, publishing, uploading and auto-record. Show reads the saved
 * auto-record choice, refreshes every button, and activates the object; activation subscribes to
 * NicoNico events, and each event refreshes the controls through InitPublish. Close runs the
 * stored callback once and deactivates, which removes the subscriptions.
 */
using UnityEngine;
using System;

public class EveryplayMenuUI : MonoBehaviour 
{
	public GameObject loginPopup;
	public GameObject portalButton;

	[Header("Publishing Params")]
	public UnityEngine.UI.Image publishImage;
	public Sprite publishStart;
	public Sprite publishStop;
	public UnityEngine.UI.Text publishText;
	public string createPublish;
	public string publishMenu;

	[Header("Recording Params")]
	public GameObject recButton;
	public GameObject uploadButton;
	public UnityEngine.UI.Toggle autoRecordToggle;

	/// <summary>
	/// Follows OnEnable and OnDisable and gates the Escape key in Update.
	/// </summary>
	public bool IsEnable { get; private set; }

	private Action closeCallback;

	/// <summary>
	/// Guard so Close acts only once per Show; Show resets it.
	/// </summary>
	private bool isAction = false;

	private bool isAutoRecord = false;

	private MyNicoNico niconico;

	/// <summary>
	/// Handlers are attached only while the menu is active and removed in OnDisable.
	/// </summary>
	void OnEnable()
	{
		IsEnable = true;

		if (niconico == null)
		{
			niconico = MyNicoNico.Instance;
		}

		NicoNico.SharedInstance.FinishedAuthentication += HandleFinishedAuthentication;

		NicoNico.SharedInstance.ReadyForPublishing += OnReadyForPublishing;
		NicoNico.SharedInstance.StartedPublishing += OnStartedPublishing;
		NicoNico.SharedInstance.PausedPublishing += OnPausedPublishing;
		NicoNico.SharedInstance.StoppedPublishing += OnStoppedPublishing;

		NicoNico.SharedInstance.StartedRecording += HandleStartedRecording;
		NicoNico.SharedInstance.StoppedRecording += HandleStoppedRecording;

		NicoNico.SharedInstance.WillCloseView += HandleWillCloseView;
	}

	void OnDisable()
	{
		IsEnable = false;

		NicoNico.SharedInstance.FinishedAuthentication -= HandleFinishedAuthentication;

		NicoNico.SharedInstance.ReadyForPublishing -= OnReadyForPublishing;
		NicoNico.SharedInstance.StartedPublishing -= OnStartedPublishing;
		NicoNico.SharedInstance.PausedPublishing -= OnPausedPublishing;
		NicoNico.SharedInstance.StoppedPublishing -= OnStoppedPublishing;

		NicoNico.SharedInstance.StartedRecording -= HandleStartedRecording;
		NicoNico.SharedInstance.StoppedRecording -= HandleStoppedRecording;

		NicoNico.SharedInstance.WillCloseView -= HandleWillCloseView;
	}

	void Update()
	{
		if (IsEnable && Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
	}

	public void Show(Action callback = null)
	{
		isAction = false;

		closeCallback = callback;

		if (niconico == null)
		{
			niconico = MyNicoNico.Instance;
		}

		// Auto-record is on only when the stored value is exactly 1.
		isAutoRecord = PlayerPrefs.GetInt("AutoRecord", 0) == 1;
		if (autoRecordToggle != null)
		{
			autoRecordToggle.isOn = isAutoRecord;
		}

		InitPublish();

		if (loginPopup != null)
		{
			loginPopup.SetActive(!niconico.IsAuthenticate());
		}

		if (portalButton != null)
		{
			// The portal and record buttons are shown only on iPhone; elsewhere the record button
			// is driven by InitPublish.
			portalButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
		}

		if (recButton != null)
		{
			recButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
		}

		gameObject.SetActive(true);
	}

	public void Close()
	{
		if (isAction) return;
		isAction = true;

		// The callback is cleared after running so it fires at most once.
		if (closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Refreshes controls: the sprite follows recording, the localized label follows publishing,
	/// and the upload button appears when a video exists.
	/// </summary>
	void InitPublish()
	{
		if (niconico != null)
		{
			if (!niconico.IsRecoding())
			{
				if (publishImage != null)
				{
					publishImage.sprite = publishStart;
				}
			}
			else
			{
				if (publishImage != null)
				{
					publishImage.sprite = publishStop;
				}
			}
			
			if (!niconico.IsPublishing())
			{
				if (publishText != null)
				{
					publishText.text = Localization.Instance.Get(createPublish);
				}
			}
			else
			{
				if (publishText != null)
				{
					publishText.text = Localization.Instance.Get(publishMenu);
				}
			}

			if (recButton != null)
			{
				// On iPhone the record button keeps the visibility set in Show.
				if (Application.platform != RuntimePlatform.IPhonePlayer)
				{
					recButton.SetActive(niconico.IsPublishing());
				}
			}

			if (uploadButton != null)
			{
				uploadButton.SetActive(niconico.IsHasVideo());
			}
		}
	}

	public void Authenticate()
	{	// Login or Logout
		if (niconico != null)
		{
			if (!niconico.IsAuthenticate())
			{
				niconico.Authenticate();
			}
			else
			{
				niconico.Logout();
			}
		}
	}
	
	/// <summary>
	/// Outside publishing it toggles recording; during publishing the recording state decides
	/// whether publishing starts or stops, and the controls are then refreshed.
	/// </summary>
	public void Recoding()
	{
		if (niconico != null)
		{
			if (!niconico.IsPublishing())
			{
				if (!niconico.IsRecoding())
				{
					niconico.StartRecord();
				}
				else
				{
					niconico.StopRecord();
				}
			}
			else
			{
				if (!niconico.IsRecoding())
				{
					niconico.StartPublish();
				}
				else
				{
					niconico.StopPublish();
				}
			}
		}

		InitPublish();	
	}

	public void ShowPublishMenu()
	{
		if (niconico != null)
		{
			niconico.ShowPublishMenu();
		}
	}

	public void UploadVideo()
	{
		if (niconico != null)
		{
			niconico.UploadVideo();
		}
	}

	public void ShowPortal()
	{
		if (niconico != null)
		{
			niconico.ShowNicoNico();
		}
	}

	/// <summary>
	/// Saves 1 or 0 under the key Show reads.
	/// </summary>
	public void AutoRecord(bool isAuto)
	{
		PlayerPrefs.SetInt("AutoRecord", isAuto ? 1 : 0);
		PlayerPrefs.Save();
	}

	void HandleFinishedAuthentication(NicoNico.User user)
	{
		if (loginPopup != null)
		{
			loginPopup.SetActive(!niconico.IsAuthenticate());
		}
	}

	/// <summary>
	/// Publishing starts as soon as the publisher reports ready.
	/// </summary>
	void OnReadyForPublishing(NicoNicoPublisher publisher) 
	{
		publisher.StartPublishing();
	}

	void OnStartedPublishing()
	{
		InitPublish();
	}

	void OnPausedPublishing()
	{
		InitPublish();
	}

	void OnStoppedPublishing()
	{	
		InitPublish();
	}

	/// <summary>
	/// Ending a recording refreshes the controls and starts the upload at once.
	/// </summary>
	void HandleStoppedRecording()
	{
		InitPublish();

		UploadVideo();
	}

	void HandleStartedRecording()
	{
		InitPublish();
	}

	/// <summary>
	/// When the NicoNico view closes, the login popup and controls are rechecked.
	/// </summary>
	void HandleWillCloseView()
	{
		if (loginPopup != null)
		{
			loginPopup.SetActive(!niconico.IsAuthenticate());
		}
		
		InitPublish();
	}
}

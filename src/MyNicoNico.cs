/*
 * Wraps the NicoNico plugin's shared instance in a singleton that persists across scenes, and UI
 * code calls it for login, live publishing, recording and upload. Start subscribes to the plugin's
 * events, and OnDestroy removes the same handlers so a destroyed copy leaves no callbacks behind.
 * A cached currentUser decides whether Authenticate and Logout act. Init, IsAuthenticate, Logout
 * and the FinishedAuthentication event refresh that cache. Publishing runs in two steps:
 * ShowPublishMenu opens the publish view, and once the plugin reports a ready publisher,
 * OnReadyForPublishing starts the broadcast at once.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MyNicoNico : MonoBehaviour
{
	/// <summary>
	/// Cached signed-in user, where null means not authenticated. It can go stale, so
	/// IsAuthenticate re-reads it from the plugin.
	/// </summary>
	NicoNico.User currentUser;
	public string title = "クリッフィージャンプの放送";
	public string description = "話題のジャンプゲーム「クリッフィージャンプ」を実況⽣放送！";
	public List<string> tags = new List<string>();

	//static変数インスタンス
	private static MyNicoNico instance = null;
	public static MyNicoNico Instance {
		get{ return instance; }
	}
	
	// Use this for initialization
	void Awake ()
	{
		// The first instance becomes the singleton and survives scene loads. A later copy destroys
		// its own GameObject and returns before DontDestroyOnLoad.
		if(instance == null) {
			instance = this;
		} else if(instance != this) {
			Destroy(gameObject);
			return;
		} 
		DontDestroyOnLoad(gameObject);
	}
	
	void Start ()
	{
		NicoNico.SharedInstance.FinishedAuthentication += OnFinishedAuthentication;
		NicoNico.SharedInstance.ReadyForPublishing += OnReadyForPublishing;
		NicoNico.SharedInstance.StartedPublishing += OnStartedPublishing;
		NicoNico.SharedInstance.PausedPublishing += OnPausedPublishing;
		NicoNico.SharedInstance.StoppedPublishing += OnStoppedPublishing;

		Init();
	}

	void OnDestroy()
	{
		NicoNico.SharedInstance.FinishedAuthentication -= OnFinishedAuthentication;
		NicoNico.SharedInstance.ReadyForPublishing -= OnReadyForPublishing;
		NicoNico.SharedInstance.StartedPublishing -= OnStartedPublishing;
		NicoNico.SharedInstance.PausedPublishing -= OnPausedPublishing;
		NicoNico.SharedInstance.StoppedPublishing -= OnStoppedPublishing;
	}

	public void Init()
	{
		currentUser = NicoNico.SharedInstance.CurrentUser;
	}

	public void Authenticate()
	{
		// Skips the login flow when a user is already cached.
		if(currentUser == null) {
			NicoNico.SharedInstance.Authenticate();
		}
	}

	public void Logout() {
		if(currentUser != null) {
			NicoNico.SharedInstance.DestroySession();
			// Re-read after ending the session so the cache matches the plugin's current state.
			currentUser = NicoNico.SharedInstance.CurrentUser;
		}
	}

	public void StartPublish()
	{
		NicoNicoPublisher publisher = NicoNico.SharedInstance.Publisher;
		
		if(publisher != null) {
			NicoNico.SharedInstance.Publisher.StartPublishing();
		}
	}

	public void StopPublish()
	{
		if(IsPublishing()) {
			NicoNico.SharedInstance.Publisher.StopPublishing();
		}
	}

	public void ShowPublishMenu()
	{
		// While live, the in-broadcast menu is shown. Otherwise the publish setup view gets the
		// broadcast title, description and tags.
		if(IsPublishing()) {
			NicoNico.SharedInstance.ShowPublishMenu();
		} else {
			NicoNico.SharedInstance.ShowPublishView(title, description, tags);
		}
	}

	public void StartRecord()
	{
		NicoNico.SharedInstance.StartRecording();
	}

	public void StopRecord()
	{
		NicoNico.SharedInstance.StopRecording();
	}

	public void UploadVideo()
	{
		NicoNico.SharedInstance.ShowUploadView(NicoNico.VideoCategory.GAME, "クリッフィージャンプ", "話題のジャンプゲーム「クリッフィージャンプ」", null, tags);
	}

	public void ShowNicoNico()
	{
		NicoNico.SharedInstance.ShowPortalView(null, title, description, tags);
	}

	public bool IsAuthenticate()
	{
		currentUser = NicoNico.SharedInstance.CurrentUser;
		if(currentUser != null) {
			return true;
		}
		return false;
	}

	public bool IsPublishing()
	{
		NicoNicoPublisher publisher = NicoNico.SharedInstance.Publisher;
		if(publisher != null) {
			return publisher.IsPublishing;
		}
		return false;
	}

	public bool IsPausePublishing()
	{
		NicoNicoPublisher publisher = NicoNico.SharedInstance.Publisher;
		if(publisher != null) {
			return publisher.IsPaused;
		}
		return false;
	}

	public bool IsRecoding()
	{
		return NicoNico.SharedInstance.IsRecording;
	}

	public bool IsHasVideo()
	{
		return NicoNico.SharedInstance.HasRecordedMovie;
	}

	void OnFinishedAuthentication(NicoNico.User user) {
		currentUser = user;
	}
	
	void OnReadyForPublishing(NicoNicoPublisher publisher) {
		// Starts the broadcast as soon as the plugin hands over a ready publisher, with no further
		// user step.
		publisher.StartPublishing();
	}

	void OnStartedPublishing() {
	}

	void OnPausedPublishing() {
	}

	void OnStoppedPublishing() {
	}
}

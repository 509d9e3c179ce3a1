/*
 * Renders a camera into an off-screen texture after a delay and crops it to a vertically centred
 * 16:9 band. Except on TV, it writes the result as a PNG in the persistent data path. It then puts
 * the texture into the RawImages and runs the callback. InitCapture schedules Capture, which
 * starts the CaptureStart coroutine. The given objects are toggled for the shot and restored
 * after.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CaptureResult : MonoBehaviour {
	public Camera captureCamera;
	public RawImage[] captureImage;

	private float width;
	private float height;

	private GameObject[] hideObject;
	private GameObject[] showObject;
	private System.Action captureCallback;

	void OnDestroy() {
		captureCamera = null;
		captureImage = null;
		hideObject = null;
		showObject = null;


		if(capture != null) {
			DestroyImmediate(capture);
			capture = null;
		}
	}

	public void InitCapture(float delay, int _width, GameObject[] _hideObject = null, GameObject[] _showObject = null, System.Action callback = null) {
		width = _width;
		// Keeps the screen's aspect at the chosen width: width 1080 on a 1920×1080 screen gives
		// 607.5.
		height = _width * ((float)Screen.height / Screen.width);
		Debug.Log(height);

		// CaptureStart builds a texture only while capture is null, so the old one is discarded
		// here to force a new shot.
		if(capture != null) {
			DestroyImmediate(capture);
			capture = null;
		}

		captureCallback = callback;
		hideObject = _hideObject;
		showObject = _showObject;

		Invoke("Capture", delay);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	Texture2D capture;
	public Texture2D getCapture {
		get {
			return capture;
		}
	}

	public void Capture() {
		StartCoroutine("CaptureStart");
	}

	IEnumerator CaptureStart() {
		// Waits until the current frame has finished rendering before toggling objects and
		// capturing.
		yield return new WaitForEndOfFrame();

		// disable ui
		if(hideObject != null) {
			for(int i=0; i<hideObject.Length; i++) {
				hideObject[i].SetActive(false);
			}
		}
		if(showObject != null) {
			for(int i=0; i<showObject.Length; i++) {
				showObject[i].SetActive(true);
			}
		}

		if(capture == null) {
			// Output is cropped to 16:9; a fractional height is rounded up to the next whole pixel.
			float convertHeight = width * 9.0f / 16.0f;
			if(convertHeight - (int)convertHeight > 0) {
				convertHeight = (int)convertHeight + 1;
			}

			Debug.Log(convertHeight + " -> " + (height - convertHeight));

			capture = new Texture2D((int)width, (int)convertHeight, TextureFormat.RGB24, false);

			if(captureCamera != null) {
				// The render uses the full screen-aspect height. The band read below starts at
				// (height - band) / 2: height 750 with a band of 563 starts at 93.5.
				RenderTexture rt = new RenderTexture((int)width, (int)height, 24);
				captureCamera.targetTexture = rt;
				captureCamera.Render();
				RenderTexture.active = rt;

				if((int)(height - convertHeight) > 0) {
					capture.ReadPixels(new Rect(0, (height-convertHeight) * 0.5f, width, convertHeight), 0, 0);
				} else {
					capture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
				}
				capture.Apply();

				if(GameManager.Instance != null && !GameManager.Instance.isTV){
					byte[] screenshot = capture.EncodeToPNG();
					System.IO.File.WriteAllBytes(string.Format("{0}/Screenshot.png", Application.persistentDataPath), screenshot);
					screenshot = null;
				}

				// The camera target and active render texture are released before the temporary
				// texture is destroyed.
				captureCamera.targetTexture = null;
				RenderTexture.active = null;
				DestroyImmediate(rt);
				rt = null;
				
				System.GC.Collect();
			}
		}

		if(hideObject != null) {
			for(int i=0; i<hideObject.Length; i++) {
				hideObject[i].SetActive(true);
			}
		}

		if(showObject != null) {
			for(int i=0; i<showObject.Length; i++) {
				showObject[i].SetActive(false);
			}
		}

		if(capture != null) {
			if(captureImage != null) {
				for(int i=0; i<captureImage.Length; i++) {
					captureImage[i].texture = capture;
					captureImage[i].SetNativeSize();
				}
			}
		}

		if(this.captureCallback != null) {
			captureCallback.Invoke();
		}
	}
}

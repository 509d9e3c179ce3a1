/*
 * Fits the game view to a 16:9 aspect in one of two ways chosen in Awake. In Cut mode every
 * camera's viewport is shrunk and centred, and two copies of m_objBackScissor become child cameras
 * that fill the bars on either side. In FOV mode the main camera's field of view is widened by how
 * far the screen departs from 16:9, and None leaves the cameras untouched.
 */
using UnityEngine;

public class CameraSetting : MonoBehaviour
{
	public enum				RatioType
	{
		None = 0,
		Cut,
		FOV,
	}

	public GameObject		m_objBackScissor;
	public RatioType		ratioType = RatioType.FOV;

	private CameraSide		side_first;
	private CameraSide		side_second;

	/// <summary>
	/// Fallback baseline; in FOV mode Awake replaces it with the main camera's own value, and
	/// FixedResolution always widens from this stored angle, so repeated calls do not compound.
	/// </summary>
	float					originFOV = 20f;

	void Awake()
	{
		switch( ratioType )
		{
		case RatioType.Cut:
			UpdateResolution();
			break;

		case RatioType.FOV:
			{
				originFOV = Camera.main.fieldOfView;
				
				FixedResolution();
			}
			break;
		}
	}


	public void UpdateResolution()
	{
		Camera[] cameras = Camera.allCameras;

		float ratio_x = Screen.width / 16f;
		float ratio_y = Screen.height / 9f;

		// Example for 2400x1080: ratio_x is 150 and ratio_y is 120, so wPer = 15 / 150 = 0.1; each
		// camera's x becomes 0.1 + x * 0.8, its width is scaled by 0.8, and each bar is 0.1 wide.
		// Rects are scaled from their current values, so a second call narrows them again.
		if (ratio_x > ratio_y)
		{
			float wPer = (ratio_x - ratio_y) * 0.5f;
			wPer = wPer / ratio_x;

			foreach (Camera item in cameras)
			{
				item.rect = new Rect(((Screen.width * wPer) / Screen.width) + (item.rect.x * (1.0f - (2.0f * wPer))), item.rect.y, item.rect.width * (1 - (2.0f * wPer)), item.rect.height);
			}

			if( m_objBackScissor != null )
			{
				GameObject first = Instantiate(m_objBackScissor) as GameObject;
				first.camera.rect = new Rect(0, 0, (Screen.width * wPer) / Screen.width, 1);
				first.transform.parent = transform;
				
				side_first = first.GetComponent<CameraSide>();
				if( side_first != null )
				{
					// Codes 2 and 3 mark the left and right bars; the tall-screen branch below
					// passes 0 and 1 for the bottom and top bars.
					side_first.Init(2);
				}
				
				GameObject second = Instantiate(m_objBackScissor) as GameObject;
				second.camera.rect = new Rect((Screen.width - (Screen.width * wPer)) / Screen.width, 0, (Screen.width * wPer) / Screen.width, 1);
				second.transform.parent = transform;
				
				side_second = second.GetComponent<CameraSide>();
				if( side_second != null )
				{
					side_second.Init(3);
				}
			}
		}
		else if (ratio_x < ratio_y)
		{
			float wPer = (ratio_y - ratio_x) * 0.5f;
			wPer = wPer / ratio_y;

			foreach (Camera item in cameras)
			{
				item.rect = new Rect(item.rect.x, (Screen.height * wPer) / Screen.height + (item.rect.y * (1.0f - (2.0f * wPer))), item.rect.width, item.rect.height * (1 - (2.0f * wPer)));
			}

			if( m_objBackScissor != null )
			{
				GameObject first = Instantiate(m_objBackScissor) as GameObject;
				first.camera.rect = new Rect(0, 0, 1, (Screen.height * wPer) / Screen.height);
				first.transform.parent = transform;
				
				side_first = first.GetComponent<CameraSide>();
				if( side_first != null )
				{
					side_first.Init(0);
				}
				
				GameObject second = Instantiate(m_objBackScissor) as GameObject;
				second.camera.rect = new Rect(0, (Screen.height - (Screen.height * wPer)) / Screen.height, 1, (Screen.height * wPer) / Screen.height);
				second.transform.parent = transform;
				
				side_second = second.GetComponent<CameraSide>();
				if( side_second != null )
				{
					side_second.Init(1);
				}
			}
		}
	}


	public void FixedResolution()
	{
		float ratio = 1.7777778f;
		float screenRatio = (float)Screen.width / Screen.height;
		float newRatio = 1f;

		if (ratio < screenRatio)
		{
			newRatio = ratio / screenRatio;
		}
		else if (ratio > screenRatio)
		{
			newRatio = screenRatio / ratio;
		}
		
		Debug.Log("New Ratio : " + newRatio);
		
		// Example: 2400x1080 gives screenRatio 2.22 and newRatio 0.8, so an original 20 degrees
		// becomes 24; an exact 16:9 screen keeps newRatio at 1 and the angle unchanged.
		Camera.main.fieldOfView = originFOV + (originFOV * (1 - newRatio));
	}
}

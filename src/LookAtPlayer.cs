/*
 * Turns the object each frame to face the player. The player comes from StageManager when one
 * exists, otherwise from InfiniteManager, and the lookup is retried every frame until found. With
 * smooth on it slerps toward the target; otherwise it snaps.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour {
  private GameObject player;
  public float damping = 6.0f;
  public bool smooth = true;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    if (player == null)
    {
      if (StageManager.Instance != null)
      {
        player = StageManager.Instance.GetPlayer();
      }
      else if (InfiniteManager.Instance != null)
      {
        player = InfiniteManager.Instance.GetPlayer();
      }
    }

    if (player != null)
    {
      if (smooth)
      {
        // Look at and dampen the rotation
        var rotation = Quaternion.LookRotation(player.transform.position - transform.position);
        // At 60 fps with damping 6, t is 0.1, so each frame closes a tenth of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
      }
      else
      {
        transform.LookAt(player.transform);
      }
    }
	}
}

/*
 * Spawns and activates a copy of deadParticle at the given position and hands it to the optional
 * callback. When no particle is set, the callback receives null, so it runs in either case.
 */
using UnityEngine;
using VirtualViewport;
using System;

public class DeadZone : MonoBehaviour
{

  public GameObject deadParticle;
  public bool isWater = false;

  public void ShowDead(Vector3 position, Action<GameObject> callback = null)
  {
    if (deadParticle != null)
    {
      var effect = (GameObject)Instantiate(deadParticle, position, Quaternion.identity);
      
      effect.SetActive(true);
      if (callback != null)
      {
        callback(effect);
      }
    }
    else
    {
      if (callback != null)
      {
        callback(null);
      }
    }
  }
}

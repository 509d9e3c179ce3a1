/*
 * Moves and rotates the object onto a randomly chosen anchor transform, offset by positionAmount,
 * and remembers which index it picked.
 */
using UnityEngine;

public class RandomTransform : MonoBehaviour {

  public Transform[] transforms;
  public Vector3 positionAmount = Vector3.zero;
  private int prevIndex = -1;

  /// <summary>
  /// 変更
  /// </summary>
  public void ChangeTransform()
  {
    if (transforms != null && transforms.Length > 0)
    {
      //何も無い所が選ばれる確率があるので
      prevIndex = MyUtils.RandomNumber(0, transforms.Length , prevIndex);
      this.transform.position = transforms[prevIndex].position + positionAmount;
      this.transform.rotation = transforms[prevIndex].rotation;
    
    }
  }
}

/*
 * A star pickup: when a Player-tagged collider enters, it spawns the optional particle effect,
 * hides itself and adds to StageManager's star count.
 */
using UnityEngine;

public class StarInfo : MonoBehaviour {

    public GameObject particle;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            if (particle != null)
            {
                Instantiate(particle, transform.position, Quaternion.identity);
            }
            gameObject.SetActive(false);

            StageManager.Instance.AddStar();
        }
    }
}

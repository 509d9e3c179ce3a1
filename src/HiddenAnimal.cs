/*
 * A collectible animal placed in a level. It is hidden in infinite mode or once the animal is
 * owned. Otherwise a touch by the Player-tagged object passes its index to StageManager.GetHidden
 * and deactivates it.
 */
using UnityEngine;

public class HiddenAnimal : MonoBehaviour
{
    public int animalIndex;
    private AnimalData animalData;

    void Start()
    {
        if (InfiniteManager.Instance != null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (GameManager.Instance != null)
        {
            animalData = GameManager.Instance.GetAnimalData(animalIndex);
        }

        if (animalData != null)
            gameObject.SetActive(!animalData.hasAnimal());
    }

    /// <summary>
    /// Stops the pickup from being reported twice when the trigger and collision callbacks both
    /// fire.
    /// </summary>
    bool isTrigger;

    void OnTriggerEnter(Collider other)
    {
        // A trigger touch gives the animal as a collision does.
        if (!isTrigger && other.tag.Equals("Player"))
        {
            isTrigger = true;

            StageManager.Instance.GetHidden(animalIndex);
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (!isTrigger)
        {
            // Scans the contact points and stops at the first one whose other collider is tagged
            // Player.
            foreach (ContactPoint contact in col.contacts)
            {
                if (contact.otherCollider.tag.Equals("Player"))
                {
                    isTrigger = true;

                    StageManager.Instance.GetHidden(animalIndex);
                    gameObject.SetActive(false);

                    break;
                }
            }
        }
    }
}

/*
 * Reveals the hidden stage. It tells StageManager and reports a HiddenFlower quest check when a
 * QuestManager exists. It then hides this object and spawns an active copy of the particle at its
 * position.
 */
using UnityEngine;

public class HiddenStage : MonoBehaviour
{
    public GameObject particle;

    public void ShowHidden()
    {
        StageManager.Instance.HiddenStage();

        if (QuestManager.Instance != null)
            QuestManager.Instance.QuestCheck(eQuestType.HiddenFlower, 0, 0);

        gameObject.SetActive(false);

        if (particle != null)
        {
            GameObject g = (GameObject)Instantiate(particle, transform.position, Quaternion.identity);
            g.SetActive(true);
        }
    }
}

/*
 * Gives a coin a variant by index from the normal or double table and shows its mesh. An index
 * past the end of the chosen table destroys the coin instead. When a "Player"-tagged collider
 * touches a coin with a variant, the coin spawns the particle, hides itself, passes its value to
 * GameManager.AddCoin and reports it to coin quests.
 */
using UnityEngine;

public class CoinInfo : MonoBehaviour {

	public MeshFilter meshFilter;
  public CoinDetail[] coins;
  public CoinDetail[] coinsDouble;
  public GameObject particle;
  private CoinDetail coinDetail;
  private bool isInfinite = false;

  public void ChangeCoin(int index, bool _isInfinite,bool isDouble = false)
  {
    isInfinite = _isInfinite;
    // Both coins and meshFilter must be assigned, even for the double table; otherwise the coin
    // keeps its previous variant.
    if (coins != null && meshFilter != null)
    {
      if (isDouble && coinsDouble != null)
      {
        if (coinsDouble.Length > index)
        {
          coinDetail = coinsDouble[index];
        }
        else
        {
          Destroy(this.gameObject);
          return;
        }
      }
      else
      {
        if (coins.Length > index)
        {
          coinDetail = coins[index];
        }
        else
        {
          Destroy(this.gameObject);
          return;
        }
      }

      if (coinDetail != null)
      {
        meshFilter.sharedMesh = coinDetail.coinMesh;
      }
    }
  }

	void OnTriggerEnter(Collider other)
  {
    // A coin never given a variant ignores contact.
    if (coinDetail != null)
    {
      if (other.tag.Equals("Player"))
      {
        if (particle != null)
        {
          Instantiate(particle, this.transform.position, Quaternion.identity);
        }
        this.gameObject.SetActive(false);

        //カウント
        GameManager.Instance.AddCoin(coinDetail.coinValue);
        if (QuestManager.Instance != null)
        {
          // Stage play counts toward quests only outside preview; infinite mode reports stage 0
          // regardless of preview.
          if (!isInfinite && !StageManager.Instance.isPreview)
          {
            QuestManager.Instance.QuestCheck(eQuestType.Coin, StageManager.Instance.currentStage, coinDetail.coinValue);
          }
          else if (isInfinite)
          {
            QuestManager.Instance.QuestCheck(eQuestType.Coin, 0, coinDetail.coinValue);
          }
        }
      }
    }
	}
}

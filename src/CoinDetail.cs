/*
 * Pairs a coin's displayed mesh with the value it adds when collected.
 */
using UnityEngine;

[System.Serializable]
public class CoinDetail {
  public Mesh coinMesh;
  public int coinValue = 1;
}

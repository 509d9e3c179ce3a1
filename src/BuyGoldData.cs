/*
 * One gold pack: its display name, its gold amount and its store SKU.
 */
using UnityEngine;

[System.Serializable]
public class BuyGoldData
{
    public string name;
    public int value;
    public GalberioLibs.SKU iapSKU;
}

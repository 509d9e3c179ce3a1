/*
 * Holds one animal's inspector setup and ownership status, mirroring the status between an
 * encrypted in-memory value in MD5Value and a PlayerPrefs integer, both keyed "animal_" plus the
 * name. A status above zero counts as owned.
 */
using UnityEngine;

[System.Serializable]
public class AnimalData
{
    public string name;
    public string nameCode;
    public bool isNoGacha = false;
    public GameObject prefab;
    public GameObject preview;
    public Sprite icon;
    public int status;
    public GalberioLibs.SKU iapSKU;

    public bool isAndroid = true;
    public bool isIOS = true;

    /// <summary>
    /// Seeds MD5Value from PlayerPrefs, falling back to current. This must run before hasAnimal,
    /// which reads only MD5Value, where an unseeded name reads 0 and so counts as not owned.
    /// </summary>
    public void Init(int current = 0)
    {
        //현재 상태 체크
        status = MD5Value.Instance.SetInt(string.Format("animal_{0}", name),PlayerPrefs.GetInt(string.Format("animal_{0}", name),current));
    }

    public void ResetStatus(int current = 0)
    {
        status = MD5Value.Instance.SetInt(string.Format("animal_{0}", name), current);
        SaveStatus();
    }

    public bool hasAnimal()
    {
        status = MD5Value.Instance.GetInt(string.Format("animal_{0}", name));
        return status > 0;
    }

    public void BuyAnimal()
    {
        status = MD5Value.Instance.SetInt(string.Format("animal_{0}", name),1);
        SaveStatus();
    }

    public void SaveStatus()
    {
        status = MD5Value.Instance.GetInt(string.Format("animal_{0}", name));
        PlayerPrefs.SetInt("animal_" + name, status);
        PlayerPrefs.Save();
    }
}

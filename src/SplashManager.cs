using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalberioLibs;

[System.Serializable]
public class SplashSubObject
{
    public GameObject splashObject;
    public string[] countryCode;
}

[System.Serializable]
public class SplashInfo
{
    public GameObject splashObject;
    public SplashSubObject[] subObjects;
    public float showTime;
    public Color background;


    private ColorChanger color;
    private List<ColorChanger> subColors;
    private bool isShow;

    public void Show()
    {
        isShow = true;

        if (splashObject != null)
        {
            if (color == null)
            {
                color = splashObject.GetComponent(typeof(ColorChanger)) as ColorChanger;
            }

            splashObject.SetActive(true);

            if (subObjects != null && subObjects.Length > 0)
            {
                subColors = new List<ColorChanger>();

                for (int i = 0; i < subObjects.Length; i++)
                {
                    if (subObjects[i].splashObject == null)
                    {
                        continue;
                    }

                    bool state = false;
                    if (subObjects[i].countryCode.Length == 0)
                    {
                        state = true;
                    }
                    else
                    {
                        LocaleInfo locale = Util.GetCurrentLocale();
                        if (locale != null)
                        {
                            for (int k = 0; k < subObjects[i].countryCode.Length; k++)
                            {
                                if (subObjects[i].countryCode[k] == locale.CountryCode)
                                {
                                    state = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (state)
                    {
                        subObjects[i].splashObject.SetActive(true);

                        ColorChanger splashColor = subObjects[i].splashObject.GetComponent(typeof(ColorChanger)) as ColorChanger;
                        if (splashColor != null)
                        {
                            subColors.Add(splashColor);
                        }
                    }
                }
            }
        }
    }

    public void Hide()
    {
        if (splashObject != null)
        {
            if (color != null)
            {
                color.Reverse();

                if (subColors != null)
                {
                    for (int i = 0; i < subColors.Count; i++)
                    {
                        if (subColors[i] != null)
                        {
                            subColors[i].Reverse();
                        }
                    }
                }
            }
            else
            {
                splashObject.SetActive(false);

                if(subObjects != null)
                {
                    for (int i = 0; i < subObjects.Length; i++)
                    {
                        if(subObjects[i].splashObject != null)
                        {
                            subObjects[i].splashObject.SetActive(false);
                        }
                    }
                }
            }
        }

        isShow = false;
    }

    public void HideObject()
    {
        if (splashObject != null)
        {
            splashObject.SetActive(false);
        }
    }

    public bool IsComplete
    {
        get
        {
            if (splashObject != null)
            {
                if (color != null)
                {
                    return color.IsComplete();
                }
                else
                {
                    return (isShow == splashObject.activeSelf ? true : false);
                }
            }

            return true;
        }
    }
}

public class SplashManager : MonoBehaviour
{
    public Camera mainCamera;

    public List<SplashInfo> splashsAOS;
    public List<SplashInfo> splashsIOS;

    private List<SplashInfo> splashs;

    public float moveDelay = 0.5f;

    private IEnumerator Start()
    {
        if(mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        while (GameManager.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

#if UNITY_EDITOR || UNITY_ANDROID
        splashs = splashsAOS;
#elif UNITY_IOS
        splashs = splashsIOS;
#endif

        if (splashs != null)
        {
            for (int i = 0; i < splashs.Count; i++)
            {
                if(mainCamera != null)
                {
                    mainCamera.backgroundColor = splashs[i].background;
                }

                splashs[i].Show();

                while (!splashs[i].IsComplete)
                {
                    yield return new WaitForEndOfFrame();
                }

                yield return new WaitForSeconds(splashs[i].showTime);

                splashs[i].Hide();

                while (!splashs[i].IsComplete)
                {
                    yield return new WaitForEndOfFrame();
                }

                splashs[i].HideObject();
            }
        }

        yield return new WaitForSeconds(moveDelay);

        GameManager.Instance.Init();

        yield return null;
    }
	
}

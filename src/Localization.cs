/*
 * Holds the per-language string tables and the current selection as a scene singleton. Start picks
 * the base code in the editor, otherwise the index saved under the SetLanguage preference or, on
 * first run, the device locale. Each selection is saved and then raises localizingAction so
 * subscribed text and buttons refresh. Get resolves a key against the selected table, and
 * ExportData and ImportData move both lists to and from JSON text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using LitJson;

public class Localization : MonoBehaviour
{
	public static Localization Instance;

	public List<LocalizeInfo> localizeList;
	public List<string> localizeCode;
	public Action localizingAction;
	public string baseLanguageCode = "en";

	private LocalizeInfo selectLanguage;
	public int selectedIndex;
	
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			// A second instance destroys its whole GameObject, leaving the first one as Instance.
			Destroy(gameObject);
		}
	}
	
	void Start()
	{
		if (Application.isEditor)
		{
			SetLanguage(baseLanguageCode);
		}
		else
		{
			string language = GalberioLibs.Util.GetCurrentLocale().ToString();

			if (!PlayerPrefs.HasKey("SetLanguage"))
			{
				SetLanguage(language);
			}
			else
			{
				// The saved value is a list index, so reordering localizeList changes which
				// language it restores.
				SetLanguage(PlayerPrefs.GetInt("SetLanguage", 0));
			}
		}
	}

	public void SetLanguage(int index)
	{
		if (localizeList != null && localizeList.Count > index)
		{
			selectLanguage = localizeList[index];

			if (selectLanguage != null)
			{
				selectedIndex = localizeList.IndexOf(selectLanguage);
			}
			else
			{
				// A null entry at that index falls back to the first language.
				selectLanguage = localizeList[0];
				selectedIndex = 0;
			}


            PlayerPrefs.SetInt("SetLanguage", selectedIndex);
            PlayerPrefs.Save();

			if (localizingAction != null)
			{
				localizingAction();
			}
		}
	}

	public void SetLanguage(string code)
	{
		if (localizeList != null && localizeList.Count > 0)
		{
			// Matches when the given code contains an entry's languageCode, so a locale such as
			// ko_KR selects an entry coded ko; the first match in list order wins, and no match
			// falls back to index 0.
			selectLanguage = localizeList.Find(a => code.Contains(a.languageCode));

			if (selectLanguage != null)
			{
				selectedIndex = localizeList.IndexOf(selectLanguage);
			}
			else
			{
				selectLanguage = localizeList[0];
				selectedIndex = 0;
			}

            PlayerPrefs.SetInt("SetLanguage", selectedIndex);
            PlayerPrefs.Save();
            
            if (localizingAction != null)
			{
				localizingAction();
			}
		}
	}

	public string GetSelectLanguage()
	{
		if (selectLanguage != null)
		{
			return selectLanguage.languageCode;
		}
		else
		{
			return baseLanguageCode;
		}
	}

	public string Get(string code)
	{
		if (selectLanguage != null)
		{
			LocalizeContent find = selectLanguage.localizeContent.Find(a => a.code.Equals(code));

			if (find != null)
			{
				// Stored text holds the two characters backslash and n, which become real line
				// breaks; an unknown key is returned as is after the same conversion.
				return find.content.Replace("\\n" , "\n");
			}
		}

		return code.Replace("\\n" , "\n");
	}


	public Font GetFont()
	{
		if (selectLanguage != null)
		{
			return selectLanguage.font;
		}

		return null;
	}


	public void ExportData()
    {
        string code = string.Empty;
        string lanInfo = string.Empty;

        if (localizeCode != null)
        {
            // Each list becomes a JSON string and those strings are wrapped again in LocalizeData,
            // so the file is JSON containing JSON.
            code = JsonMapper.ToJson(localizeCode);
        }

        if (localizeList != null)
        {
            lanInfo = JsonMapper.ToJson(localizeList);
        }
        LocalizeData data = new LocalizeData();
		data.code = code;
		data.localize = lanInfo;

        string jsonStr = JsonMapper.ToJson(data);
        
        string path = "Assets/Resources/Language/";

        System.IO.Directory.CreateDirectory(path);
        
        // The file is named by the current time to the second, so each export writes a new file.
        System.IO.File.WriteAllText(string.Format("{0}{1}.txt", path, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")), jsonStr);
    }

    public void ImportData(TextAsset textData)
    {
        if (textData != null)
        {
            // Only lists with non-empty JSON are replaced, and the selection is not redone, so
            // selectLanguage keeps pointing at the previous entry until SetLanguage is called.
            LocalizeData data = JsonMapper.ToObject<LocalizeData>(textData.text);

            if (data != null)
            {
                if (!string.IsNullOrEmpty(data.code))
                {
                    localizeCode = JsonMapper.ToObject<List<string>>(data.code);
                }

                if (!string.IsNullOrEmpty(data.localize))
                {
                    localizeList = JsonMapper.ToObject<List<LocalizeInfo>>(data.localize);
                }
            }
        }
    }
}

[Serializable]
public class LocalizeInfo
{
    public string languageName;
    public string languageCode;
	public Font font;
    public List<LocalizeContent> localizeContent;
}

[Serializable]
public class LocalizeImage
{
    public string languageCode;
    public Sprite sprite;
    public Sprite spriteIOS;
}

[Serializable]
public class LocalizeMesh
{
    public string languageCode;
    public Mesh mesh;
    public Mesh meshIOS;
}

[Serializable]
public class LocalizeContent
{
	public string code;
	public string content;
}

[Serializable]
public class LocalizeData
{
	public string code;
	public string localize;
}

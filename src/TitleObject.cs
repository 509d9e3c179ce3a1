/*
 * Swaps this object's mesh for the variant that matches the selected language. It listens to
 * Localization's localizingAction while enabled and applies once in Start. The first entry whose
 * languageCode matches wins. On iPhone, meshIOS is preferred when it is set. If no entry matches,
 * the lookup is retried with baseLanguageCode, and if that also fails the current mesh stays as it
 * is.
 */
using UnityEngine;

public class TitleObject : MonoBehaviour {
    public LocalizeMesh[] localizeMesh;

    private MeshFilter meshFilter;

    /// <summary>
    /// OnEnable runs before Start, so the event can fire before meshFilter is cached; for that case
    /// LanguageUpdate fetches the MeshFilter itself.
    /// </summary>
    private void OnEnable() {
        if (Localization.Instance != null) {
            Localization.Instance.localizingAction += LanguageUpdate;
        }
    }

    private void OnDisable() {
        if (Localization.Instance != null) {
            Localization.Instance.localizingAction -= LanguageUpdate;
        }
    }

	// Use this for initialization
	void Start () {
        meshFilter = GetComponent<MeshFilter>();
        LanguageUpdate();
	}

    private void LanguageUpdate() {
        if (meshFilter == null) {
            meshFilter = GetComponent<MeshFilter>();
        }

        if (meshFilter != null) {
            string language = Localization.Instance.GetSelectLanguage();
            bool isSet = false;
            if (localizeMesh != null) {
                for (int i = 0; i < localizeMesh.Length; i++) {
                    if (localizeMesh[i].languageCode == language) {
                        // On iOS, an entry without a meshIOS falls back to its shared mesh.
                        if (Application.platform == RuntimePlatform.IPhonePlayer) {
                            if (localizeMesh[i].meshIOS != null) {
                                meshFilter.mesh = localizeMesh[i].meshIOS;
                            } else {
                                meshFilter.mesh = localizeMesh[i].mesh;
                            }
                        } else {
                            meshFilter.mesh = localizeMesh[i].mesh;
                        }
                        isSet = true;
                        break;
                    }
                }

                // isSet is only true after a matching entry was applied, so this fallback pass
                // runs only when the selected language has no entry.
                if (!isSet) {
                    language = Localization.Instance.baseLanguageCode;
                    for (int i = 0; i < localizeMesh.Length; i++) {
                        if (localizeMesh[i].languageCode == language) {
                            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                                if (localizeMesh[i].meshIOS != null) {
                                    meshFilter.mesh = localizeMesh[i].meshIOS;
                                } else {
                                    meshFilter.mesh = localizeMesh[i].mesh;
                                }
                            } else {
                                meshFilter.mesh = localizeMesh[i].mesh;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }
}

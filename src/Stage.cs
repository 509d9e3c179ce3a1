/// <summary>
/// A serializable stage entry that adds nothing to the background fields.
/// </summary>
[System.Serializable]
public class Stage : BackgroundInfo {
}

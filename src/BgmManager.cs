using UnityEngine;

public class BgmManager : MonoBehaviour
{
    string bgmSaveKey = "bgm";

    // The BGM setting is on unless it was saved off.
    public bool IsBgmAbailable()
    {
        return PlayerPrefs.GetInt(bgmSaveKey, 1) == 1;
    }
}

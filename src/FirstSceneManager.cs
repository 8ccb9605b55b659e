/*
 * Sends the first launch of each bundle version to the push scene and later launches to the
 * default scene, remembering the launch in PlayerPrefs under a key suffixed with the version.
 */
using UnityEngine;

public class FirstSceneManager : MonoBehaviour
{

    private const string INIT_BOOT_SAVE_KEY = "INIT_BOOT_SAVE_KEY";

    void Start()
    {
        var saveKey = INIT_BOOT_SAVE_KEY + Define.BUNDLE_VERSION;
        if (PlayerPrefs.GetInt(saveKey, 0) == 0)
        {
            PlayerPrefs.SetInt(saveKey, 1);
            PlayerPrefs.Save();
            UnityEngine.Application.LoadLevel("push");
        }
        else
        {
            UnityEngine.Application.LoadLevel("default");
        }

    }


}

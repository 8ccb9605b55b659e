/*
 * Fetches a JSON list of notices for the current language and shows at most one per check: the
 * first entry with a non-null id that PlayerPrefs does not yet mark as shown. Showing a notice
 * marks it, so each id is shown only once while PlayerPrefs keeps the key. The callback gets true
 * when a notice was shown and false otherwise, including after fetch or parse failures. The
 * instance is created on first access on its own GameObject that survives scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;

public class ServerNotice : MonoBehaviour
{

    static ServerNotice _instance;
    public static ServerNotice Instance
    {
        get
        {
            if (_instance == null)
            {
                
                _instance = new GameObject("ServerNotice").AddComponent<ServerNotice>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    public void CheckServerNotice(Action<bool> callback)
    {
        Debug.Log("CheckServerNotice");
        StartCoroutine(GetJson((serverNoticeData[] dataList)=>{


            Debug.Log(dataList.ToString());
            foreach(serverNoticeData data in dataList){
            Debug.Log(data.text);
            if(data.id == null) { continue; }

            if(GetServerNoticeResult(data) == false)
            {
                DispServerNotice(data);
                callback(true);
                // Returns from the lambda only, ending the loop after the first unseen notice.
                return;
            }
            }

            callback(false);






        }));
    }

    void DispServerNotice(serverNoticeData data)
    {
        ServerNoticeDialog.Show(data);
        SetServerNoticeResult(data);
    }

    bool GetServerNoticeResult(serverNoticeData data)
    {
        return (PlayerPrefs.GetInt(GetServerNoticeResultSaveKey(data), 0) == 1);
    }
    void SetServerNoticeResult(serverNoticeData data)
    {
        PlayerPrefs.SetInt(GetServerNoticeResultSaveKey(data), 1);
        PlayerPrefs.Save();
    }
    string GetServerNoticeResultSaveKey(serverNoticeData data)
    {
        // Example: id "12" uses the key serverNoticeResult_12.
        return "serverNoticeResult_" + data.id;
    }

    IEnumerator GetJson(Action<serverNoticeData[]> callback)
    {
        // Adds the language name as a lang parameter after the shared query string.
        string serverNoticeUrl = Define.SERVER_NOTICE_URL + "&lang=" + StringMasterManager.Instance.GetCurrentLangName();
        WWW www = new WWW(serverNoticeUrl);
        yield return www;
        // Network errors, non-JSON replies and JSON that is not a list of notices (an error object)
        // all become an empty list, so the callback always runs.
        if (www.error == null && IsJson(www.text))
        {
            serverNoticeData[] dataList;
            try { dataList = JsonMapper.ToObject<serverNoticeData[]>(www.text); }
            catch (Exception e) { Debug.Log(e.Message); dataList = new serverNoticeData[0]; }
            callback(dataList);
        }
        else
        {
            Debug.Log(www.error);
            callback(new serverNoticeData[0]);
        }
    }

    // 文字列がJSON形式かどうか
    private bool IsJson(string input)
    {
        input = input.Trim();
        // Checks only the outer brackets of the trimmed text; malformed content inside still
        // reaches the try block above.
        return input.StartsWith("{") && input.EndsWith("}") || input.StartsWith("[") && input.EndsWith("]");
    }




}

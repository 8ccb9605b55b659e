/*
 * Holds app-wide settings as static fields and builds the server and store URLs from them by
 * string concatenation. Static field initializers run in declaration order, so each URL takes the
 * APP_ID, OS_NAME and BUNDLE_VERSION values declared above it. Moving a field below a line that
 * uses it would leave null in the joined string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Define : MonoBehaviour
{

   
    public static bool DEBUG_MODE = false;
    public static string BUNDLE_VERSION = "1.0";
    public static string APP_ID = "inko";
    public static bool IS_JP_ONLY = false;

    public static string IOS_STORE_ID = "YOUR_IOS_STORE_ID";
    
    public static string UNITYADS_ID = "";
    public static string IMOBILE_DIALOG_PERTNER_ID="YOUR_IMOBILE_PARTNER_ID";
    public static string IMOBILE_DIALOG_MEDIA_ID="YOUR_IMOBILE_MEDIA_ID";
    public static string IMOBILE_DIALOG_SPOT_ID="YOUR_IMOBILE_SPOT_ID";
    public static string OS_NAME = "android";
    public static string SERVER_NOTICE_ROOT_URL = "http://myappnotice.dorsatix.example/";
    /// <summary>
    /// Shared query string added to every server URL, e.g.
    /// "?appid=inko&amp;osname=android&amp;version=1.0".
    /// </summary>
    public static string DEFAULT_SERVAER_PARAM = "?appid=" + APP_ID + "&osname=" + OS_NAME + "&version=" + BUNDLE_VERSION;
    public static string SERVER_NOTICE_URL =  SERVER_NOTICE_ROOT_URL + DEFAULT_SERVAER_PARAM;
    public static string SERVER_ADTYPE_URL = SERVER_NOTICE_ROOT_URL + "adType_index" + DEFAULT_SERVAER_PARAM;
    public static string DATA_TRANSFER_GET_URL = SERVER_NOTICE_ROOT_URL + "dataTransfer_get" + DEFAULT_SERVAER_PARAM;
    public static string DATA_TRANSFER_ADD_URL = SERVER_NOTICE_ROOT_URL + "dataTransfer_add" + DEFAULT_SERVAER_PARAM;
    public static string OTHER_APPS_URL = SERVER_NOTICE_ROOT_URL + "redirect_otherapps" + DEFAULT_SERVAER_PARAM;
    /// <summary>
    /// Chosen once, when the class is first used: a Japanese system language selects the Japanese
    /// regional store path, and any other language selects the default one.
    /// </summary>
    public static string IOS_STORE_URL = (Application.systemLanguage != SystemLanguage.Japanese) ? "https://itunes.apple.com/app/id" + IOS_STORE_ID : "https://itunes.apple.com/jp/app/id" + IOS_STORE_ID;
    public static string AN_STORE_URL = "https://play.google.com/store/apps/details?id=jp.co.garverel." + APP_ID;
    public static string SHARE_URL_TEXT = "[iPhone] " + IOS_STORE_URL + "\n[Android] " + AN_STORE_URL;

}

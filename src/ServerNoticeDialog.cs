/// <summary>
/// Shows a notice's text under the localized notice title, without callback.
/// </summary>
public class ServerNoticeDialog
{
    public static void Show(serverNoticeData data)
    {
        DialogManager.Instance.ShowSubmitDialog(StringMasterManager.Instance.Get("DIALOG_NOTICE_TITLE"), data.text, null);
    }
}

// One entry of the notice server's list: the JSON's fields.
public class serverNoticeData
{
    public string id;
    public string text;
}

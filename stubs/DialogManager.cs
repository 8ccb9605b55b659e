// Stand-in for the native dialog plugin (the device's own dialog UI): it prints each dialog and keeps it open until
// the user presses its button (the start's `ok`), which calls back with true.
using System;
using System.Collections.Generic;

public class DialogManager
{
    public static DialogManager Instance = new DialogManager();
    public List<(string text, Action<bool> callback)> open = new List<(string, Action<bool>)>();
    string label = "OK";

    public void SetLabel(string decideLabel) => label = decideLabel;

    public void ShowSubmitDialog(string title, string message, Action<bool> callback)
    {
        string text = "[" + title + "] " + message + " (" + label + ")";
        Console.WriteLine("dialog: " + text);
        open.Add((text, callback));
    }

    public void Press()
    {
        var dialog = open[open.Count - 1];
        open.RemoveAt(open.Count - 1);
        dialog.callback?.Invoke(true);
    }
}

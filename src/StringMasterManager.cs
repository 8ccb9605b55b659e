/*
 * Serves UI texts by key from one lazily made instance, choosing Japanese when the system language
 * is Japanese and English otherwise, then filling placeholders with Get's arguments.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringMasterManager
{
    static StringMasterManager _instance;
    public static StringMasterManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StringMasterManager();
            }
            return _instance;
        }
    }

    // Each key's text in Japanese, then English.
    Dictionary<string, string[]> texts = new Dictionary<string, string[]>
    {
        { "DEFAULT_NAME", new[] { "インコ", "Inko" } },
        { "UI_DAY", new[] { "{0}日目", "Day {0}" } },
        { "DIALOG_OK", new[] { "OK", "OK" } },
        { "DIALOG_NEW_TITLE", new[] { "インコがやってきた", "A parakeet has come" } },
        { "DIALOG_NEW_BODY", new[] { "名前をつけてあげましょう", "Give it a name." } },
        { "DIALOG_GROW_TITLE", new[] { "{0}が成長しました", "{0} has grown" } },
        { "DIALOG_GROW_BODY", new[] { "前回から{0}大きくなりました", "It grew {0} since last time." } },
        { "DIALOG_DIE_TITLE", new[] { "お別れ", "Farewell" } },
        { "DIALOG_DIE_BODY", new[] { "インコは空腹で旅立ちました。新しいインコを迎えます", "The parakeet left from hunger. A new parakeet comes." } },
        { "DIALOG_NOTICE_TITLE", new[] { "お知らせ", "Notice" } },
    };

    public string Get(string key, params object[] args)
    {
        // A key that is not in the table throws KeyNotFoundException.
        string text = texts[key][GetCurrentLangName() == "ja" ? 0 : 1];
        // Get("UI_DAY", 3) gives "Day 3" in English; a text with {0} and no argument throws
        // FormatException.
        return string.Format(text, args);
    }

    public string GetCurrentLangName()
    {
        // Any language other than Japanese gets English.
        return (Application.systemLanguage == SystemLanguage.Japanese) ? "ja" : "en";
    }
}

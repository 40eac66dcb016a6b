/*
 * Holds one localization row: a string id plus one LanguageInfo per language, as
 * LanguageXMLManager.Load builds it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class XMLColumns
{
    public string stringID;
    public List<LanguageInfo> languageInfo = new List<LanguageInfo>();

    public string GetTextFromLanguage(SuportedLanguages lang)
    {
        // First throws if no entry has this language; rows built by Load hold all of them.
        return languageInfo.First(cond=>cond.language == lang).text;
    }
}

public class LanguageInfo
{
    public SuportedLanguages language;
    public string text;

    public LanguageInfo(SuportedLanguages _language, string _text)
    {
        language = _language;
        text = _text;
    }
}

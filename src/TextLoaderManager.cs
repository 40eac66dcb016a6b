/*
 * Static front end for localized text. ReadXML fills LanguageXMLManager.SavedItems,
 * SetCurrentLanguage picks the language, and GetText looks up an id in that language.
 */
using UnityEngine;
using System;

public static class TextLoaderManager
{
    static SuportedLanguages currentLanguage;

    public static void ReadXML(string xmlName = "GameTextXML")
    {
        LanguageXMLManager.Load(xmlName);
    }

    public static SuportedLanguages GetCurrentLanguage()
    {
        return currentLanguage;
    }

    public static void SetCurrentLanguage(SuportedLanguages currentLang)
    {
        currentLanguage = currentLang;
    }

    public static string GetText(string stringId, bool upperCase = true)
    {
        upperCase = true;

        // Linear scan. Before ReadXML runs, SavedItems is empty and every lookup returns null.
        for (int i = 0; i < LanguageXMLManager.SavedItems.Count; i++)
        {
            if (LanguageXMLManager.SavedItems[i].stringID == stringId)
            {
                string textToDisplay = LanguageXMLManager.SavedItems[i].GetTextFromLanguage(currentLanguage);

                // An empty entry does not end the search: a later row with the same id may still
                // match, and if none does the result is null.
                if (textToDisplay != string.Empty)
                {
                    if (upperCase == true)
                    {
                        return textToDisplay.ToUpper();
                    }

                    return textToDisplay;
                }
            }
        }

        return null;
    }
}

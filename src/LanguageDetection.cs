/*
 * Maps Application.systemLanguage to a SuportedLanguages value. French, Spanish, German, Italian
 * and Portuguese each map to their own code, and every other system language falls back to EN.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageDetection : MonoBehaviour
{
    public static SuportedLanguages GetDeviceLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.French)
        {
            return SuportedLanguages.FR;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            return SuportedLanguages.ES;
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            return SuportedLanguages.DE;
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            return SuportedLanguages.IT;
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            return SuportedLanguages.PT;
        }

        // Any language not listed above, Unknown included, ends up here.
        return SuportedLanguages.EN;
    }
}

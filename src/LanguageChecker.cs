/*
 * Keeps TextLoaderManager's current language in step with this component. With autoChangeLanguage
 * on, a timer steps through the SuportedLanguages values. With it off, currentLanguage is pushed
 * every frame, so a change made in the inspector shows at once.
 */
using UnityEngine;

public class LanguageChecker : MonoBehaviour
{
    public TextIds currentTextId;
    public Font font;
    public SuportedLanguages currentLanguage;
    public float cutTextAt = 8.5f;
    public bool cutText = false;
    public bool autoChangeLanguage = true;

    bool cyclingStarted;
    public int speed = 1;
    int languageIndex;

    void Start()
    {
        
    }

    /// <summary>
    /// InvokeRepeating is started once, guarded by 'cyclingStarted'. It first fires after 'speed' seconds and
    /// repeats every 'speed' seconds.
    /// </summary>
    void Update()
    {
        if (autoChangeLanguage == true)
        {
            if (cyclingStarted == false)
            {
                cyclingStarted = true;
                InvokeRepeating("ChangeLanguage", speed, speed);
            }
        }
        else 
        {
            // Runs each frame while auto change is off, so this field overrides any language set
            // elsewhere in the meantime.
            TextLoaderManager.SetCurrentLanguage(currentLanguage);
        }
    }

    void ChangeLanguage()
    {
        languageIndex++;
        // Steps 1 through 13, then wraps to 0, so the first call selects value 1, not 0.
        if (languageIndex > 13)
        {
            languageIndex = 0;
        }
        TextLoaderManager.SetCurrentLanguage((SuportedLanguages)languageIndex);
        currentLanguage = TextLoaderManager.GetCurrentLanguage();

    }
}

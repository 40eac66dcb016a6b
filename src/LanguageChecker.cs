using UnityEngine;

public class LanguageChecker : MonoBehaviour
{
    public TextIds currentTextId;
    public Font font;
    public SuportedLanguages currentLanguage;
    public float cutTextAt = 8.5f;
    public bool cutText = false;
    public bool autoChangeLanguage = true;

    bool auto;
    public int speed = 1;
    int nr;

    void Start()
    {
        
    }

    /// <summary>
    /// InvokeRepeating is started once, guarded by 'auto'. It first fires after 'speed' seconds and
    /// repeats every 'speed' seconds.
    /// </summary>
    void Update()
    {
        if (autoChangeLanguage == true)
        {
            if (auto == false)
            {
                auto = true;
                InvokeRepeating("ChangeLanguage", speed, speed);
            }
        }
        else 
        {
            // In manual mode the inspector language is reapplied every frame.
            TextLoaderManager.SetCurrentLanguage(currentLanguage);
        }
    }

    void ChangeLanguage()
    {
        nr++;
        // Cycles the enum index 1, 2 … 13, 0, 1.
        if ((int)nr > 13)
        {
            nr = 0;
        }
        TextLoaderManager.SetCurrentLanguage((SuportedLanguages)nr);
        currentLanguage = TextLoaderManager.GetCurrentLanguage();

    }
}

/*
 * On Start, writes the localized string for the chosen text id into the Text component on this
 * object. A null lookup result is written as-is, so ToUpper is never called on null.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextLanguage : MonoBehaviour {

    [SerializeField] private TextIds textId;
    [SerializeField] bool upperCase = true;
    void Start () {
        string text = TextLoaderManager.GetText(textId.ToString());

            upperCase = true;
        if (upperCase)
        {
            if (text != null)
            {
                transform.GetComponent<Text>().text = text.ToUpper();
            }
            else
            {
                transform.GetComponent<Text>().text = text;
            }
        }
        else
        {
            transform.GetComponent<Text>().text = text;
        }

    }
}

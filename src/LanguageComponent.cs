/*
 * Fills the attached Text once, in Awake, with the string looked up by the name of textId.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageComponent : MonoBehaviour
{
    public TextIds textId;

    void Awake()
    {
        gameObject.GetComponent<Text>().text = TextLoaderManager.GetText(textId.ToString());
    }
}

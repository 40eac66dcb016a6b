/*
 * On Start, writes the localized string for the chosen text id into the assigned TextMesh.
 */
using UnityEngine;

public class SetTextMeshLanguage : MonoBehaviour {

    [SerializeField] private TextIds textId;
    [SerializeField] private TextMesh text;

    void Start () {
        text.text = TextLoaderManager.GetText(textId.ToString());
    }
}

/*
 * Sets the Start animator trigger on start; LoadNewScene switches to MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroPopup : MonoBehaviour
{
    private void Start()
    {
        transform.GetComponent<Animator>().SetTrigger("Start");
    }

    public void LoadNewScene()
    {
        SceneManager.LoadScene("MainScene");
    }
}

/*
 * Relays error messages to subscribers of a static event, and raises it only when at least one
 * subscriber exists.
 */
using UnityEngine;

public class FbEvents : MonoBehaviour {
    public delegate void ErrorMessage(string message);
    public static event ErrorMessage onErrorMessage;
    public static void errorMessage(string message)
    {
        if (onErrorMessage != null)
        {
            onErrorMessage(message);
        }
    }
}

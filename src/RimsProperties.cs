/*
 * Holds the renderer of a wheel rim for other scripts to use.
 */
using UnityEngine;

public class RimsProperties : MonoBehaviour {

    public Renderer rimRenderer;
}

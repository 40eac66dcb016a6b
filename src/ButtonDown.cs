/*
 * A callback type that gives its handler a single GameObject, the button.
 */
using UnityEngine;

public delegate void ButtonDown(GameObject button);

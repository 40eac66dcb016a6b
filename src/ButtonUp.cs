/*
 * A callback type that gives its handler only the button GameObject.
 */
using UnityEngine;

public delegate void ButtonUp(GameObject button);

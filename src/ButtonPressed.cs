/*
 * A callback type that receives the button GameObject and a Vector2 position.
 */
using UnityEngine;

public delegate void ButtonPressed(GameObject button, Vector2 position);

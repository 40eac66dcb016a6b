/*
 * A callback type that carries the button GameObject and an integer id.
 */
using UnityEngine;

public delegate void ButtonHover(GameObject button, int id);

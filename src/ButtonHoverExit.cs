/*
 * A callback type that receives only the button GameObject and no position.
 */
using UnityEngine;

public delegate void ButtonHoverExit(GameObject button);

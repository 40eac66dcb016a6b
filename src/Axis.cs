/*
 * Serializable pair of left and right transforms plus a traction flag that Unity keeps out of the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Axis
{
    public Transform left;
    public Transform right;
    

    [HideInInspector]
    public bool hasTraction;
}

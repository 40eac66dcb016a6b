/*
 * Serializable group of front, middle and back transforms that Unity can save as one field.
 */
using UnityEngine;
[System.Serializable]
public class CameraPosition
{
    public Transform front;
    public Transform middle;
    public Transform back;
}

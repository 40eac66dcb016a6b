/*
 * Unity component holding inspector-assigned references to a prize image and text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PossibleReward : MonoBehaviour
{
    [SerializeField]
    internal Image prizeImage;
    [SerializeField]
    internal Text prizePossibleValues;
}

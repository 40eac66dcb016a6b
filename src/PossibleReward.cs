using UnityEngine;
using UnityEngine.UI;
using com.rf.client.arcade;

public class PossibleReward : MonoBehaviour
{
    /// <summary>
    /// Unity serializes internal fields only with SerializeField, keeping editor assignments.
    /// </summary>
    [SerializeField]
    internal Image prizeImage;
    [SerializeField]
    internal Text prizePossibleValues;
}

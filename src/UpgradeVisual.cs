/*
 * Serializable visual customization of a car: body, rim and clip colors, plus the rims owned by
 * name and the selected one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UpgradeVisual
{
    public CustomColor bodyColor;
    public CustomColor rimsColor;
    public CustomColor clipsColor;

    public List<string> rimsOwned;
    public string rimsSelected;

    public UpgradeVisual(
        CustomColor _bodyColor,
        CustomColor _rimsColor,
        CustomColor _clipsColor,
        string _rimsDefault
        )
    {
        bodyColor = _bodyColor;
        rimsColor = _rimsColor;
        clipsColor = _clipsColor;

        // The owned list starts with exactly the default rim, which is also the selection.
        rimsOwned = new List<string> ();
        rimsOwned.Add (_rimsDefault);
        rimsSelected = _rimsDefault;
    }
}

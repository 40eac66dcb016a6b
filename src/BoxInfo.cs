/*
 * Serializable data holder pairing a BoxType with an integer tier.
 */
using System;

[Serializable]
public class BoxInfo
{
    public BoxType type;
    public int tier;
}

/*
 * Bundles a prize type, an integer value and a name, all set by the constructor.
 */
using UnityEngine;

public class Prize 
{
    public PrizeType type;
    public int value;
    public string name;

    public Prize(PrizeType _type, int _value, string _name)
	{
        type = _type;
        value = _value;
        name = _name;
    }
}

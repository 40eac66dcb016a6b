/*
 * Pairs a prize type with a minimum and a maximum value, all set by the constructor.
 */
using UnityEngine;

public class BoxContent
{
	public PrizeType prizeType;
	public int minValue;
	public int maxValue;

	public BoxContent(PrizeType _type, int _minValue, int _maxValue)
    {
		prizeType = _type;
		minValue = _minValue;
		maxValue = _maxValue;
	}
}

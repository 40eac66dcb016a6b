/*
 * Serializable data holders for special offers: a car reward with a dollar amount, the offer's
 * price, countdown length and sale figure, and the saved state and tier of the current offer.
 */
using System;
using UnityEngine;

[Serializable]
public class SpecialOfferContent {
	public string carName;
	public int dollars;

	public SpecialOfferContent (string _carName, int _dollars)
	{
		carName = _carName;
		dollars = _dollars;
	}
}

[Serializable]
public class SpecialOfferProperties {
	public SpecialOfferContent content;
	public int price;
	public TimeSpan time;
	public int sale;

	public SpecialOfferProperties (SpecialOfferContent _content, int _price, TimeSpan _time, int _sale)
	{
		content = _content;
		price = _price;
		time = _time;
		sale = _sale;
	}
}

[Serializable]
public class SpecialOfferInfo {
	public SpecialOfferState state;
	public int tier;
}

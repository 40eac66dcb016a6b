/// <summary>
/// A parameterless callback; handlers learn nothing about which offer expired.
/// </summary>
public delegate void SpecialOfferExpire();

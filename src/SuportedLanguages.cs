/// <summary>
/// Each name is matched, in this order, in the text table's column names.
/// </summary>
public enum SuportedLanguages
{
	EN,
	FR,
	ES,
	DE,
	IT,
	PT
}

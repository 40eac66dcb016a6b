/// <summary>
/// Only one named value, LoadingPrefab, which is also the zero default.
/// </summary>
public enum PrefabNames
{
	LoadingPrefab
}

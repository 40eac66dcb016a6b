/// <summary>
/// Four corner anchors, each combining top or bottom with left or right.
/// </summary>
public enum AlignPosition
{
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight
}

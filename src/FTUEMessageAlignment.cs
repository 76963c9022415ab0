/// <summary>
/// Where a tutorial message sits on the screen.
/// </summary>
public enum FTUEMessageAlignment
{
	TopLeft,
	Top,
	TopRight,
	Left,
	Center,
	Right,
	BottomLeft,
	Bottom,
	BottomRight
}

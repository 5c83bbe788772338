/// <summary>
/// Swipe on the 2048 board.
/// </summary>
public enum SwipeDirections
{
	SD_None = 0,
	SD_Up = 1,
	SD_Down = 2,
	SD_Left = 3,
	SD_Right = 4,
}

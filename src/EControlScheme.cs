/// <summary>
/// How the player steers the snake. Saved as a number in the user data.
/// </summary>
public enum EControlScheme
{
	TAP = 0,
	SWIPE = 1
}

// Replacement for UnbiasedTime (a clock the player cannot move): the system clock plus an offset the host or a test may set.
using System;

public class UnbiasedTime
{
	private static UnbiasedTime instance = new UnbiasedTime();

	/// <summary>
	/// Added to the system clock; a host or test moves it to let time pass.
	/// </summary>
	public TimeSpan offset;

	public static UnbiasedTime Instance
	{
		get { return instance; }
	}

	public DateTime Now()
	{
		return DateTime.Now + offset;
	}
}

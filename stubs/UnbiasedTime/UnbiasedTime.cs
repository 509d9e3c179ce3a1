// Stand-in for the UnbiasedTime plug-in, the clock that a user cannot turn forward by changing
// the device time. Here the clock is the machine's: Now is DateTime.Now. Not the vendor's code.
using System;

public class UnbiasedTime
{
	private static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UnbiasedTime();
			}
			return instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now;
	}
}

using System;

/// <summary>Starts the game and reads one command a line (README); the end of input is quit.</summary>
public static class Program
{
	public static int Main()
	{
		Boot.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Commands.Do(line))
			{
				return 0;
			}
		}
		Commands.Do("quit");
		return 0;
	}
}

// The start: does the engine's part of starting the game. The game's own code does the rest.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("The start comes with the engine stand-in's frame loop.");
		return 0;
	}
}

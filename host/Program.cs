using System;

/// <summary>The start: does the engine's part for the game.</summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Console.WriteLine("DuelX host");
	}
}

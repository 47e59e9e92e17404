using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Plays Unity's part: registers the game's scenes, starts the first one, plays frames and takes
	/// typed commands from standard input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Game.Boot();
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.Write(Game.Command(line));
			}
			if (!Engine.QuitRequested)
			{
				Engine.Quit();
			}
		}
	}

	/// <summary>
	/// The host's commands, shared by the console and the tests.
	/// </summary>
	public static class Game
	{
		public static void Boot()
		{
			Engine.Reset();
		}

		/// <summary>
		/// Runs one typed command and returns what it prints.
		/// </summary>
		public static string Command(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return "";
			}
			string arg = words.Length > 1 ? words[1] : null;
			switch (words[0])
			{
				case "frames":
					Engine.Frames(int.Parse(arg, CultureInfo.InvariantCulture));
					return "";
				case "wait":
					Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
					return "";
				case "pause":
					Engine.Pause(true);
					return "";
				case "resume":
					Engine.Pause(false);
					return "";
				case "quit":
					Engine.Quit();
					return "";
				default:
					return "unknown command: " + words[0] + "\n";
			}
		}
	}
}

// The start: plays the part of the Unity player. It builds the scenes in code, loads the one named
// on the command line (Main by default) and runs the frame loop on typed commands.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Main";
		bool editor = false;
		string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "soccer-tactics");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--editor")
			{
				editor = true;
			}
			else if (args[i] == "--prefs" && i + 1 < args.Length)
			{
				prefs = args[++i];
			}
			else
			{
				scene = args[i];
			}
		}
		Commands.Boot(scene, editor, prefs);
		Commands commands = new Commands(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				if (!commands.Execute(line))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
		return 0;
	}
}

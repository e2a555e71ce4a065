// What the tests share: a fresh run of the host on its own prefs folder, its command language,
// and the errors logged during the run (each one a fault).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Run : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly TextWriter savedError = Console.Error;
	public readonly StringWriter output = new StringWriter();
	public readonly Commands commands;
	public readonly string prefs;

	public Run(string scene, bool editor = false, string prefsFolder = null)
	{
		prefs = prefsFolder ?? Path.Combine(Path.GetTempPath(), "soccer-test-" + Guid.NewGuid().ToString("N"));
		Console.SetError(TextWriter.Null); // what the last run's objects say as they go is not this run's
		Engine.Reset();
		Console.SetError(log);
		UnityEngine.Random.InitState(7);
		Commands.Boot(scene, editor, prefs);
		commands = new Commands(output);
	}

	/// <summary>Runs commands, one a line, and returns what they printed.</summary>
	public string Do(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
		{
			commands.Execute(line);
		}
		return output.ToString();
	}

	public string[] Errors
	{
		get
		{
			// an entry runs from its level to the next one, so an exception keeps its stack
			return System.Text.RegularExpressions.Regex.Split(log.ToString(), "\n(?=Log:|Warning:|Error:)")
				.Where(e => e.StartsWith("Error")).ToArray();
		}
	}

	/// <summary>Ends a tactic break as a user does: Done on the attack panel, else the defence's Done.</summary>
	public void EndBreak()
	{
		Do(Engine.Objects().Any(g => g.activeInHierarchy && g.name == "Done") ? "click Done" : "click DefenceDone");
	}

	public static T Find<T>(string name) where T : Component
	{
		return Engine.Objects().Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
	}

	public void Dispose()
	{
		Console.SetError(savedError);
	}
}

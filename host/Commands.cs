// The host's command language: what a user's clicks, keys and pointer would do in the Unity
// player, one command a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Each Execute call splits one line into words and switches on the first; every command that acts
/// on the scene then steps the engine once, so its effect has run before the next line is read.
/// </summary>
public class Commands
{
	readonly TextWriter output;
	/// <summary>
	/// Set false by "down" and true by "drag", then read by "up" to decide whether a click follows;
	/// it lives across Execute calls, so the three must come in that order.
	/// </summary>
	bool dragged;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>Registers the scenes, sets the prefs folder and loads the first scene.</summary>
	public static void Boot(string scene, bool editor, string prefsFolder)
	{
		Engine.Reset();
		Application.isEditor = editor;
		if (prefsFolder != null)
		{
			PlayerPrefs.Folder = prefsFolder;
		}
		SceneManager.RegisterScene("Main", MainScene.Build);
		SceneManager.RegisterScene("soccer", () => SoccerScene.Build());
		SceneManager.RegisterScene("Tutorial", TutorialScene.Build);
		SceneManager.LoadScene(scene);
		// The engine is stepped once after the load, as each input command below does, so the
		// loaded scene has run before the first command.
		Engine.Step();
	}

	/// <summary>Runs one command; false once the user quits.</summary>
	public bool Execute(string line)
	{
		// Runs of spaces or tabs count as one break, so "  click   Done" gives ["click", "Done"];
		// a blank line gives no words and does nothing.
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		switch (words[0])
		{
			case "quit":
				return false;
			case "wait":
				// Number throws on a missing or bad value and nothing here catches it, so "wait"
				// alone reaches the caller as a FormatException.
				Engine.Run(Number(words, 1));
				break;
			case "key":
				KeyCode key;
				// The key name is parsed ignoring case, so "key escape" finds KeyCode.Escape.
				if (words.Length < 2 || !Enum.TryParse(words[1], true, out key))
				{
					output.WriteLine("unknown key");
					break;
				}
				Input.PressKey(key);
				Engine.Step();
				break;
			case "click":
				if (words.Length < 2)
				{
					output.WriteLine("usage: click <object> [<method> [argument]]");
					break;
				}
				// Two words press the object's Button. Three or more call a method, and every word
				// from the fourth on is joined with single spaces into one argument, so "click X
				// SetName Red Team" passes "Red Team".
				if (words.Length == 2)
				{
					Press(words[1]);
				}
				else
				{
					Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
				}
				Engine.Step();
				break;
			case "down":
			case "drag":
			case "up":
				// The two numbers are world x and z on the pitch plane, not screen coordinates.
				Pointer(words[0], Number(words, 1), Number(words, 2));
				Engine.Step();
				break;
			case "type":
				Type(words.Length > 1 ? words[1] : "", string.Join(" ", words.Skip(2)));
				Engine.Step();
				break;
			case "screen":
				Screen();
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same whatever the machine's locale.
	/// </summary>
	static float Number(string[] words, int index)
	{
		float value;
		if (words.Length <= index || !float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			throw new FormatException("a number is missing");
		}
		return value;
	}

	static IEnumerable<GameObject> ActiveObjects()
	{
		return Engine.Objects().Where(g => g.activeInHierarchy);
	}

	void Click(string objectName, string methodName, string argument)
	{
		// Only the first active object with that name is used if several share it.
		GameObject target = ActiveObjects().FirstOrDefault(g => g.name == objectName);
		if (target == null)
		{
			output.WriteLine("no active object named " + objectName);
			return;
		}
		foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
		{
			// Components are tried in order, and the first one with a public instance method of
			// that name and the right parameter count (none or one) wins.
			MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
			if (method == null)
			{
				continue;
			}
			object[] args = argument == null ? null : new[] { Argument(argument, method.GetParameters()[0].ParameterType) };
			try
			{
				method.Invoke(component, args);
			}
			catch (TargetInvocationException e)
			{
				// Only an exception thrown by the method itself is unwrapped and logged. One from
				// Argument, raised while converting, escapes to the caller.
				Debug.LogException(e.InnerException);
			}
			return;
		}
		output.WriteLine("no public method " + methodName + " on " + objectName);
	}

	/// <summary>A press of the object's Button: runs the listeners the code added to it.</summary>
	void Press(string objectName)
	{
		GameObject target = ActiveObjects().FirstOrDefault(g => g.name == objectName);
		UnityEngine.UI.Button button = target != null ? target.GetComponent<UnityEngine.UI.Button>() : null;
		if (button == null)
		{
			output.WriteLine("no active button named " + objectName);
			return;
		}
		// A non-interactable button is skipped without any output.
		if (button.interactable)
		{
			Logged(button.onClick.Invoke);
		}
	}

	/// <summary>Types a text into the InputField on that object, in place of what it held, and ends the edit.</summary>
	void Type(string objectName, string text)
	{
		GameObject target = ActiveObjects().FirstOrDefault(g => g.name == objectName);
		UnityEngine.UI.InputField field = target != null ? target.GetComponent<UnityEngine.UI.InputField>() : null;
		if (field == null)
		{
			output.WriteLine("no active input field named " + objectName);
			return;
		}
		// The text is set before onEndEdit fires, so a listener that reads field.text sees the new
		// value.
		field.text = text;
		Logged(() => field.onEndEdit.Invoke(text));
	}

	/// <summary>Runs an event handler as the engine does: an exception is logged as an error.</summary>
	static void Logged(Action handler)
	{
		try
		{
			handler();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Checks run in order: string as is, enum ignoring case, primitive through ChangeType, then an
	/// object name. An active object is preferred, with an inactive one as fallback. For a
	/// component type the result is that object's GetComponent, which can be null.
	/// </summary>
	static object Argument(string text, Type type)
	{
		if (type == typeof(string))
		{
			return text;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, text, true);
		}
		if (type.IsPrimitive)
		{
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		GameObject named = ActiveObjects().FirstOrDefault(g => g.name == text) ?? Engine.Objects().FirstOrDefault(g => g.name == text);
		if (named == null)
		{
			throw new ArgumentException("no active object named " + text);
		}
		return type == typeof(GameObject) ? (object)named : named.GetComponent(type);
	}

	void Pointer(string phase, float x, float z)
	{
		// The first enabled FieldTriggers found on an active object gets the events.
		FieldTriggers triggers = ActiveObjects().Select(g => g.GetComponent<FieldTriggers>()).FirstOrDefault(t => t != null && t.enabled);
		Camera cam = PitchBuilder.instance != null ? PitchBuilder.instance.cam : null;
		if (triggers == null || cam == null)
		{
			output.WriteLine("no pitch to point at");
			return;
		}
		// The world point on y = 0 is projected to the screen because the triggers read screen
		// positions. Press and current position are the same point.
		Vector3 screen = cam.WorldToScreenPoint(new Vector3(x, 0, z));
		PointerEventData data = new PointerEventData { position = screen, pressPosition = screen };
		if (phase == "down")
		{
			dragged = false;
			Logged(() => triggers.OnPointerDown(data));
		}
		else if (phase == "drag")
		{
			dragged = true;
			Logged(() => triggers.OnDrag(data));
		}
		else
		{
			Logged(() => triggers.OnPointerUp(data));
			// An "up" with no "drag" since the last "down" also counts as a click.
			if (!dragged)
			{
				Logged(() => triggers.OnPointerClick(data));
			}
		}
	}

	/// <summary>
	/// Prints each enabled, non-empty UI Text and non-empty TextMesh on active objects. If a pitch
	/// with a ball exists, it then prints the ball and each in-game player of the blue team, then
	/// the red team.
	/// </summary>
	void Screen()
	{
		foreach (GameObject g in ActiveObjects())
		{
			foreach (UnityEngine.UI.Text text in g.GetComponents<UnityEngine.UI.Text>().Where(t => t.enabled && t.text != ""))
			{
				output.WriteLine(g.name + ": " + text.text);
			}
			foreach (TextMesh text in g.GetComponents<TextMesh>().Where(t => t.text != ""))
			{
				output.WriteLine(g.name + ": " + text.text);
			}
		}
		SoccerPitch pitch = PitchBuilder.instance != null ? PitchBuilder.instance.pitch : null;
		if (pitch == null || pitch.Ball() == null)
		{
			return;
		}
		PlayerBase holder = pitch.Ball().PlayerPossession();
		output.WriteLine("ball " + Position(pitch.Ball().position) + (holder != null ? " held by " + holder.Team().Color() + " " + holder.name : ""));
		foreach (SoccerTeam team in new[] { pitch.BlueTeam(), pitch.RedTeam() })
		{
			if (team == null)
			{
				continue;
			}
			foreach (PlayerProperties p in team.DeckPlayers().Where(p => p.inGame))
			{
				string state = p.currentState != null ? " " + p.currentState.GetType().Name : "";
				output.WriteLine(team.Color() + " " + p.id + " " + p.playerName + " (" + p.role + ") " + Position(p.player.Pos()) + state);
			}
		}
	}

	/// <summary>
	/// One decimal place in invariant format, so (12.345, 0, -3) prints as "(12.3, 0.0, -3.0)".
	/// </summary>
	static string Position(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", v.x, v.y, v.z);
	}
}

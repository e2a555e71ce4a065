// Tactic breaks in attack (issue 4), through the soccer scene as the host builds it: taps and
// drags on the pitch design passes and runs, Done plays them out, the smart button, the playbook
// editor and the AI's playbook, the HUD, and the debug goal keys.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AttackTests
{
	/// <summary>
	/// These shortcuts look the pitch, team and play maker up afresh on every use, so each test
	/// sees the objects of the scene its own Run built. Pitch is null until a scene has built it,
	/// which is why the wait loops below test it for null before use.
	/// </summary>
	static SoccerPitch Pitch { get { return PitchBuilder.instance.pitch; } }
	static SoccerTeam Blue { get { return Pitch.BlueTeam(); } }
	static AttackPlayMaker PlayMaker { get { return Run.Find<AttackPlayMaker>("AttackPlayMaker"); } }
	static ActionSequence Designed { get { return PlayMaker.sequence; } }
	static PlayerBase Player(int id) { return Blue.GetPlayerFromID(id); }

	/// <summary>A component on an object of that name, active or not.</summary>
	static T Any<T>(string name) where T : Component
	{
		// Enumerable.First throws when no object of that name carries a T, so a missing object
		// fails the test at this call.
		return Engine.Objects().Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
	}

	static string At(Vector3 v)
	{
		// Only x and z go out, as the pitch point of a pointer command. The invariant culture
		// keeps a point as the decimal separator on any machine, so (3.5, 0, -2) gives "3.5 -2".
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", v.x, v.z);
	}

	/// <summary>A soccer scene in which blue has just won the ball at player id: its first break.</summary>
	static Run Break(int id = 4, bool editor = false)
	{
		// The caller owns the returned Run and disposes of it, as every test here does with using.
		Run run = new Run("soccer", editor);
		KickOff(run);
		// Setting possession directly stands in for blue winning the ball. The short wait lets the
		// scene run on far enough for the break to open, and the assert then requires that it has.
		Pitch.Ball().SetPossession(Player(id));
		run.Do("wait 0.1");
		Assert.True(Pitch.Paused());
		return run;
	}

	/// <summary>Runs the scene until the match is on (the players in place, the kick-off wait over).</summary>
	static void KickOff(Run run)
	{
		// At most 40 waits of 0.25, so 10 seconds of scene time. The loop stops early once the
		// pitch exists, the game is on and its wait flag is clear; if 10 seconds are not enough,
		// the assert after it fails the test.
		for (int i = 0; i < 40 && (Pitch == null || !Pitch.GameOn() || Pitch.wait); i++)
		{
			run.Do("wait 0.25");
		}
		Assert.True(Pitch.GameOn(), "the match has not kicked off");
	}

	/// <summary>Plays on as a user who clicks Done at every break, until the condition holds.</summary>
	static void Play(Run run, System.Func<bool> until)
	{
		// The condition is checked before each step, so one that already holds does nothing. At
		// most 40 steps of 0.5 give 20 seconds, and Play does not fail when the condition never
		// comes, so callers assert afterwards.
		for (int i = 0; i < 40 && !until(); i++)
		{
			if (Pitch.Paused())
			{
				run.EndBreak();
			}
			run.Do("wait 0.5");
		}
	}

	static void Tap(Run run, Vector3 at)
	{
		// Press and release at one point in a single Do call, with no drag event between them.
		run.Do("down " + At(at), "up " + At(at));
	}

	/// <summary>A drag from the player's spot to the end, in short steps.</summary>
	static void Drag(Run run, PlayerBase player, Vector3 end)
	{
		Vector3 start = player.Pos();
		run.Do("down " + At(start));
		// Eight drag events, each an eighth further along, with the last exactly on the end, so
		// the path gets points all the way along. The 8f makes the division a float one; i / 8
		// would be integer 0 for every i below 8.
		for (int i = 1; i <= 8; i++)
		{
			run.Do("drag " + At(Vector3.Lerp(start, end, i / 8f)));
		}
		run.Do("up " + At(end));
	}

	/// <summary>
	/// A spot on the pitch at least 6 from every player (blue's half first), within a distance band
	/// of one (and within a pass of another).
	/// </summary>
	static Vector3 Space(PlayerBase from, float min, float max, PlayerBase passer = null)
	{
		// The grid runs x from 40 down to -40 and z from -20 to 20 in steps of 2, which is 41 × 21
		// = 861 candidate spots. The first spot that qualifies is returned, so the same layout
		// always gives the same spot.
		for (float x = 40f; x >= -40f; x -= 2f)
		{
			for (float z = -20f; z <= 20f; z += 2f)
			{
				Vector3 v = new Vector3(x, 0f, z);
				float d = Vector3.Distance(v, from.Pos());
				// The distance band is open at both ends. The passer, when given, must be under 25
				// away. Players who are not in the game are skipped, so only those on the pitch
				// need to be more than 6 away.
				if (d > min && d < max && (passer == null || Vector3.Distance(v, passer.Pos()) < 25f) && Blue.Players().Concat(Pitch.RedTeam().Players()).All(p => !p.properties.inGame || Vector3.Distance(p.Pos(), v) > 6f))
				{
					return v;
				}
			}
		}
		throw new System.Exception("no free spot");
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// The message shows both vectors, so a miss beyond 0.01 reports how far apart they were.
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	static string State(PlayerBase player)
	{
		// The name of the class of the player's current state, such as "FollowPath", for comparing
		// states as text.
		return player.properties.currentState.GetType().Name;
	}
	[Fact]
	public void BreakOpensWhenBlueGainsTheBall()
	{
		using (Run run = new Run("soccer"))
		{
			// Up to 60 one-second waits, with no input, until the match first pauses. The asserts
			// then require that pause to be blue's attack break: blue holds the ball, time stands
			// at timeScale 0, the attack panel shows and the play maker waits idle.
			for (int i = 0; i < 60 && (Pitch == null || !Pitch.Paused()); i++)
			{
				run.Do("wait 1");
			}
			Assert.True(Pitch.Paused());
			Assert.Same(Blue, Pitch.Ball().PlayerPossession().Team());
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Run.Find<AttackPanel>("AttackPanel").isActiveAndEnabled);
			Assert.Equal(AttackPlayMaker.State.Idle, PlayMaker.state);
			// The logged errors are joined into one string, so a failure prints all of them; the
			// same check closes every test.
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void TapsPassToATeammateOrIntoSpace()
	{
		using (Run run = Break(4))
		{
			// A tap about 1.4 from player 2 (the offset (1, 0, 1) has length √2) still counts as a
			// pass to him. The asserts show that the pass's end snaps onto his position and that
			// the designed possession moves to him.
			Tap(run, Player(2).Pos() + new Vector3(1f, 0f, 1f));
			PassMark toMate = (PassMark)Designed.actions.Last();
			Assert.Same(Player(4), toMate.player);
			Assert.Same(Player(2), toMate.receiver);
			Near(Player(2).Pos(), toMate.endPosition);
			Assert.Same(Player(2), PlayMaker.playerInPossession);

			// Because possession moved to player 2, this second pass starts from him. It has no
			// receiver, and the ball is already placed at its end while the design is still being
			// drawn.
			Vector3 space = Space(Player(2), 10f, 30f);
			Tap(run, space);
			PassMark intoSpace = (PassMark)Designed.actions.Last();
			Assert.Same(Player(2), intoSpace.player);
			Assert.Null(intoSpace.receiver);
			Near(space, intoSpace.endPosition);
			Near(space, Pitch.Ball().position);
			// Each designed action adds one entry under Actions, so two taps give two.
			Assert.Equal(2, Run.Find<Transform>("Actions").childCount);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void TapBeyondPassRangeBlinksAndAddsNothing()
	{
		using (Run run = Break(4))
		{
			PassAreaMarker marker = Run.Find<PassAreaMarker>("PassAreaMarker");
			float range = Player(4).properties.MaxPassDistance();
			Near(Player(4).Pos(), marker.transform.position);
			// The marker is scaled to twice the carrier's pass range, a diameter; a range of 20
			// would give a scale of 40.
			Assert.Equal(range * 2f, marker.transform.localScale.x);

			// A lower bound of range + 1 puts the tap just past the carrier's reach. After 0.1 the
			// refusal shows as the marker's colour, which must be white again one second later.
			Tap(run, Space(Player(4), range + 1f, 100f));
			run.Do("wait 0.1");
			Assert.Empty(Designed.actions);
			Assert.NotEqual(Color.white, marker.markerSprite.color);
			run.Do("wait 1");
			Assert.Equal(Color.white, marker.markerSprite.color);
			// a press away from every player released on the carrier adds nothing, and the next drag still counts
			Vector3 away = Space(Player(4), 10f, 20f);
			// This assert makes sure the press starts further than the path-start threshold from
			// every blue player, so it cannot begin a run.
			Assert.All(Blue.Players(), p => Assert.True(Vector3.Distance(p.Pos(), away) > AttackPlayMaker.DISTANCE_TO_CLOSEST_PLAYER_START_PATH));
			run.Do("down " + At(away), "up " + At(Player(4).Pos()));
			Assert.Empty(Designed.actions);
			Drag(run, Player(5), Space(Player(5), 8f, 12f));
			Assert.Single(Designed.actions);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void DragsDrawRunsAndDribblesAndARunToTheBallTakesThePass()
	{
		using (Run run = Break(4))
		{
			Vector3 runEnd = Space(Player(5), 8f, 14f);
			Drag(run, Player(5), runEnd);
			PlayerPath path = (PlayerPath)Designed.actions.Last();
			Assert.Same(Player(5), path.player);
			Assert.False(path.possession);
			// The runner already stands within 1 of his run's end, so the design moves players to
			// where their actions leave them.
			Assert.True(Vector3.Distance(runEnd, Player(5).Pos()) < 1f);

			Drag(run, Player(4), Space(Player(4), 6f, 10f));
			PlayerPath dribble = (PlayerPath)Designed.actions.Last();
			Assert.Same(Player(4), dribble.player);
			Assert.True(dribble.possession);

			Tap(run, Space(Player(4), 10f, 25f));
			PassMark pass = (PassMark)Designed.actions.Last();
			Assert.Null(pass.receiver);
			// The drag ends about 1.4 from where the ball lies at the open pass's end, which turns
			// player 2's run into the run that takes that pass.
			Drag(run, Player(2), Pitch.Ball().position + new Vector3(1f, 0f, 1f));
			PlayerPath toBall = Designed.GetActions<PlayerPath>().Last();
			Assert.True(toBall.receiveBall);
			Assert.Same(Player(2), pass.receiver);
			// The run that takes the ball is placed directly before the pass it receives, although
			// it was drawn after it, and the pass gains player 2 as its receiver.
			Assert.Equal(Designed.actions.IndexOf(pass) - 1, Designed.actions.IndexOf(toBall));
			Assert.Same(Player(2), PlayMaker.playerInPossession);

			// the length left (under 2.5 a drag is a tap) runs to the path's last point
			PlayerPath bent = new PlayerPath { positions = new[] { Vector3.zero, new Vector3(3f, 0f, 0f), new Vector3(3f, 0f, 4f) } };
			// The legs of 3 and then 4 add up to 7, not the straight 5 from the first point to the
			// last.
			Assert.Equal(7f, bent.EvaluateLengthLeft());
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void FullListNudgesAndAnActionButtonUndoesTheLast()
	{
		using (Run run = Break(4))
		{
			int full = SoccerPrm.instance.actionsPerStop;
			Animator panel = Run.Find<Animator>("AttackPanel");
			for (int i = 0; i < full; i++)
			{
				// Even i taps player 2 and odd i taps player 4, so the ball goes back and forth
				// from carrier 4: 4 to 2, 2 to 4, and so on, each tap a valid pass.
				Tap(run, Player(i % 2 == 0 ? 2 : 4).Pos());
			}
			Assert.Equal(full, Designed.actions.Count);
			Assert.True(panel.IsTriggerSet("VScale"));
			Assert.False(panel.IsTriggerSet("Nudge"));

			// With the list full, a further tap only sets the Nudge trigger; the count stays at
			// the limit.
			Tap(run, Player(5).Pos());
			Assert.Equal(full, Designed.actions.Count);
			Assert.True(panel.IsTriggerSet("Nudge"));

			PlayerBase passer = Designed.actions.Last().player;
			// Undoing the last pass gives the designed possession back to its passer and puts the
			// ball within 2 of him, so the next tap passes from him again.
			run.Do("click ActionButton(Clone)");
			Assert.Equal(full - 1, Designed.actions.Count);
			Assert.Equal(full - 1, Run.Find<Transform>("Actions").childCount);
			Assert.Same(passer, PlayMaker.playerInPossession);
			Assert.True(Vector3.Distance(passer.Pos(), Pitch.Ball().position) < 2f);
			Tap(run, Player(5).Pos());
			Assert.Equal(full, Designed.actions.Count);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void DoneNumbersThePassesInTheirOrder()
	{
		using (Run run = Break(4))
		{
			Tap(run, Player(2).Pos());
			Tap(run, Space(Player(2), 10f, 25f));
			// A run to where the second pass ends makes player 5 its receiver. Done then numbers
			// the two passes 0 and 1 in list order, and the team's nextPass is the first.
			Drag(run, Player(5), Pitch.Ball().position);
			run.Do("click Done");
			Assert.Equal(new[] { 0, 1 }, Designed.GetActions<PassMark>().Select(p => p.order));
			Assert.Same(Designed.GetActions<PassMark>()[0], Blue.nextPass);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void DonePlaysTheDesignOutAndTheNextBreakComes()
	{
		using (Run run = Break(4))
		{
			// The spot lies 8 to 14 from player 5 and within 25 of carrier 4, so the tap is a pass
			// into space that player 5's drag then runs onto.
			Tap(run, Space(Player(5), 8f, 14f, Player(4)));
			Drag(run, Player(5), Pitch.Ball().position);
			run.Do("click Done");
			Assert.False(Pitch.Paused());
			Assert.False(Any<AttackPanel>("AttackPanel").gameObject.activeSelf);
			var seen = new System.Collections.Generic.HashSet<string>();
			// At most 300 steps of 0.02, so 6 seconds of scene time. Both players' states are
			// sampled at every step, so states held for only a few frames are still caught.
			for (int i = 0; i < 300 && !Pitch.Paused(); i++)
			{
				run.Do("wait 0.02");
				seen.Add("5 " + State(Player(5)));
				seen.Add("4 " + State(Player(4)));
			}
			// Superset requires every one of the three states to appear among those seen; other
			// states may appear as well.
			Assert.Superset(new System.Collections.Generic.HashSet<string> { "5 FollowPath", "4 PassMarkPass", "5 PassMarkReceive" }, seen);
			Assert.Same(Player(5), Pitch.Ball().PlayerPossession());
			Assert.True(Pitch.Paused());
			// The pass reaching player 5 opens the attack's next break: breakNum becomes 1, and
			// after a short wait the Breaks animator's break value shows 1.
			Assert.Equal(1, Blue.breakNum);
			run.Do("wait 0.1");
			Assert.Equal(1f, Run.Find<Animator>("Breaks").GetFloat("break"));
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void NoBreakAfterStopsPerAttack()
	{
		using (Run run = Break(4))
		{
			// breakNum is set one short of stopsPerAttack, so the design played here uses up the
			// attack's last break; with a limit of 3, breakNum would start at 2.
			Blue.breakNum = SoccerPrm.instance.stopsPerAttack - 1;
			Tap(run, Player(2).Pos());
			List<ActionSequence> played = new List<ActionSequence>();
			// The handler is added before Done, so the design's own sequence is caught as the
			// first of the two.
			Blue.onPlaySequence += played.Add;
			run.Do("click Done");
			// Up to 250 waits of 0.02, so 5 seconds, for the design and then the playbook sequence
			// to start.
			for (int i = 0; i < 250 && played.Count < 2; i++)
			{
				run.Do("wait 0.02");
			}
			// the design's pass to player 2, then, out of breaks, a sequence from the playbook as the AI plays
			Assert.Equal(2, played.Count);
			Assert.Same(Player(2), played[0].actions.OfType<PassMark>().Single().receiver);
			Assert.False(Pitch.Paused());
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void SmartButtonMakesTheNextPassAtOnce()
	{
		using (Run run = Break(4))
		{
			Vector3 end = Space(Player(5), 14f, 20f, Player(4));
			Drag(run, Player(5), end);
			Tap(run, Player(5).Pos());
			run.Do("click Done", "wait 0.3");
			Assert.Same(Player(4), Pitch.Ball().PlayerPossession());
			// Right after Done the carrier still holds the ball. Smart releases the pass at once:
			// the ball is loose 0.1 later, while player 5 is still more than 5 from the end of his
			// run.
			run.Do("click Smart", "wait 0.1");
			Assert.Null(Pitch.Ball().PlayerPossession());
			Assert.True(Vector3.Distance(Player(5).Pos(), end) > 5f);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void EditorSavesTheDesignAsTheNextSequenceAndLoadsItBack()
	{
		using (Run run = Break(4, editor: true))
		{
			int next = PlayBook.instance.count;
			string file = PlayBook.instance.FilePath(next);
			// The finally deletes the saved file even when an assert fails, so a failed check does
			// not leave the new sequence behind.
			try
			{
				Tap(run, Player(2).Pos());
				Drag(run, Player(5), Space(Player(5), 8f, 12f));
				run.Do("click Save");
				Assert.True(File.Exists(file));
				Assert.Equal(next + 1, PlayBook.instance.count);

				// The asserts take Plus to load playbook sequence 1 and Minus sequence 0, and
				// compare only their action counts with those that LoadSequence gives.
				run.Do("click Plus");
				Assert.Equal(PlayBook.instance.LoadSequence(Blue, 1).count, Designed.count);
				run.Do("click Minus");
				Assert.Equal(PlayBook.instance.LoadSequence(Blue, 0).count, Designed.count);
				// Typing the saved sequence's name into the Sequence field loads it back: two
				// actions, the pass to player 2 and player 5's run.
				run.Do("type Sequence " + next);
				Assert.Equal(2, Designed.count);
				Assert.Same(Player(2), Designed.GetActions<PassMark>()[0].receiver);
				Assert.Same(Player(5), Designed.GetActions<PlayerPath>()[0].player);
				Assert.Equal("", string.Join("\n", run.Errors));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}

	[Fact]
	public void RedAttacksThroughThePlaybook()
	{
		using (Run run = new Run("soccer"))
		{
			KickOff(run);
			Assert.True(PlayBook.instance.sequences.Count >= 3);
			SoccerTeam red = Pitch.RedTeam();
			Pitch.Ball().SetPossession(red.GetPlayerFromID(4));
			run.Do("wait 0.1", "click DefenceDone", "wait 0.1"); // blue's defensive break comes first
			// Once blue's defence is done, red plays a sequence from its playbook, and the
			// SequenceName text must parse as a whole number.
			Assert.True(red.HasActionSequence());
			int played;
			Assert.True(int.TryParse(Run.Find<UnityEngine.UI.Text>("SequenceName").text, out played));
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void HudShowsScoreTimeTeamsAndTheGoal()
	{
		using (Run run = new Run("soccer"))
		{
			// Both times are set to 1 on the shared SoccerPrm instance before the scene runs on,
			// so that Play can reach extra time within its step limit.
			SoccerPrm.instance.timeForGame = 1f;
			SoccerPrm.instance.timeExtGame = 1f;
			run.Do("wait 1");
			Assert.Equal("0:01", Run.Find<UnityEngine.UI.Text>("Time").text);
			Assert.Equal("TEAM 1", Run.Find<HUDTeam>("PlayerTeam").teamName.text);
			Assert.Equal("TEAM 2", Run.Find<HUDTeam>("OpponentTeam").teamName.text);
			Play(run, () => Pitch.extraTime && !Pitch.Paused());
			Assert.EndsWith(" ext", Run.Find<UnityEngine.UI.Text>("Time").text);

			// The ball is put 1.5 back from the red goal's centre, against the direction it faces.
			// That scores for blue, and it shows as 1 on the left score.
			Pitch.Ball().PlaceAtPosition(Pitch.RedGoal().Center() - Pitch.RedGoal().Facing() * 1.5f);
			run.Do("wait 0.1");
			Assert.True(Run.Find<Animator>("GoalPanel").IsTriggerSet("Goal"));
			Assert.Equal("1", Run.Find<UnityEngine.UI.Text>("ScoreLeft").text);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void GoldenGoalShowsTheInfinitySign()
	{
		using (Run run = new Run("soccer"))
		{
			SoccerPrm.instance.timeForGame = 1f;
			SoccerPrm.instance.goldenGoal = true;
			// Up to 30 waits of 0.5, so 15 seconds, for the match to reach golden-goal mode.
			for (int i = 0; i < 30 && (Pitch == null || !Pitch.inGoldenGoalMode); i++)
			{
				run.Do("wait 0.5");
			}
			run.Do("wait 0.1");
			Assert.True(Run.Find<UnityEngine.UI.Image>("Infinity").isActiveAndEnabled);
			Assert.Equal("", Any<UnityEngine.UI.Text>("Time").text);
			Assert.True(Run.Find<Animator>("OnScreenMessages").IsTriggerSet("GoldenGoal"));
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}

	[Fact]
	public void GoalKeysCountAndTheMatchEndsOnTimeWithTheResult()
	{
		using (Run run = new Run("soccer"))
		{
			SoccerPrm.instance.timeForGame = 2f;
			// P counts a goal in red's goal and O one in blue's: two presses of P and one of O
			// give 2 and 1, and game.goals later lists them in that order.
			run.Do("wait 1", "key P", "key P", "key O");
			Assert.Equal(2, Pitch.RedGoal().NumGoalsScored());
			Assert.Equal(1, Pitch.BlueGoal().NumGoalsScored());
			GameData game = Pitch.gameData;
			// Play clicks through every break until the match ends. The ended game keeps the same
			// goal counts, and the HUD is hidden.
			Play(run, () => game.over);
			Assert.True(game.over);
			Assert.Equal(new[] { 2, 1 }, game.goals);
			Assert.False(Any<HUD>("HUD").gameObject.activeSelf);
			Assert.Equal("", string.Join("\n", run.Errors));
		}
	}
}

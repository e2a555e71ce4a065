// The defence jobs of issue 6, each through the soccer scene as the host builds it: the defensive
// tactic break and its marks, designing and undoing instructions, playing them, marking during
// play, tackles and substitution; and the rules they rest on.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class DefenceTests
{
	/// <summary>
	/// As in the attack tests, these look the pitch and blue team up on every use, so each test
	/// sees its own scene.
	/// </summary>
	static SoccerPitch Pitch { get { return PitchBuilder.instance.pitch; } }
	static SoccerTeam Blue { get { return Pitch.BlueTeam(); } }

	static string At(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", v.x, v.z);
	}

	/// <summary>
	/// The distance on the ground plane, with height ignored: (0, 5, 0) and (3, 0, 4) are 5 apart.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b)
	{
		a.y = b.y = 0;
		return Vector3.Distance(a, b);
	}

	/// <summary>Plays (ending any attack break with Done) until red gains the ball and the defensive break opens.</summary>
	static DefencePlayMaker DefensiveBreak(Run run)
	{
		run.Do("wait 2");
		// After two seconds, at most 120 waits of 0.25 (30 seconds) while the defence play maker
		// is Off, clicking Done whenever an attack break is open. The play maker must then wait
		// Idle, or the helper fails.
		for (int i = 0; i < 120 && Run.Find<DefencePlayMaker>("DefencePlayMaker").state == DefencePlayMaker.State.Off; i++)
		{
			if (GameObject.Find("AttackPanel") != null)
			{
				run.Do("click Done");
			}
			run.Do("wait 0.25");
		}
		DefencePlayMaker playMaker = Run.Find<DefencePlayMaker>("DefencePlayMaker");
		Assert.Equal(DefencePlayMaker.State.Idle, playMaker.state);
		return playMaker;
	}

	/// <summary>Presses at a blue field player and drags along the mark nearest to the point a fraction f along it; the player and the point.</summary>
	static Tuple<PlayerBase, Vector3> Mark(Run run, DefencePlayMaker playMaker, PlayerBase player, BetweenMark mark, float f)
	{
		Vector3 point = Along(mark, f);
		// The assert ensures that the intended mark is the one nearest the point, so the drag
		// cannot be taken as being along another mark.
		Assert.Same(mark, playMaker.betweens.OrderBy(m => m.Distance(point)).First());
		run.Do("down " + At(player.Pos()), "drag " + At(point), "up " + At(point));
		return Tuple.Create(player, point);
	}

	static Vector3 Along(BetweenMark mark, float f)
	{
		// f runs from the line's first end at 0 to its second at 1; 0.4 is 40% of the way from the
		// first. Zeroing y puts the point on the ground.
		Vector3 point = Vector3.Lerp(mark.line.GetPosition(0), mark.line.GetPosition(1), f);
		point.y = 0;
		return point;
	}

	static BetweenMark GoalMark(DefencePlayMaker playMaker)
	{
		// Of the marks from red players to blue's goal, the one whose red player stands furthest
		// along x.
		return playMaker.betweens.Where(m => m.mode == DefenceInstruction.Mode.Goal).OrderBy(m => m.player1.Pos().x).Last();
	}

	[Fact]
	public void RedGainingTheBallOpensADefensiveBreakWithMarks()
	{
		using (var run = new Run("soccer"))
		{
			DefencePlayMaker playMaker = DefensiveBreak(run);
			Assert.True(Pitch.Paused());
			Assert.True(Blue.IsDefending());
			// The screen command's output lists each label as name: text, so the Done button shows
			// here as DefenceDone: Done.
			Assert.Contains("DefenceDone: Done", run.Do("screen"));

			var reds = Blue.Opponents().Players().Where(p => p.properties.inGame).ToList();
			int field = reds.Count(p => !(p is GoalKeeper));
			// Each pair of red players in the game has a mark, each red field player has a mark to
			// the goal, and there is one ball mark. With 5 reds, one of them a keeper, that makes
			// 10 + 4 + 1 = 15.
			Assert.Equal(reds.Count * (reds.Count - 1) / 2 + field + 1, playMaker.betweens.Count);
			Assert.All(playMaker.betweens, m => Assert.True(m.line.enabled));
			Assert.All(playMaker.betweens.Where(m => m.mode == DefenceInstruction.Mode.PlayerToPlayer), m => Assert.NotSame(m.player1, m.player2));
			Vector3 goal = Blue.HomeGoal().Center();
			// Every mark that is not between two players ends at the centre of blue's goal.
			Assert.All(playMaker.betweens.Where(m => m.mode != DefenceInstruction.Mode.PlayerToPlayer), m => Assert.Equal(goal, m.line.GetPosition(1)));
			BetweenMark ball = playMaker.betweens.Single(m => m.mode == DefenceInstruction.Mode.BallToGoal);
			// The ball mark starts within 0.2 of the ball, with height ignored.
			Assert.True(Flat(Pitch.Ball().position, ball.line.GetPosition(0)) < 0.2f);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void DraggingAlongAMarkPlacesThePlayerReplacesAndUndoes()
	{
		using (var run = new Run("soccer"))
		{
			DefencePlayMaker playMaker = DefensiveBreak(run);
			BetweenMark mark = GoalMark(playMaker);
			PlayerBase player = Blue.FieldPlayers().OrderBy(p => Flat(p.Pos(), mark.line.GetPosition(0))).First();
			Vector3 start = player.Pos();

			// Marking at 0.4 stores that fraction, to three decimal places, on the instruction,
			// and moves the player onto its target at once.
			Vector3 first = Mark(run, playMaker, player, mark, 0.4f).Item2;
			DefenceInstruction instruction = (DefenceInstruction)playMaker.sequence.actions.Single();
			Assert.Same(player, instruction.player);
			Assert.Same(mark.player1, instruction.player1);
			Assert.Equal(0.4f, instruction.f, 3);
			Assert.True(Flat(player.Pos(), instruction.GetTarget()) < 0.01f);
			Assert.True(Flat(player.Pos(), first) < 0.2f); // the red player took a last step after the mark was drawn
			Assert.Contains("DefenceActionButton(Clone)", Run.Find<DefencePanel>("DefencePanel").buttons.Select(b => b.name));

			// a mark between two red players, its middle nearer to it than to any other mark
			BetweenMark pair = playMaker.betweens.First(m => m.mode == DefenceInstruction.Mode.PlayerToPlayer
				&& playMaker.betweens.OrderBy(o => o.Distance(Along(m, 0.5f))).First() == m);
			Mark(run, playMaker, player, pair, 0.5f);
			// A player keeps one instruction: marking him again replaces the first instead of
			// adding a second, so the list still holds one.
			DefenceInstruction replaced = (DefenceInstruction)playMaker.sequence.actions.Single();
			Assert.NotSame(instruction, replaced);
			Assert.Equal(DefenceInstruction.Mode.PlayerToPlayer, replaced.mode);
			Assert.Same(pair.player2, replaced.player2);
			Assert.True(Flat(player.Pos(), replaced.GetTarget()) < 0.01f);

			// Undo removes the instruction and its button, and puts the player back where he stood
			// before either mark, not at the first mark's spot.
			run.Do("click DefenceActionButton(Clone)");
			Assert.Empty(playMaker.sequence.actions);
			Assert.True(Flat(player.Pos(), start) < 0.01f);
			Assert.Null(GameObject.Find("DefenceActionButton(Clone)"));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void DonePlaysTheMarksUntilBlueWinsTheBall()
	{
		using (var run = new Run("soccer"))
		{
			DefencePlayMaker playMaker = DefensiveBreak(run);
			// a red player without the ball, so that no loose ball draws his marker away
			BetweenMark mark = playMaker.betweens.Where(m => m.mode == DefenceInstruction.Mode.Goal && m.player1 != Pitch.Ball().PlayerPossession()).OrderBy(m => m.player1.Pos().x).Last();
			PlayerBase player = Blue.FieldPlayers().OrderBy(p => Flat(p.Pos(), mark.line.GetPosition(0))).First();
			PlayerBase red = mark.player1;
			Mark(run, playMaker, player, mark, 0.3f);
			run.Do("click DefenceDone", "wait 2");
			Assert.False(Pitch.Paused());
			Assert.IsType<DefenceInstructionState>(player.properties.currentState);
			DefenceInstruction instruction = (DefenceInstruction)player.GetCurrentAction();
			// off recomputes the target from the red player's present position on every call, so
			// it moves with him; with f at 0.3 the spot lies 30% of the way from him to blue's
			// goal centre.
			Func<float> off = () => Flat(player.Pos(), Vector3.Lerp(red.Pos(), Blue.HomeGoal().Center(), 0.3f));
			// Up to 40 waits of 0.1 (4 seconds) for the marker to come within 1.5 of the spot.
			for (int i = 0; i < 40 && off() > 1.5f; i++)
			{
				run.Do("wait 0.1");
			}
			// he keeps to the mark when the red player moves
			red.SetPos(red.Pos() + new Vector3(0f, 0f, red.Pos().z > 0 ? -4f : 4f));
			for (int i = 0; i < 30 && off() > 1.5f; i++)
			{
				run.Do("wait 0.1");
			}
			Assert.True(off() < 1.5f);

			// a loose ball next to him: he is the closest and chases it, and once blue has it the instructions end
			Pitch.Ball().FreePossession();
			// The ball is put 3 from the marker, on the line from him to his own goal, which makes
			// him the blue player closest to it.
			Pitch.Ball().PlaceAtPosition(player.Pos() + (Blue.HomeGoal().Center() - player.Pos()).normalized * 3f);
			run.Do("wait 0.1");
			// The precision of 1 compares the x values to one decimal place.
			Assert.Equal(Pitch.Ball().position.x, player.Steering().Target().x, 1);
			for (int i = 0; i < 40 && !Blue.InControl(); i++)
			{
				run.Do("wait 0.1");
			}
			Assert.True(Blue.InControl());
			Assert.False(Blue.HasActionSequence());
			Assert.NotNull(instruction);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void DraggingToARedPlayerDuringPlayMarksHim()
	{
		using (var run = new Run("soccer"))
		{
			DefensiveBreak(run);
			run.Do("click DefenceDone", "wait 1");
			Assert.True(Blue.IsDefending());
			PlayerBase player = Blue.FieldPlayers().First(p => !p.GetAtomic());
			// The red field player farthest from him is taken, so the drag crosses the pitch to
			// reach him.
			PlayerBase red = Blue.Opponents().FieldPlayers().OrderBy(p => Flat(p.Pos(), player.Pos())).Last();
			run.Do("down " + At(player.Pos()), "drag " + At(red.Pos()), "up " + At(red.Pos()));
			DefenceInstruction instruction = Assert.IsType<DefenceInstruction>(player.GetCurrentAction());
			Assert.Same(red, instruction.player1);
			Assert.Equal(DefenceInstruction.Mode.Goal, instruction.mode);
			// After the release, the RealtimeDefence line is no longer shown.
			Assert.False(Run.Find<RealtimeDefence>("RealtimeDefence").line.enabled);

			// a release further than 50 from every red player (off the pitch) clears it
			Vector3 far = new[] { new Vector3(0, 0, 80), new Vector3(0, 0, -80), new Vector3(110, 0, 0) }
				.First(v => Blue.Opponents().Players().All(p => Flat(p.Pos(), v) > 50));
			// Pressing at the player and releasing far from every red player, with no drag
			// between, clears his instruction.
			run.Do("down " + At(player.Pos()), "up " + At(far));
			Assert.False(player.HasActionSequence());
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void AiTacklesTakeTheBallAndTheButtonTackles()
	{
		using (var run = new Run("soccer"))
		{
			run.Do("wait 1");
			// the AI tackles too: red wins the ball from blue's carrier, who recovers
			PlayerBase carrier = null;
			// At most 600 waits of 0.05 (30 seconds) for a blue player to be in the Recover state,
			// which follows red winning the ball from him; any open attack break is closed with
			// Done.
			for (int i = 0; i < 600 && carrier == null; i++)
			{
				run.Do("wait 0.05");
				carrier = Blue.Players().FirstOrDefault(p => p.properties.currentState is Recover);
				if (GameObject.Find("AttackPanel") != null)
				{
					run.Do("click Done");
				}
			}
			Assert.NotNull(carrier);
			Assert.Same(Blue.Opponents(), Pitch.Ball().PlayerPossession().Team());
			Assert.IsType<Recover>(carrier.properties.currentState);

			// the button: the blue player closest to the ball tackles once he is ready
			DefensiveBreak(run);
			run.Do("click DefenceDone");
			FieldPlayer tackler = null;
			for (int i = 0; i < 600 && tackler == null; i++)
			{
				run.Do("wait 0.02");
				foreach (string done in new[] { "DefenceDone", "Done" })
				{
					if (GameObject.Find(done) != null)
					{
						run.Do("click " + done); // play on through the breaks until a tackle can be missed
					}
				}
				// The blue player closest to the ball is taken afresh at every step, so he is the
				// one the button acts on once it appears.
				FieldPlayer closest = (FieldPlayer)Blue.PlayerClosestToBall();
				if (GameObject.Find("TackleButton") != null)
				{
					// Whenever the tackle button shows, the closest blue player must be ready for
					// a tackle.
					Assert.True(closest.isReadyForNextTackle());
					run.Do("click TackleButton", "wait 0.04");
					tackler = closest;
				}
			}
			Assert.IsType<Tackle>(tackler.properties.currentState);
			// Once the tackle has begun, the Tackle trigger no longer reads as set and the button
			// is gone.
			Assert.False(ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Tackle));
			Assert.Null(GameObject.Find("TackleButton"));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void SelectingAPlayerAndABenchButtonSubstitutes()
	{
		using (var run = new Run("soccer"))
		{
			// Do returns text from its commands; here the screen listing shows the bench button's
			// label as name: text.
			string shown = run.Do("wait 1", "click SwitchPanel Show true", "screen");
			// Single requires exactly one of blue's squad to be out of the game, the one the first
			// bench button offers.
			PlayerProperties bench = Blue.DeckPlayers().Single(p => !p.inGame);
			Assert.Contains("BenchButton1Name: " + bench.playerName, shown);
			PlayerBase playing = Blue.FieldPlayers().First(p => p.Role() == PlayerRole.Attacker);
			Vector3 place = playing.Pos();
			int region = playing.properties.kickoffRegion;
			// A press and release on the attacker selects him, as the PlayerSelector then shows.
			run.Do("down " + At(place), "up " + At(place));
			Assert.Same(playing, Run.Find<PlayerSelector>("PlayerSelector").selectedPlayer);

			run.Do("click BenchButton1");
			Assert.True(bench.inGame);
			Assert.False(playing.properties.inGame);
			// The player coming on takes over the kick-off region and the spot of the one going
			// off, who moves to the bench centre; the kick-off formation lists the newcomer.
			Assert.Equal(region, bench.kickoffRegion);
			Assert.True(Flat(bench.player.Pos(), place) < 0.5f);
			Assert.True(Flat(playing.Pos(), Pitch.Bench().center) < 0.5f);
			Assert.Contains(bench.player, Blue.kickoffFormation.players);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void AMarksFractionAndTargetFollowItsEnds()
	{
		using (var run = new Run("soccer"))
		{
			DefencePlayMaker playMaker = DefensiveBreak(run);
			PlayerBase player = Blue.FieldPlayers().First();
			Vector3 goal = Blue.HomeGoal().Center();
			BetweenMark pair = playMaker.betweens.First(m => m.mode == DefenceInstruction.Mode.PlayerToPlayer);
			// f starts at -1, so the assert fails if Release never calls the handler.
			float f = -1;
			pair.onRelease = (m, value) => f = value;
			Vector3 a = pair.player1.Pos(), b = pair.player2.Pos();
			pair.Select();
			// The release point lies 25% of the way from player 1 to player 2, taken from their
			// present positions, and the handler receives that fraction.
			pair.Release(Vector3.Lerp(a, b, 0.25f));
			Assert.Equal(0.25f, f, 3);

			DefenceInstruction toPlayer = PlayerActionsFactory.instance.CreateDefenceInstruction(player, pair, 0.25f);
			Assert.True(Flat(toPlayer.GetTarget(), Vector3.Lerp(a, b, 0.25f)) < 0.001f);
			DefenceInstruction toGoal = PlayerActionsFactory.instance.CreateDefenceInstruction(player, DefenceInstruction.Mode.Goal, pair.player1, null, 0.5f);
			// For a mark to the goal, 0.5 puts the target halfway from the red player to the
			// centre of blue's goal.
			Assert.True(Flat(toGoal.GetTarget(), Vector3.Lerp(a, goal, 0.5f)) < 0.001f);
			DefenceInstruction ballToGoal = PlayerActionsFactory.instance.CreateDefenceInstruction(player, DefenceInstruction.Mode.BallToGoal, null, null, 1f);
			Assert.True(Flat(ballToGoal.GetTarget(), goal) < 0.001f);
			// A fraction given to GetTarget is used in place of the stored one: with the stored 1
			// the target is the goal, and with 0 it is the ball.
			Assert.True(Flat(ballToGoal.GetTarget(0f), Pitch.Ball().position) < 0.001f);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void AMissedTackleCoolsDownBeforeTheNext()
	{
		using (var run = new Run("soccer"))
		{
			DefensiveBreak(run);
			run.Do("click DefenceDone");
			FieldPlayer tackler = null;
			for (int i = 0; i < 600 && tackler == null; i++)
			{
				run.Do("wait 0.02");
				foreach (string done in new[] { "DefenceDone", "Done" })
				{
					if (GameObject.Find(done) != null)
					{
						run.Do("click " + done); // play on through the breaks until a tackle can be missed
					}
				}
				FieldPlayer closest = Blue.PlayerClosestToBall() as FieldPlayer;
				// DistSqToBall is a squared distance: above 16 means more than 4 from the ball.
				// The button is pressed only from that far, and the later asserts require the
				// tackle to miss.
				if (closest != null && GameObject.Find("TackleButton") != null && closest.DistSqToBall() > 16f)
				{
					run.Do("click TackleButton", "wait 0.04");
					tackler = closest;
				}
			}
			Assert.NotNull(tackler);
			Assert.IsType<Tackle>(tackler.properties.currentState);
			Assert.False(tackler.isReadyForNextTackle());
			// Up to 100 waits of 0.02 (2 seconds) for the tackle state to end.
			for (int i = 0; i < 100 && tackler.properties.currentState is Tackle; i++)
			{
				run.Do("wait 0.02");
			}
			Assert.False(tackler.inPossession);
			// When the missed tackle ends, the cooldown stands at its full value, compared to one
			// decimal place, and the player is not ready to tackle again.
			Assert.Equal(StateSoccer.Prm.cooldownAfterTackle, tackler.cooldown, 1);
			Assert.False(tackler.isReadyForNextTackle());
			// Waiting exactly the cooldown, written in the invariant culture (1.5 becomes "wait
			// 1.5"), brings it to zero or below.
			run.Do("wait " + StateSoccer.Prm.cooldownAfterTackle.ToString(CultureInfo.InvariantCulture));
			Assert.True(tackler.cooldown <= 0);
			Assert.Empty(run.Errors);
		}
	}
}

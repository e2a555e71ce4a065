// A match through the soccer scene as the host builds it: an AI-versus-AI match to the final
// whistle, then the rules it rests on (a safe kick, the support spot, the team phase, the states).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	static SoccerPitch Pitch { get { return PitchBuilder.instance.pitch; } }

	/// <summary>The scene's own test match, once it has kicked off; blue is the AI unless it is the human.</summary>
	static Run KickedOff(bool humanBlue = false, ControlType red = ControlType.AI)
	{
		Run run = new Run("soccer");
		SoccerPrm.instance.redTeamControl = red;
		if (!humanBlue)
		{
			SoccerPrm.instance.blueTeamControl = ControlType.AI;
			GameObject.Find("Canvas").SetActive(false); // the human's controls: there is no human
		}
		for (int i = 0; i < 40 && (Pitch == null || !Pitch.GameOn()); i++)
		{
			run.Do("wait 0.5");
		}
		Assert.True(Pitch.GameOn());
		return run;
	}

	/// <summary>
	/// AI against AI, and blue as a user who only clicks Done at every break (so the keeper's breaks
	/// run out, and red's attacks start over after each defensive break): play goes on to the
	/// final whistle, on the pitch.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AMatchPlaysFromKickoffToTheFinalWhistle(bool humanBlue)
	{
		using (Run run = KickedOff(humanBlue))
		{
			List<Kick> kicks = new List<Kick>();
			HashSet<SoccerTeam> inControl = new HashSet<SoccerTeam>();
			GameData over = null;
			foreach (PlayerBase p in Pitch.BlueTeam().Players().Concat(Pitch.RedTeam().Players()))
			{
				p.onKick += kicks.Add;
			}
			Pitch.onGameOver += g => over = g;
			Vector3 ballAt = Pitch.Ball().position;
			PlayerBase holder = null;
			float moved = Time.time, longestStill = 0f;
			for (int i = 0; i < 1500 && over == null; i++)
			{
				if (Pitch.Paused())
				{
					run.EndBreak();
				}
				run.Do("wait 0.2");
				if (Vector3.Distance(ballAt, Pitch.Ball().position) > 0.3f || holder != Pitch.Ball().PlayerPossession())
				{
					ballAt = Pitch.Ball().position;
					holder = Pitch.Ball().PlayerPossession();
					moved = Time.time;
				}
				longestStill = Mathf.Max(longestStill, Time.time - moved);
				foreach (Vector3 at in Pitch.BlueTeam().FieldPlayers().Concat(Pitch.RedTeam().FieldPlayers()).Select(p => p.Pos()).Concat(new[] { Pitch.Ball().position }))
				{
					Assert.True(Mathf.Abs(at.z) < 24.5f && at.y > -0.01f, "off the pitch at " + at);
				}
				foreach (SoccerTeam team in new[] { Pitch.BlueTeam(), Pitch.RedTeam() }.Where(t => t.InControl()))
				{
					inControl.Add(team);
				}
			}

			Assert.NotNull(over);
			Assert.True(longestStill < 10f, "the ball stood still for " + longestStill + " s");
			Assert.True(over.over);
			Assert.True(Pitch.timer.timesUp);
			Assert.Equal(2, inControl.Count);
			Assert.Contains(kicks, k => k.goalKick);
			Assert.Contains(kicks, k => !k.goalKick && !k.dribble);
			int blueGoals = Pitch.RedGoal().NumGoalsScored(), redGoals = Pitch.BlueGoal().NumGoalsScored();
			Assert.True(blueGoals + redGoals > 0);
			TeamData blueTeam = PitchBuilder.instance.blueDeck.teamData;
			int blue = System.Array.IndexOf(over.teams, blueTeam);
			Assert.Equal(blueGoals, over.goals[blue]);
			Assert.Equal(redGoals, over.goals[1 - blue]);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void AKickIsSafeUnlessAnOpponentCanReachItsPath()
	{
		using (Run run = KickedOff())
		{
			SoccerTeam blue = Pitch.BlueTeam();
			List<PlayerBase> reds = Pitch.RedTeam().Players().Where(p => p.properties.inGame).ToList();
			foreach (PlayerBase red in reds)
			{
				red.SetPos(new Vector3(30, 0, 20));
			}
			Kick kick = new Kick { from = new Vector3(0, 0, 0), target = new Vector3(-20, 0, 0), power = 20 };
			Assert.True(blue.IsKickSafeFromAllOpponents(kick));

			reds[1].SetPos(new Vector3(-10, 0, 1));
			Assert.False(blue.IsKickSafeFromAllOpponents(kick));

			// a shot finds a way past a player who stands off the line to the goal
			reds[1].SetPos(new Vector3(-10, 0, 15));
			Assert.NotNull(blue.CanShoot(new Vector3(-25, 0, 0), 30));
		}
	}

	[Fact]
	public void ALooseBallSlowsUnderFrictionAndStopsShortOfAFarLine()
	{
		using (Run run = KickedOff())
		{
			Ball ball = Pitch.Ball();
			Assert.Equal(0.5f, ball.friction);
			// from 4 a second over 12 it slows to 2, which takes 4 s; 20 away it stops short
			Assert.Equal(4f, ball.TimeToCoverDistance(Vector3.zero, new Vector3(12f, 0f, 0f), 4f), 3);
			Assert.Equal(-1f, ball.TimeToCoverDistance(Vector3.zero, new Vector3(20f, 0f, 0f), 4f));
			// in 2 s it covers 4·2 − ½·0.5·2² = 7
			Assert.Equal(ball.position.x + 7f, ball.FuturePositionVelocity(new Vector3(4f, 0f, 0f), 2f).x, 3);
		}
	}

	[Fact]
	public void APlayerNearerHisGoalThanTheTeamsDefenderIsFlaggedSoInDefendGoal()
	{
		using (Run run = KickedOff())
		{
			SoccerTeam blue = Pitch.BlueTeam();
			Pitch.Ball().SetPossession(Pitch.RedTeam().FieldPlayers().First(p => p.properties.inGame));
			run.Do("wait 0.1");
			PlayerBase defender = blue.Defender();
			List<PlayerBase> others = blue.FieldPlayers().Where(p => p.properties.inGame && p != defender).ToList();
			Assert.Contains(others, p => p.DistToHomeGoal() < defender.DistToHomeGoal());
			foreach (PlayerBase p in others)
			{
				p.cooldown = 0;
				Animator animator = p.properties.animator;
				animator.GetBehaviour<DefendGoal>().OnStateUpdate(animator, default(AnimatorStateInfo), 1);
				Assert.Equal(p.DistToHomeGoal() < defender.DistToHomeGoal(), animator.GetBool("ClosestToGoalThanDefender"));
			}
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void WithNoRedTeamABallInBluesGoalGoesBackToBluesKeeper()
	{
		using (Run run = KickedOff(red: ControlType.Furniture))
		{
			Assert.Null(Pitch.RedTeam());
			Pitch.Ball().FreePossession();
			Pitch.Ball().PlaceAtPosition(Pitch.BlueGoal().Center() + new Vector3(1f, 0f, 0f));
			for (int i = 0; i < 40 && Pitch.Ball().PlayerPossession() != Pitch.BlueTeam().Keeper(); i++)
			{
				run.Do("wait 0.25");
			}
			Assert.Equal(1, Pitch.BlueGoal().NumGoalsScored());
			Assert.Same(Pitch.BlueTeam().Keeper(), Pitch.Ball().PlayerPossession());
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void TheTeamThatGainsTheBallAttacksAndTheOtherDefends()
	{
		using (Run run = KickedOff())
		{
			SoccerTeam blue = Pitch.BlueTeam(), red = Pitch.RedTeam();
			PlayerBase carrier = blue.FieldPlayers().First(p => p.properties.inGame);
			Pitch.Ball().SetPossession(carrier);
			run.Do("wait 0.1");
			Assert.True(blue.IsAttacking());
			Assert.True(red.IsDefending());

			// the support spot lies in the opponents' half while blue attacks towards -x
			Assert.True(blue.GetSupportSpot().x < 0);

			Pitch.Ball().SetPossession(red.FieldPlayers().First(p => p.properties.inGame));
			run.Do("wait 0.1");
			Assert.True(red.IsAttacking());
			Assert.True(blue.IsDefending());
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void PlayersMoveThroughTheirStates()
	{
		using (Run run = KickedOff())
		{
			// a substitution takes one player to the bench and the other into play
			SoccerTeam red = Pitch.RedTeam();
			PlayerBase bench = red.Players().First(p => !p.properties.inGame);
			PlayerBase playing = red.FieldPlayers().First(p => p.properties.inGame && p.Role() == bench.Role());
			Assert.IsType<Bench>(bench.properties.currentState);
			red.Switch(playing, bench);
			run.Do("wait 0.5");
			Assert.IsType<Bench>(playing.properties.currentState);
			Assert.IsNotType<Bench>(bench.properties.currentState);

			// the tackle trigger leads to the tackle state, which ends when it is no longer atomic
			PlayerBase tackler = red.FieldPlayers().First(p => p.properties.inGame);
			tackler.properties.animator.SetTrigger("Tackle");
			run.Do("wait 0.1");
			Assert.IsType<Tackle>(tackler.properties.currentState);
			run.Do("wait 3");
			Assert.IsNotType<Tackle>(tackler.properties.currentState);
			Assert.Empty(run.Errors);
		}
	}
}

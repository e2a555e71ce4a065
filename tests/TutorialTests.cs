// The tutorial (issue 7), through the Main scene as the host builds it: the title screen loads the
// Tutorial scene over the menus, its own match starts, the first goal ends it; and what the
// tutorial changes in play.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
	static SoccerPitch Pitch { get { return PitchBuilder.instance.pitch; } }

	/// <summary>The title screen's Tutorial, run until the tutorial's match is on.</summary>
	static Run Tutorial()
	{
		Run run = new Run("Main");
		run.Do("click TitleScreen OnTutorial", "wait 0.5");
		Assert.Contains("LoadingText: Loading...", run.Do("screen"));
		for (int i = 0; i < 40 && (PitchBuilder.instance == null || Pitch == null || !Pitch.GameOn() || Pitch.wait); i++)
		{
			run.Do("wait 0.25");
		}
		Assert.True(Pitch.GameOn(), "the tutorial's match has not kicked off");
		return run;
	}

	[Fact]
	public void TitleScreenStartsTheTutorialAndTheFirstGoalEndsIt()
	{
		using (Run run = Tutorial())
		{
			Assert.True(Tutorializer.active);
			Assert.True(Pitch.InTutorial());
			Assert.Equal(2, SceneManager.sceneCount);
			Assert.Same(User.instance.competition.teams[0], Pitch.BlueTeam().deck.teamData);
			string screen = run.Do("screen");
			Assert.DoesNotContain("Loading", screen);
			Assert.DoesNotContain("TitleText", screen);

			Pitch.Ball().PlaceAtPosition(Pitch.RedGoal().Center() - Pitch.RedGoal().Facing() * 1.5f);
			run.Do("wait 0.1");
			Assert.Equal(1, Pitch.RedGoal().NumGoalsScored());
			run.Do("wait 4");
			Assert.False(Tutorializer.active);
			Assert.Equal(1, SceneManager.sceneCount);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(PitchBuilder.instance);
			Assert.Contains("TitleText: Soccer Tactics", run.Do("screen"));

			// the menus work afterwards: Play asks for a team
			run.Do("click TitleScreen OnPlay", "wait 0.1");
			Assert.True(Run.Find<TeamSelect>("TeamSelect").isActiveAndEnabled);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void InTheTutorialOnlyAllowedTriggersPassAndShotsGoStraight()
	{
		using (Run run = Tutorial())
		{
			ControlTriggers.instance.SetTrigger(ControlTriggers.Trigger.Tackle);
			ControlTriggers.instance.SetTrigger(ControlTriggers.Trigger.Smart);
			Assert.False(ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Smart));
			Assert.True(ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Tackle));
			ControlTriggers.instance.ResetAll();

			// blue wins the ball: a tactic break as in a match
			PlayerBase striker = Pitch.BlueTeam().GetPlayerFromID(7);
			Pitch.Ball().SetPossession(striker);
			run.Do("wait 0.1");
			Assert.True(Pitch.Paused());
			Assert.True(Run.Find<AttackPanel>("AttackPanel").isActiveAndEnabled);

			// a shot (no receiver, at the goal line between the posts) flies flat at its target
			Vector3 target = Pitch.RedGoal().Center() + new Vector3(0f, 0f, 2f);
			Kick shot = new Kick(striker, null, target, 10f);
			Assert.True(shot.goalKick);
			striker.Kick(shot);
			Vector3 velocity = Pitch.Ball().GetComponent<Rigidbody>().velocity;
			Assert.Equal(0f, velocity.y);
			Assert.True(Vector3.Angle(velocity, target - striker.Pos()) < 0.01f, "the shot left its line: " + velocity);
			Assert.Equal(SoccerPrm.instance.MaxShootingForce, velocity.magnitude, 3);
			Assert.Empty(run.Errors);
		}
	}
}

/*
 * Moves a field player each physics step. While jumping it follows ballistic motion until it
 * lands. Otherwise it turns toward the steering force within a turn-rate limit, accelerates along
 * its heading, caps its speed and moves. It also reports readiness for kicks and tackles and
 * judges whether dribbling toward the opponents' goal pays off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class FieldPlayer : PlayerBase
{
	private PlayerBase playerToDefend;

	public System.Action onTackle;

	public override void Init(int id, SoccerTeam home_team, Vector3 heading, Vector3 velocity, PlayerProperties properties)
	{
		base.Init(id, home_team, heading, velocity, properties);

		steering.SeparationOn();
	}

	void UpdateJump()
	{
		Debug.Log("Update Jump");
		// Position moves with the old velocity before gravity is added; landing is detected once y
		// reaches 0 or below.
		position += velocity * Time.deltaTime;
		velocity += Physics.gravity * Time.deltaTime;
		if (position.y <= 0)
		{
			jump = false;
		}
		// horizontal position and velocity have a 1:1 relationship, so keep initial velocity and position

		// vertical position f(x) = - 1/2 * g * t^2 + v0y * t + y0
	}

	public void FixedUpdate()
	{
		// While jumping, steering and ground movement are skipped entirely.
		if (jump)
		{
			UpdateJump();
			return;
		}

		steering.Calculate();

		if ((V3.IsZero(steering.Force()) || AtTarget()))
		{
			// With no steering force, or once at the target, speed decays 20% per step: 5 becomes
			// 4.
			velocity *= 0.8f;
		}
		else
		{
			float RotationAngle = steering.SideComponent();

			//max rotation angle per frame
			RotationAngle = Mathf.Clamp(RotationAngle, -BaseGameEntity.Prm.PlayerMaxTurnRate, BaseGameEntity.Prm.PlayerMaxTurnRate);

			// The clamped side component acts as a turn rate and is scaled by fixedDeltaTime.
			Transformation.Vec2DRotateAroundOrigin(ref heading, RotationAngle * Time.fixedDeltaTime);
		}

		// Velocity is realigned with the new heading at the same speed, so the player always moves
		// where it faces.
		velocity = heading * velocity.magnitude;

		//calculate acccumulated force (accelerated from current velocity and max speed)
		Vector3 accelerate = heading * (steering.ForwardComponent() / mass);
		// Forward force over mass is added without scaling by the time step.
		velocity += accelerate;

		//ensure does not exceed max velocity
		velocity = Vector3.ClampMagnitude(velocity, maxSpeed);

		//update the position
		position += velocity * Time.fixedDeltaTime;

		if (BaseGameEntity.Prm.bNonPenetrationConstraint)
		{
			List<BaseGameEntity> others = new List<BaseGameEntity>(new AutoList<PlayerBase>().GetAllMembers().ToArray());

			EntityFunctionTemplates.EnforceNonPenetrationContraint(this, others);
		}
	}

	//----------------------------- isReadyForNextKick ----------------------
	//
	//  returns true if the balance is okay and the player is ready to kick
	//  the ball with no over stressing
	//-----------------------------------------------------------------------
	public bool isReadyForNextKick()
	{
		// Kicks and tackles share the same gate: not atomic and cooldown spent.
		return !atomic && cooldown <= 0;
	}

	public bool isReadyForNextTackle()
	{
		return !atomic && cooldown <= 0f;
	}

	public PlayerBase PlayerToDefend() { return playerToDefend; }
	public void SetPlayerToDefend(PlayerBase player)
	{
		playerToDefend = player;
	}

	public bool CanDribble()
	{
		if (!inPossession)
		{
			return false;
		}

		//check if way is blocked
		if (!PositionInFrontOfPlayer(Team().OpponentsGoal().Center()))
		{
			return false;
		}

		// Looks 120 units ahead; dribbling fails if that point leaves the pitch or is no closer to
		// the opponents' goal than the ball is now.
		Vector3 futurePosition = Pos() + Heading() * 120f;
		if (!Pitch().PlayingArea().Inside(futurePosition))
		{
			return false;
		}

		float ballDistToGoal = Vector3.Distance(Ball().position, team.OpponentsGoal().Center());
		float futureDistToGoal = Vector3.Distance(futurePosition, team.OpponentsGoal().Center());

		if (futureDistToGoal > ballDistToGoal)
		{
			return false;
		}

		DebugPaint.instance.points["ps"] = Ball().position;
		DebugPaint.instance.points["futurePosition"] = futurePosition;
		// With no opposing team nothing can block the way, so dribbling is allowed.
		if (Team().Opponents() == null) return true;
		PlayerBase playerOpp = Team().Opponents().GetClosestPlayerToPosition(futurePosition);
		float oppDist = Vector3.Distance(playerOpp.Pos(), futurePosition);
		float myDist = Vector3.Distance(Pos(), futurePosition);

		// Dribbling is refused when the nearest opponent is closer to the look-ahead point than
		// this player.
		if (oppDist < myDist)
		{
			return false;
		}

		return true;
	}
}

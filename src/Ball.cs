/*
 * Keeps the ball in front of the player who holds it and rolls it as they move, hands it back to
 * rigidbody physics when it is kicked or freed, and predicts where it will be and when it reaches
 * a line or goal mouth. Possession is one player reference. SetPossession updates that player's
 * team and stamps possessionChangeTime, and Kick and FreePossession both route through it with
 * null. ToDict and LoadDict save and restore position, velocity and holder.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class Ball : MonoBehaviour
{
	/// <summary>
	/// Null when the ball is loose; every possession query and the per-frame follow logic test this
	/// field.
	/// </summary>
	public PlayerBase playerPossession;
	public float possessionChangeTime;

	private Rigidbody rigid;
	private SphereCollider sphereCollider;

	internal float possessionTime { get { return Time.time - possessionChangeTime; } }

	SoccerPrm Prm
	{
		get { return SoccerPrm.instance; }
	}

	void Awake()
	{
		rigid = GetComponent<Rigidbody>();
		sphereCollider = GetComponent<SphereCollider>();
	}

	public void Update()
	{
		if (InPossession())
		{
			DoUpdatePossessed();
		}
	}

	void DoUpdatePossessed()
	{
		if (playerPossession.Role() != PlayerRole.GoalKeeper)
		{
			// Puts the ball one bounding radius ahead along the heading; the radius lift on y is
			// then overwritten by the current height, so a raised ball keeps its height.
			Vector3 ballPos = playerPossession.Pos() + playerPossession.Heading() * playerPossession.BRadius() + Vector3.up * this.radius;
			ballPos.y = this.position.y;
			transform.position = ballPos;
		}
		else
		{
			//goalkeeper offsets toward the goal
			Vector3 toGoal = playerPossession.Team().OpponentsGoal().Center() - playerPossession.Pos();
			toGoal.Normalize();
			// A keeper holds the ball 0.5 units from their position toward the opponents' goal
			// centre.
			transform.position = playerPossession.Pos() + toGoal * 0.5f + Vector3.up * this.radius;
		}

		Vector3 rollAxis = Vector3.Cross(playerPossession.Heading(), Vector3.up);
		// Below a height of 1 the ball is rolled here with physics rotation frozen; higher up,
		// rotation goes back to the rigidbody.
		if (this.position.y < 1f)
		{
			rigid.freezeRotation = true;
			// With speed 5, deltaTime 0.02 and radius 0.11 the angle is sin(0.0207 rad), about
			// 1.19 degrees of roll this frame.
			transform.RotateAround(transform.position, rollAxis, -Mathf.Sin(playerPossession.Speed() * 0.3f * Time.deltaTime * this.radius * 2 * Mathf.PI) * Mathf.Rad2Deg);
		}
		else
		{
			rigid.freezeRotation = false;
		}
	}

	public void Kick(Vector3 v)
	{
		if (!InPossession())
		{
			return;
		}
		// The kicker is recorded before FreePossession clears playerPossession, which would leave
		// nothing to record.
		playerPossession.Team().SetLastPlayerToKick(playerPossession);
		FreePossession();
		rigid.velocity = v;
	}

	public Vector3 position { get { return this.transform.position; } }

	public Vector3 GroundPos()
	{
		Vector3 temp = position;
		temp.y = 0;
		return temp;
	}

	public float friction { get { return sphereCollider.sharedMaterial.dynamicFriction; } }
	public float TimeToCoverDistance(Vector3 A, Vector3 B, float force)
	{
		// Solves v_final² = v² − 2·d·friction and returns (v − v_final)/friction, or −1 when the
		// square is not positive (the ball stops short). With v 2, d 3 and friction 0.5: √1 = 1,
		// time = 2.
		float v = force;
		float dist = Vector3.Distance(A, B);
		float scalar = v * v - 2f * dist * friction;
		if (scalar <= 0)
		{
			return -1f;
		}
		float v_final = Mathf.Sqrt(scalar);
		return (v - v_final) / friction;
	}

	/// <summary>
	///  returns normalized vector of the balls direction
	/// </summary>
	public Vector3 direction
	{
		get
		{
			if (rigid.velocity.magnitude < float.Epsilon)
			{
				return Vector3.zero;
			}
			return rigid.velocity.normalized;
		}
	}

	/// <summary>
	/// predicts the position after time t from the given velocity and the friction
	/// </summary>
	public Vector3 FuturePositionVelocity(Vector3 velocity, float time)
	{
		Vector3 x1 = position;
		Vector3 x2 = velocity * time;

		// Takes ½·friction·t² off along the velocity direction: velocity (4,0,0), t 2 and friction
		// 0.5 give an offset of 8 − 1 = 7 along x.
		float scalar = 0.5f * friction * time * time;
		Vector3 x3 = scalar * velocity.normalized;
		return x1 + x2 - x3;
	}

	public float TimeToReachLine(Vector3 startPoint, Vector3 endPoint)
	{
		Vector2 A = new Vector2(startPoint.x, startPoint.z);
		Vector2 B = new Vector2(endPoint.x, endPoint.z);
		Vector2 C = new Vector2(position.x, position.z);
		// The ball's path is the segment from its position to where its velocity would carry it in
		// 10 seconds, flattened to XZ.
		Vector3 lim = position + Velocity() * 10;
		Vector2 D = new Vector2(lim.x, lim.z);

		bool ok;
		Vector2 P = utils.GetIntersectionPointCoordinates(A, B, C, D, out ok);
		if (!ok)
		{
			// 선의 연장선 어디에서도 만나지 않음.
			return -1;
		}
		return TimeToCoverDistance(position, new Vector3(P.x, 0, P.y), Velocity().magnitude);
	}

	public Vector2 GoalHitPoint(Goal goal, out bool ok)
	{
		Vector2 A = new Vector2(goal.leftPost.position.x, goal.leftPost.position.z);
		Vector2 B = new Vector2(goal.rightPost.position.x, goal.rightPost.position.z);
		Vector2 C = new Vector2(position.x, position.z);
		Vector3 lim = position + Velocity() * 10;
		Vector2 D = new Vector2(lim.x, lim.z);

		// ok is passed straight through from the intersection helper, so callers must check it
		// before using P.
		Vector2 P = utils.GetIntersectionPointCoordinates(A, B, C, D, out ok);
		return P;
	}

	public float TimeToReachGoal(Goal goal)
	{
		return TimeToReachLine(goal.leftPost.position, goal.rightPost.position);
	}


	/// <summary>
	///  if ball is in possession, calculates the speed from the controlling
	///  players velocity. Otherwise returns the speed due to the kick
	/// 	magnitude of the ball's velocity, not the magnitude of the future
	/// 	position
	/// </summary>
	public float Speed()
	{
		if (!InPossession())
		{
			return rigid.velocity.magnitude;
		}
		return playerPossession.Velocity().magnitude;
	}

	public Vector3 FuturePosition(float time)
	{
		// Times under 0.1 return the current position unchanged.
		if (time < 0.1f)
		{
			return this.position;
		}
		//predict position given no control from players. Ball slows down and eventually stops
		if (!InPossession())
		{
			return FuturePositionVelocity(rigid.velocity, time);
		}
		return FuturePositionVelocity(playerPossession.Velocity(), time);
	}

	/// <summary>
	/// stops the ball dead in its tracks and gives no possession
	/// </summary>
	public void Trap()
	{
		rigid.velocity = Vector3.zero;
	}

	//manually set the ball's position
	public void PlaceAtPosition(Vector3 target)
	{
		FreePossession();
		transform.position = target;
		rigid.velocity = Vector3.zero;
	}

	/// <summary>
	///  applies a angular error to the kick dependent on how accurately the
	/// a player can kick (introduces an element of uncertainty into player control)
	/// </summary>
	public static Vector3 AddNoiseToKick(Vector3 ballPos, Vector3 ballTarget)
	{
		// The angular error is at most π·(1 − accuracy), scaled by a random factor in [−1, 1];
		// accuracy 0.9 allows about ±0.31 rad.
		float displacement = (Mathf.PI - Mathf.PI * SoccerPrm.instance.PlayerKickingAccuracy) * Random.Range(-1.0f, 1.0f);
		Vector3 toTarget = ballTarget - ballPos;
		Transformation.Vec2DRotateAroundOrigin(ref toTarget, displacement);
		return toTarget + ballPos;
	}

	internal Vector3 Velocity()
	{
		return rigid.velocity;
	}

	public bool InPossession()
	{
		return (this.playerPossession != null);
	}

	public PlayerBase PlayerPossession()
	{
		return playerPossession;
	}

	public void SetPossession(PlayerBase player)
	{
		// The change time only moves when the holder actually changes, so re-setting the same
		// player keeps possessionTime running.
		if (player != playerPossession)
		{
			this.possessionChangeTime = Time.time;
		}
		if (playerPossession != null && player == null)
		{
			playerPossession.Team().SetControllingPlayer(null);
		}

		// Outside play and the tutorial only a GoalKeeper may hold the ball; anyone else leaves it
		// loose, and the team updates below are skipped.
		if (!PitchBuilder.instance.pitch.GameOn() && !PitchBuilder.instance.pitch.InTutorial() && !(player is GoalKeeper))
		{
			//don't need possession during a goal or throw-in
			playerPossession = null;
			rigid.isKinematic = false;
			return;
		}

		this.playerPossession = player;

		if (player != null)
		{
			// Taking the ball clears the team's pending pass and makes the holder its controlling
			// player.
			player.Team().SetActivePass(null);
			player.Team().SetControllingPlayer(player);
			rigid.isKinematic = false;
		}
		else
		{
			rigid.isKinematic = false;
		}

	}

	public void FreePossession()
	{
		// Unfreezes rotation in case DoUpdatePossessed froze it while the ball was held.
		this.rigid.freezeRotation = false;
		SetPossession(null);
	}

	public HexCell CurrentRegion()
	{
		return PitchBuilder.instance.pitch.GetRegionForPosition(this.position);
	}

	public bool IsSlow()
	{
		return rigid.velocity.magnitude < 0.4f;
	}

	public Dictionary<string, object> ToDict()
	{
		var dict = new Dictionary<string, object>();
		if (InPossession())
		{
			dict["possession"] = playerPossession.ID();
		}
		dict["position"] = transform.position;
		dict["velocity"] = rigid.velocity;
		return dict;
	}

	public void LoadDict(Dictionary<string, object> dict)
	{
		this.transform.position = V3.Parse(dict["position"]);
		rigid.velocity = V3.Parse(dict["velocity"]);
		if (dict.ContainsKey("possession"))
		{
			int ID = int.Parse(dict["possession"].ToString());
			// IDs below 1000 are looked up in the blue team, all others in the red team.
			SoccerTeam team = ID < 1000 ? PitchBuilder.instance.pitch.BlueTeam() : PitchBuilder.instance.pitch.RedTeam();
			PlayerBase possessionPlayer = team.GetPlayerFromID(ID);

			// This goes through the same game-state check, so a field player may not get the ball
			// back outside play.
			SetPossession(possessionPlayer);
		}
		else
		{
			this.SetPossession(null);
		}
	}

	public float radius
	{
		get { return sphereCollider.radius; }
	}

}

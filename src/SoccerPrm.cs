/*
 * Holds the match tuning set in the Inspector in one singleton component registered in Awake. It
 * covers support-spot scoring, player movement and kicking limits, ranges, cooldowns, match
 * length, and display and logging switches. Derived properties give squared distances and a chase
 * range tied to tackle range.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoccerPrm : MonoBehaviour {
	/// <summary>
	/// Assigned by the first instance's Awake, so reads made before any Awake has run find it null.
	/// </summary>
	public static SoccerPrm instance;

	public SoccerPitch.GameVariants variant;

	public enum StartPosition
	{
		Center,
		Blue,
		Red
	}
	public StartPosition startPosition;

	public int winScore = 3;

//make adjsutments here to suit your purposes

  public int   NumSupportSpotsX;
	public int   NumSupportSpotsY;
  public float Spot_PassSafeScore;
  public float Spot_CanScoreFromPositionScore;
  public float Spot_DistFromControllingPlayerScore;
  public float Spot_ClosenessToSupportingPlayerScore;
  public float Spot_AheadOfAttackerScore;
  public float SupportSpotUpdateFreq;
  public float ShootingSpotUpdateFreq;
  public float ChancePlayerAttemptsPotShot;
  public float ChancePlayerDribble;
  public float ChanceOfUsingArriveTypeReceiveBehavior;

  public float KeeperInBallRange;
  public float PlayerInTargetRange;

  public float PlayerMass;
  public float PlayerMaxForce;
  public float PlayerMaxSpeedWithBall;
  public float PlayerMaxSpeedWithoutBall;
  public float KeeperMaxJumpSpeed;
  public float MaxDribbleForce;
  public float PlayerMaxSpeedWithBallSprint;
  public float PlayerMaxSpeedWithoutBallSprint;
  public float MaxDribbleForceSprint;
  public float PlayerMaxTackleSpeed;
  public float PlayerMaxTackleDuration;
  public float PlayerMaxRecoverDuration;

  //the amount of rotation a player's heading can turn per update-step
  //useful for modifying turning speed
  public float PlayerMaxTurnRate;

  //size of player
  public float PlayerScale;
  //player radius needs to be greater than default so that the predecesssor smoothing works better
  public float playerRadius;

  //how close the defender can get to the opponent who is about to recieve the ball (in pixels)
  public float PlayerComfortZone;

  public float MinChaseDistance;
  public float KeeperMaxDistanceFromGoal;

  public float PlayerKickingDistance;

  //how often (in seconds) a player can shoot for goal
  public float PlayerKickFrequency;

  public float MaxShootingForce;
  public float MaxPassingForce;

  public float HighPassDistance;
  public float DistanceFromGoalToPassHeader;

  public float PlayerKickingAccuracy;

  //the number of times a kicking action is tried before it is abandoned
  public int NumAttemptsToFindValidStrike;


  public float WithinRangeOfHome;
  public float WithinRangeOfSupportSpot;

  public float MinPassDist;
  public float GoalkeeperMinPassDist;

  //players further away than this are viewed as being out of the
  //FieldPlayer's visible region
  public float FieldPlayerMaxPassDistance;
  public float GoalKeeperTendingDistance;

  //in pixels. If the ball comes within this distance of the goalkeeper
  //he changes state to intercept the ball.
  public float GoalKeeperInterceptRange;

  public float BallWithinReceivingRange;

  public float TackleDistance;
  /// <summary>
  /// The defend chase range is derived as twice the tackle distance: a TackleDistance of 3 gives 6.
  /// </summary>
  public float DefendChaseDistance { get { return TackleDistance*2; } }

	public bool showStates;
	public bool showIds;
	public bool showNames;
	public bool showSupportSpots;
	public bool showRegions;
	public bool showControllingTeam;
	public bool showTargets;
	public bool showThreadtened;
	public bool showSpeeds;

	public float SeparationCoefficient;
	public float ViewDistance;
	public bool bNonPenetrationConstraint;

	/// <summary>
	/// Squared values let callers compare against squared distances without a square root; a
	/// PlayerComfortZone of 4 yields 16.
	/// </summary>
	public float PlayerComfortZoneSq{ get{return PlayerComfortZone * PlayerComfortZone;} }
	public float WithinRangeOfSupportSpotSq{ get {return WithinRangeOfSupportSpot * WithinRangeOfSupportSpot;} }
	public float TackleDistanceSq { get {return TackleDistance * TackleDistance; } }

	public HexGrid hexGrid;
	public ControlType redTeamControl;
	public ControlType blueTeamControl;


	public float MinDistanceForRandomGoalKick = 15.0f;
	public float MinDistanceForSafeGoalKick = 20.0f;

	public float timeForGame = 180f;
	public float timeExtGame = 60f;

	public float cooldownAfterSteal = 1f;
	public float cooldownAfterDribble = 0.2f;
	public float cooldownAfterKick = 0.5f;
	public float cooldownAfterTackle = 0.5f;

	public bool logTelegrams = false;
    /// <summary>
    /// Gates the final Debug.Log in debug_con, checked only after the player or team filter has
    /// passed.
    /// </summary>
    public bool log_con = false;
    /// <summary>
    /// debug_con reads this only when playerToLog is null; otherwise the player list decides who is
    /// logged.
    /// </summary>
    public SoccerTeam.TeamColor teamToLog;
    public List<PlayerProperties> playerToLog;
	public float DistanceToPlayerPaint = 5;
	public bool goldenGoal = false;
	public int stopsPerAttack = 3;
	public int actionsPerStop = 5;

	void Awake ()
	{
		// A second instance logs an error and leaves the first one in place. Nothing is destroyed,
		// so the duplicate keeps running with its own values.
		if (instance != null)
		{
			Debug.LogError("Singleton violation");
			return;
		}
		instance = this;
	}
	
}

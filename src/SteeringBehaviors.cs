/*
 * The steering of one player. Each behaviour that is on adds a force: seek and arrive drive toward
 * the target, pursuit runs to where the ball is going, separation keeps clear of nearby players
 * and interpose stands between the ball and the target. Calculate sums them and limits the sum to
 * the player's max force; the player's FixedUpdate turns and accelerates by Force, through
 * ForwardComponent (along the heading) and SideComponent (across it).
 */
using System.Collections.Generic;
using UnityEngine;

public class SteeringBehaviors
{
    public enum BehaviorType
    {
        None = 0,
        Seek = 1,
        Arrive = 2,
        Separation = 4,
        Pursuit = 8,
        InterposeBall = 16,
        InterposePlayerAndHomeGoal = 32
    }

    /// <summary>
    /// How hard arrive brakes: the bigger, the earlier it slows down.
    /// </summary>
    private enum Deceleration { Fast = 1, Normal = 2, Slow = 3 }

    private const float DecelerationTweaker = 0.3f;

    /// <summary>
    /// Closer than this, arrive cancels the velocity so the player stands still on the target.
    /// </summary>
    private const float StopDistance = 0.05f;

    /// <summary>
    /// The longest look-ahead of the ball pursuit, in seconds.
    /// </summary>
    private const float MaxLookAheadTime = 1f;

    private PlayerBase player;
    private SoccerPitch pitch;
    private Ball ball;

    private Vector3 steeringForce;
    private Vector3 target;
    private float interposeDist;
    private int flags;

    private static SoccerPrm Prm { get { return SoccerPrm.instance; } }

    public SteeringBehaviors(PlayerBase player, SoccerPitch pitch, Ball ball)
    {
        this.player = player;
        this.pitch = pitch;
        this.ball = ball;
        steeringForce = Vector3.zero;
        target = Vector3.zero;
        flags = 0;
    }

    #region Calculation
    /// <summary>
    /// Sums the forces of the behaviours that are on, limited to the player's max force.
    /// </summary>
    public Vector3 Calculate()
    {
        steeringForce = Vector3.zero;

        if (On(BehaviorType.Separation))
        {
            steeringForce += Separation() * Prm.SeparationCoefficient;
        }
        if (On(BehaviorType.Seek))
        {
            steeringForce += Seek(target);
        }
        if (On(BehaviorType.Arrive))
        {
            steeringForce += Arrive(target, Deceleration.Fast);
        }
        if (On(BehaviorType.Pursuit))
        {
            steeringForce += Pursuit();
        }
        if (On(BehaviorType.InterposeBall))
        {
            steeringForce += Interpose(target, interposeDist);
        }

        steeringForce = Vector3.ClampMagnitude(steeringForce, player.MaxForce());
        return steeringForce;
    }

    /// <summary>
    /// The part of the force along the player's heading.
    /// </summary>
    public float ForwardComponent()
    {
        return Vector3.Dot(player.Heading(), steeringForce);
    }

    /// <summary>
    /// The part of the force across the player's heading, positive toward his side. A force behind
    /// the player counts whole, so he turns round at full rate.
    /// </summary>
    public float SideComponent()
    {
        float side = Vector3.Dot(player.Side(), steeringForce);
        if (Vector3.Dot(player.Heading(), steeringForce) < 0)
        {
            side = (side < 0 ? -1f : 1f) * steeringForce.magnitude;
        }
        return side;
    }

    public Vector3 Force() { return steeringForce; }
    #endregion

    #region Behaviours
    /// <summary>
    /// Full speed toward the target.
    /// </summary>
    private Vector3 Seek(Vector3 target)
    {
        Vector3 toTarget = target - player.Pos();
        toTarget.y = 0f;
        Vector3 desiredVelocity = toTarget.normalized * player.MaxSpeed();
        return desiredVelocity - player.Velocity();
    }

    /// <summary>
    /// Toward the target, slowing down so as to stop on it.
    /// </summary>
    private Vector3 Arrive(Vector3 target, Deceleration deceleration)
    {
        Vector3 toTarget = target - player.Pos();
        toTarget.y = 0f;
        float dist = toTarget.magnitude;

        if (dist < StopDistance)
        {
            return -player.Velocity() * player.Mass();
        }

        float speed = dist / ((float)deceleration * DecelerationTweaker);
        speed = Mathf.Min(speed, player.MaxSpeed());

        Vector3 desiredVelocity = toTarget * speed / dist;
        return desiredVelocity - player.Velocity();
    }

    /// <summary>
    /// Arrives at the point on the ground where the ball will be when the player gets there.
    /// </summary>
    private Vector3 Pursuit()
    {
        Vector3 toBall = ball.position - player.Pos();
        float lookAheadTime = 0f;
        if (player.MaxSpeed() > 0f)
        {
            lookAheadTime = Mathf.Min(toBall.magnitude / player.MaxSpeed(), MaxLookAheadTime);
        }

        Vector3 ballTarget = ball.FuturePosition(lookAheadTime);
        ballTarget.y = 0f;
        return Arrive(ballTarget, Deceleration.Fast);
    }

    /// <summary>
    /// Pushes away from every other player within view distance, the more the nearer.
    /// </summary>
    private Vector3 Separation()
    {
        Vector3 force = Vector3.zero;
        List<PlayerBase> all = new AutoList<PlayerBase>().GetAllMembers();
        foreach (PlayerBase other in all)
        {
            if (other == player || other == null)
            {
                continue;
            }

            Vector3 toAgent = player.Pos() - other.Pos();
            toAgent.y = 0f;
            float dist = toAgent.magnitude;
            if (dist < Mathf.Epsilon || dist > Prm.ViewDistance)
            {
                continue;
            }

            force += toAgent.normalized / dist;
        }
        return force;
    }

    /// <summary>
    /// Stands on the line from the target to the ball, distFromTarget from the target but no
    /// further than halfway to the ball.
    /// </summary>
    private Vector3 Interpose(Vector3 target, float distFromTarget)
    {
        Vector3 toBall = ball.GroundPos() - target;
        toBall.y = 0f;
        float dist = Mathf.Min(distFromTarget, toBall.magnitude * 0.5f);
        return Arrive(target + toBall.normalized * dist, Deceleration.Normal);
    }
    #endregion

    #region Switches
    public Vector3 Target() { return target; }
    public void SetTarget(Vector3 t) { target = t; }

    public bool On(BehaviorType bt)
    {
        return (flags & (int)bt) == (int)bt;
    }

    public void SeekOn() { flags |= (int)BehaviorType.Seek; }
    public void ArriveOn() { flags |= (int)BehaviorType.Arrive; }
    public void PursuitOn() { flags |= (int)BehaviorType.Pursuit; }
    public void SeparationOn() { flags |= (int)BehaviorType.Separation; }
    public void InterposeBallOn(float dist)
    {
        flags |= (int)BehaviorType.InterposeBall;
        interposeDist = dist;
    }

    public void SeekOff() { if (On(BehaviorType.Seek)) flags ^= (int)BehaviorType.Seek; }
    public void ArriveOff() { if (On(BehaviorType.Arrive)) flags ^= (int)BehaviorType.Arrive; }
    public void PursuitOff() { if (On(BehaviorType.Pursuit)) flags ^= (int)BehaviorType.Pursuit; }
    public void SeparationOff() { if (On(BehaviorType.Separation)) flags ^= (int)BehaviorType.Separation; }
    public void InterposeBallOff() { if (On(BehaviorType.InterposeBall)) flags ^= (int)BehaviorType.InterposeBall; }
    public void InterposePlayerOff() { if (On(BehaviorType.InterposePlayerAndHomeGoal)) flags ^= (int)BehaviorType.InterposePlayerAndHomeGoal; }
    #endregion
}

/*
 * Runs the goalkeeper's movement and positioning. Each physics step does one of two things. It
 * either integrates a jump under gravity, or it applies the steering force, clamps speed, moves,
 * resolves overlaps with other players and updates where the keeper looks. GetRearInterposeTarget
 * gives a point on the home goal line level with the ball. TooFarFromGoalMouth measures against
 * that point. BallWithinRangeForIntercept and CanIntercept judge whether the ball is within reach.
 * A jump starts through PlayerBase.Jump and ends here once the keeper is back at ground height.
 */
using UnityEngine;

public class GoalKeeper : PlayerBase
{
    /// <summary>
    /// Facing direction. FixedUpdate turns it toward the ball unless Pitch().GoalKeeperHasBall() is
    /// true; in that case it keeps the last value or whatever SetLookAt wrote.
    /// </summary>
    private Vector3 lookAt = new Vector3(0, 0, 0);

    public GoalKeeper()
    {
    }

    public override void Init(int id, SoccerTeam home_team, Vector3 heading, Vector3 velocity, PlayerProperties properties)
    {
        base.Init(id, home_team, heading, velocity, properties);
    }

    void UpdateJump()
    {
        Debug.Log("Update Jump");
        // Position advances with the current velocity before gravity is added, so each step uses
        // last step's velocity. Called from FixedUpdate, Time.deltaTime equals the fixed step.
        position = position + velocity * Time.deltaTime;
        velocity += Physics.gravity * Time.deltaTime;

        // Landing is detected only by height reaching zero. On the next step the normal steering
        // path runs again.
        if (position.y <= 0)
        {
            jump = false;
        }
    }

    public void FixedUpdate()
    {
        // While airborne, steering is skipped entirely, so the keeper cannot change course
        // mid-jump.
        if (jump)
        {
            UpdateJump();
            return;
        }

        // Calcula las nuevas fuerzas
        steering.Calculate();

        // Revisa la dirección del computo de fuerza
        Vector3 acceleration = steering.Force() / mass;

        // Acelera al jugador en la dirección que tiene que ir
        velocity += acceleration;

        // The force divided by mass is added without scaling by time, so this clamp is what bounds
        // the speed each step.
        velocity = Vector3.ClampMagnitude(velocity, maxSpeed);

        // Modifica la posición
        position += velocity * Time.fixedDeltaTime;

        // Evita que los jugadores se encimen
        if (BaseGameEntity.Prm.bNonPenetrationConstraint)
        {
            // The list of every PlayerBase registered through Init is rebuilt every step and
            // passed to the overlap resolver, together with this keeper.
            var others = new System.Collections.Generic.List<BaseGameEntity>(new AutoList<PlayerBase>().GetAllMembers().ToArray());
            EntityFunctionTemplates.EnforceNonPenetrationContraint(this, others);
        }

        // Mira hacia donde se está moviendo
        if (velocity != Vector3.zero)
        {
            // Heading follows movement only when there is some velocity, so a stopped keeper keeps
            // its last heading.
            heading = velocity.normalized;
        }

        if (!Pitch().GoalKeeperHasBall())
        {
            lookAt = (Ball().position - Pos()).normalized;
        }

        DebugExtension.DebugCircle(GetRearInterposeTarget(), Vector3.up, Color.magenta, 2f, .2f);
    }

    //--------------------------- BallWithinRangeForIntercept -------------------
    //
    //  returns true if the ball comes within the keepers sphere of influence
    //----------------------------------------------------------------------------- 
    public bool BallWithinRangeForIntercept()
    {
        // Height is dropped so that a lofted ball is judged by the point on the ground beneath it.
        Vector3 ball_pos = Ball().position;
        ball_pos.y = 0;
        return Vector3.Distance(Team().HomeGoal().Center(), ball_pos) <=
           BaseGameEntity.Prm.GoalKeeperInterceptRange;
    }

    public bool TooFarFromGoalMouth()
    {
        // No puede estar demasiado lejos de la mitad de la red
        return Vector3.Distance(Pos(), GetRearInterposeTarget()) > BaseGameEntity.Prm.GoalKeeperInterceptRange;
    }

    //-------------------------- GetRearInterposeTarget -------------------------
    //
    //  returns the position the keeper should head for if it wants to stand
    //  in the center of the goal facing the ball
    //-----------------------------------------------------------------------------
    public Vector3 GetRearInterposeTarget()
    {
        float zPosTarget = 0.0f;
        // The posts can lie in either order along z, so the smaller z becomes the lower clamp
        // bound. Example: posts at z -3 and 3, ball at z 10 gives 3, and ball at z 1 gives 1.
        if (Team().HomeGoal().rightPost.position.z < Team().HomeGoal().leftPost.position.z)
        {
            zPosTarget = Mathf.Clamp(Pitch().Ball().position.z, Team().HomeGoal().rightPost.position.z,
                                                                Team().HomeGoal().leftPost.position.z);
        }
        else
        {
            zPosTarget = Mathf.Clamp(Pitch().Ball().position.z, Team().HomeGoal().leftPost.position.z,
                                                                Team().HomeGoal().rightPost.position.z);
        }

        // The x comes from the goal center and y is 0. The clamped ball z becomes the point's z.
        return new Vector3(Team().HomeGoal().Center().x, 0, zPosTarget);
    }

    public Vector3 LookAt()
    {
        return lookAt;
    }

    public void SetLookAt(Vector3 v)
    {
        lookAt = v;
    }

    public bool CanIntercept(Kick kick)
    {
        float ballArriveTime = Ball().TimeToCoverDistance(kick.from, kick.target, kick.power);
        // Reach is the distance run at MaxSpeedWithoutBall during the ball's travel time from
        // kick.from to kick.target, plus the ball and keeper radii.
        float dist = properties.MaxSpeedWithoutBall() * ballArriveTime + Pitch().Ball().radius + BRadius();
        if(dist >= Vector3.Distance(kick.target, Pos()))
        {
            return true;
        }
        return false;
    }
}

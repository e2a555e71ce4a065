/*
 * Goalkeeper states, all built on GlobalKeeperState. Each frame that base lets the keeper grab a
 * loose or opponent-held ball within keeper range and reports TooFarFromGoal to the animator.
 * Msg_GoHome and Msg_ReceiveBall become animator triggers that lead to ReturnHome and
 * InterceptBall. InterceptBall calls CheckKeeperJump, whose trigger leads to KeeperJump.
 * BenchGoal, ReturnHome and PutBallBackInPlay walk the keeper to its home region and hold it
 * there; PutBallBackInPlay also sends both teams' field players home.
 */
using UnityEngine;

public class BenchGoal : GlobalKeeperState
{
    public BenchGoal() { }
    public override void OnEnter()
    {
        // The target is set only while the game is off; during play the keeper keeps whatever
        // target steering already had.
        base.OnEnter();

        if (player != null && !player.Pitch().GameOn())
            player.Steering().SetTarget(player.HomeRegion().center);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (player == null) return;
        // Arrive stays on until AtTarget holds; then the keeper stops and faces the ball.
        if (!player.AtTarget())
        {
            player.Steering().ArriveOn();
        }
        else
        {
            player.Steering().ArriveOff();
            player.SetVelocity(Vector3.zero);
            player.TrackBall();
        }
    }

    public override bool OnMessage(PlayerBase keeper, Telegram telegram)
    {
        return base.OnMessage(keeper, telegram);
    }
}

public class GlobalKeeperState : StatePlayer
{
    private static readonly int TOO_FAR_FROM_GOAL = Animator.StringToHash("TooFarFromGoal");
    private static readonly int MSG_RETURN_HOME = Animator.StringToHash("MessageReturnHome");
    private static readonly int MSG_INTERCEPT_BALL = Animator.StringToHash("MessageInterceptBall");
    private static readonly int KEEPER_JUMP = Animator.StringToHash("KeeperJump");
    public GlobalKeeperState() { }
    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        if(player == null)
        {
            return;
        }

        animator.SetBool(TOO_FAR_FROM_GOAL, keeper.TooFarFromGoalMouth());
        // The grab check runs only when no teammate holds the ball and the keeper does not have
        // it.
        if (!player.Ball().InPossession() || player.Ball().PlayerPossession().Team() != keeper.Team())
        {
            if (!player.inPossession)
            {
                if (keeper.BallWithinKeeperRange() && player.cooldown <= 0)
                {
                    if (player.Ball().InPossession())
                    {
                        if (player.Ball().PlayerPossession().Team() != player.Team())
                        {
                            // An opponent who loses the ball this way gets 0.5 s of cooldown,
                            // which blocks StatePlayer's automatic pickup for that player until it
                            // expires.
                            player.Ball().PlayerPossession().cooldown = 0.5f;
                        }
                        else
                        {
                            base.OnUpdate();
                            return;
                        }
                    }

                    // Trapping and then setting possession hands the ball to the keeper whoever
                    // held it before.
                    keeper.Ball().Trap();
                    keeper.Ball().SetPossession(keeper);
                }
            }
        }

        base.OnUpdate();
    }

    /// <summary>
    /// The triggers are set before delegating, so StatePlayer still handles Msg_AttemptShot for the
    /// keeper.
    /// </summary>
    public override bool OnMessage(PlayerBase keeper, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            case MessageTypes.Msg_GoHome:
                {
                    animator.SetTrigger(MSG_RETURN_HOME);
                }
                break;

            case MessageTypes.Msg_ReceiveBall:
                {
                    animator.SetTrigger(MSG_INTERCEPT_BALL);
                }
                break;
        }

        return base.OnMessage(keeper, telegram);
    }

    /// <summary>
    /// Predicts a shot on the home goal and fires KeeperJump when the keeper cannot run to the
    /// ball's arrival point in time. Only arrivals within 0.3 s count (negative times are
    /// rejected), and only if the ball crosses between the posts along z. Example: an arrival in
    /// 0.2 s at 3 units, with speed 10, needs 0.3 s of running, more than 0.2, so the keeper jumps;
    /// at 1.5 units it needs 0.15 s and the method returns false.
    /// </summary>
    internal bool CheckKeeperJump()
    {
        if (player.Team().IsDefending() && !player.Ball().InPossession() && !player.Pitch().Paused() && player.Pitch().GameOn())  //keeper je defenzivny - pskusim posudit pripadny strel
        {
            float time = player.Ball().TimeToReachGoal(player.Team().HomeGoal());
            if (time > 0.3f || time < 0f)
            {
                return false;
            }

            Vector3 futurePos = player.Ball().FuturePosition(time);

            float clamped = Mathf.Clamp(futurePos.z, player.Team().HomeGoal().MinPost().z, player.Team().HomeGoal().MaxPost().z);

            if (Mathf.Abs(clamped - futurePos.z) > Mathf.Epsilon)
            {
                return false;
            }

            float dist = Vector3.Distance(player.Pos(), futurePos);
            float sTime = dist / player.Speed();

            if (sTime > time)
            {
                animator.SetTrigger(KEEPER_JUMP);
                return true;
            }
        }

        return false;
    }
}

public class InterceptBall : GlobalKeeperState
{
    public InterceptBall() { }
    /// <summary>
    /// Pursuit stays on for the whole state; jump checks wait until cooldown has run out.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        player.Steering().PursuitOn();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (player.cooldown > 0)
            return;

        CheckKeeperJump();
    }

    public override void OnExit()
    {
        base.OnExit();
        player.Steering().PursuitOff();

    }

    public override bool OnMessage(PlayerBase keeper, Telegram telegram)
    {
        return base.OnMessage(keeper, telegram);
    }
}

public class KeeperJump : GlobalKeeperState
{
    public KeeperJump() { }
    /// <summary>
    /// Launches the keeper toward the point where the ball will meet the goal: the 2D hit point
    /// maps to x and z at height 2. The move uses the jump speed cap and arrive steering, and the
    /// state stays atomic until the keeper comes to rest.
    /// </summary>
    public override void OnEnter()
    {
        Debug.LogWarning("Keeper Jump!");
        base.OnEnter();

        player.SetAtomic(true);

        player.Steering().SeekOff();
        player.Steering().SeparationOff();
        player.Steering().ArriveOn();

        bool net;
        Vector2 future = player.Ball().GoalHitPoint(player.Team().HomeGoal(), out net);
        Vector3 target = new Vector3(future.x, 2f, future.y);

        player.SetMaxSpeed(player.properties.MaxSpeedKeeperJump());
        player.Steering().SetTarget(target);
        


        OnUpdate();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Atomic is released only once velocity is essentially zero, after arrive has brought the
        // dive to a stop.
        if (player.Velocity().magnitude <= float.Epsilon)
        {
            player.SetAtomic(false);
        }
    }

    /// <summary>
    /// A dive that ends holding the ball leaves the keeper ready at once. A miss imposes
    /// Prm.cooldownAfterTackle, which delays both the ball grab in GlobalKeeperState and the next
    /// jump check in InterceptBall.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        if (player.inPossession)
        {
            player.cooldown = 0;
        }
        else
        {
            player.cooldown = Prm.cooldownAfterTackle;
        }
        player.SetAtomic(false);
        player.TrackBall();
        player.SetVelocity(Vector3.zero);
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
        player.Steering().SeparationOn();
        player.Steering().SeekOff();
    }

    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            case MessageTypes.Msg_PassToMe:
                return false;
            default:
                return base.OnMessage(e, telegram);
        }
    }

}


public class PutBallBackInPlay : GlobalKeeperState
{
    public PutBallBackInPlay() { }
    public override void OnEnter()
    {
        // Opponents' field players are sent home first, when there are opponents, and then the
        // keeper's own.
        base.OnEnter();
        keeper.Steering().SeekOn();

        if (keeper.Team().Opponents() != null)
        {
            keeper.Team().Opponents().ReturnAllFieldPlayersToHome();
        }

        keeper.Team().ReturnAllFieldPlayersToHome();
    }

    /// <summary>
    /// Seeks the home region centre until inside the region, then stands still. Once the keeper
    /// holds the ball during play, seeking gives way to arrive.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!keeper.InHomeRegion())
        {
            keeper.Steering().SeekOn();
            keeper.Steering().SetTarget(keeper.HomeRegion().center);
            return;
        }

        if (!keeper.Pitch().GameOn())
        {
            keeper.SetVelocity(Vector3.zero);
            return;
        }

        keeper.SetVelocity(Vector3.zero);
        if (!keeper.inPossession)
        {
            return;
        }

        keeper.Steering().SeekOff();
        keeper.Steering().ArriveOn();
    }

    public override void OnExit()
    {
        keeper.Steering().SeekOff();
        keeper.Steering().ArriveOff();
        base.OnExit();
    }

    public override bool OnMessage(PlayerBase e, Telegram t)
    {
        return base.OnMessage(e, t);
    }
}

public class ReturnHome : GlobalKeeperState
{
    public ReturnHome() { }
    public override void OnEnter()
    {
        base.OnEnter();
        keeper.Steering().ArriveOn();
    }

    /// <summary>
    /// Inside the home region the keeper stops and faces the opponents' goal centre; outside it,
    /// the keeper arrives at the home region centre.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (keeper == null)
        {
            return;
        }

        if (keeper.InHomeRegion())
        {
            player.Steering().ArriveOff();
            player.SetVelocity(Vector3.zero);
            keeper.TrackPoint(player.Team().OpponentsGoal().Center());
            return;
        }

        keeper.Steering().ArriveOn();
        keeper.Steering().SetTarget(keeper.HomeRegion().center);
    }

    public override void OnExit()
    {
        base.OnExit();
        keeper.Steering().ArriveOff();
    }

    public override bool OnMessage(PlayerBase e, Telegram t)
    {
        return base.OnMessage(e, t);
    }
}

/*
 * Base for player animator states. It binds each state to a PlayerBase and, on every update,
 * copies game facts into the animator parameters that select transitions. It then applies shared
 * per-frame rules for cooldown, speed caps and automatic ball pickup. Subclasses call
 * base.OnEnter, which resolves the player and runs their own OnUpdate once before the rest of
 * their OnEnter body, and they call base.OnUpdate each frame. AttemptShot chooses between a safe
 * shot offered by the team and a fallback shot at the goal point farthest from the opposing
 * keeper.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatePlayer : StateSoccer
{
    private static readonly int GAME_ON = Animator.StringToHash("GameOn");
    private static readonly int IS_CLOSEST_PLAYER_ON_PITCH_TO_BALL = Animator.StringToHash("IsClosestPlayerOnPitchToBall");
    private static readonly int IN_POSSESSION = Animator.StringToHash("InPossession");
    private static readonly int IN_HOME_REGION = Animator.StringToHash("InHomeRegion");
    private static readonly int TEAM_IN_CONTROL = Animator.StringToHash("TeamInControl");
    private static readonly int IN_GAME = Animator.StringToHash("InGame");
    private static readonly int COOLDOWN = Animator.StringToHash("Cooldown");
    private static readonly int ACTIVE_PASS = Animator.StringToHash("ActivePass");
    private static readonly int ANY_PASS = Animator.StringToHash("AnyPass");

    private static readonly int HAS_ACTION_SEQUENCE = Animator.StringToHash("HasActionSequence");
    private static readonly int TEAM_HAS_ACTION_SEQUENCE = Animator.StringToHash("TeamHasActionSequence");
    private static readonly int ACTION_IS_FOLLOW_PATH = Animator.StringToHash("ActionIsFollowPath");
    private static readonly int ACTION_IS_PASS = Animator.StringToHash("ActionIsPass");
    private static readonly int ACTION_IS_RECEIVE = Animator.StringToHash("ActionIsReceive");
    private static readonly int ACTION_IS_DEFENCE_INSTRUCTION = Animator.StringToHash("ActionIsDefenceInstruction");

    private static readonly int BALL_X_FIELD_POSITION = Animator.StringToHash("BallXFieldPosition");
    private static readonly int ATOMIC = Animator.StringToHash("Atomic");
    private static readonly int DRIBBLE = Animator.StringToHash("Dribble");
    private static readonly int X_FIELD_POSITION = Animator.StringToHash("XFieldPosition");
    private static readonly int PLAYER = Animator.StringToHash("Player");

    /// <summary>
    /// Resolved from the animator's Player integer on first use; it stays null while that id is
    /// negative or unknown to the pitch.
    /// </summary>
    protected PlayerBase player;
    public StatePlayer() { }

    /// <summary>
    /// These casts are unchecked; keeper and fieldPlayer assume the state runs on that kind of
    /// player.
    /// </summary>
    protected GoalKeeper keeper
    {
        get { return (GoalKeeper)player; }
    }
    protected FieldPlayer fieldPlayer
    {
        get { return (FieldPlayer)player; }
    }

    /// <summary>
    /// Records this state in player.properties.currentState, or resolves the player first, then
    /// runs OnUpdate at once so the animator parameters are current on entry.
    /// </summary>
    public override void OnEnter()
    {
        if (player != null)
        {
            player.properties.currentState = this;
        }
        else
        {
            GetPlayer(animator);
        }

        OnUpdate();

        debug_con.print(player, " enters " + GetType().Name + " state");
    }

    /// <summary>
    /// Looks up the id in the pitch held by PitchBuilder. A negative id means no player is assigned
    /// yet and leaves player null.
    /// </summary>
    private void GetPlayer(Animator animator)
    {
        if (player == null)
        {
            int id = animator.GetInteger(PLAYER);
            if (id < 0)
            {
                return;
            }

            player = PitchBuilder.instance.pitch.GetPlayerFromID(id);
            if (player == null)
            {
                return;
            }
            player.properties.currentState = this;
        }
    }

    public override void OnUpdate()
    {
        if (player == null)
        {
            GetPlayer(animator);
        }

        if (animator == null || player == null)
        {
            return;
        }

        // These parameters are the animator's inputs; refreshing them on every update lets
        // transitions see the current frame.
        animator.SetBool(GAME_ON, player.Pitch().GameOn());
        animator.SetBool(IS_CLOSEST_PLAYER_ON_PITCH_TO_BALL, player.IsClosestPlayerOnPitchToBall());
        animator.SetBool(IN_POSSESSION, player.inPossession);
        animator.SetBool(IN_HOME_REGION, player.InHomeRegion());
        animator.SetBool(TEAM_IN_CONTROL, player.Team().InControl());
        animator.SetBool(IN_GAME, player.properties.inGame);
        animator.SetBool(COOLDOWN, player.cooldown > 0); //sets cooldownState but it does not overwrite other states
        // ActivePass is true only for the receiver of the team's active pass; AnyPass is true for
        // every teammate while any active pass is set.
        animator.SetBool(ACTIVE_PASS, player.Team().ActivePass() != null && player.Team().ActivePass().receiver == player);
        animator.SetBool(ANY_PASS, player.Team().ActivePass() != null);
        animator.SetBool(HAS_ACTION_SEQUENCE, player.HasActionSequence());
        animator.SetBool(TEAM_HAS_ACTION_SEQUENCE, player.Team().HasActionSequence());
        // Without an action sequence, all action flags are cleared, so no action state stays
        // selected from an earlier sequence.
        if (!player.HasActionSequence())
        {
            animator.SetBool(ACTION_IS_FOLLOW_PATH, false);
            animator.SetBool(ACTION_IS_PASS, false);
            animator.SetBool(ACTION_IS_RECEIVE, false);
            animator.SetBool(ACTION_IS_DEFENCE_INSTRUCTION, false);
        }
        else
        {
            animator.SetBool(ACTION_IS_FOLLOW_PATH, player.GetCurrentAction() is PlayerPath);
            animator.SetBool(ACTION_IS_PASS, player.GetCurrentAction() is PassMark && player.GetCurrentAction().player == player);
            animator.SetBool(ACTION_IS_RECEIVE, player.GetCurrentAction() is PassMark && ((PassMark)player.GetCurrentAction()).receiver == player);
            animator.SetBool(ACTION_IS_DEFENCE_INSTRUCTION, player.GetCurrentAction() is DefenceInstruction);
        }

        // Both values are fractions of the pitch width measured from the home goal. A player 30
        // units from it on a 100-wide pitch gives 0.3; the ball value uses only the x distance.
        animator.SetFloat(X_FIELD_POSITION, player.DistToHomeGoal() / player.Pitch().PlayingArea().Width());
        animator.SetFloat(BALL_X_FIELD_POSITION, Mathf.Abs(player.Pitch().Ball().position.x - player.Team().HomeGoal().Center().x) / player.Pitch().PlayingArea().Width());
        animator.SetBool(ATOMIC, player.GetAtomic());
        if (player is FieldPlayer) animator.SetBool(DRIBBLE, fieldPlayer.CanDribble());



        // Cooldown drops by the fixed time step on every call and may go negative; each check
        // treats zero or below as ready.
        player.cooldown = player.cooldown - Time.fixedDeltaTime;
        if (player.inPossession)
        {
            player.SetMaxDribbleForce(player.properties.MaxDribbleForce());
            player.SetMaxSpeed(player.properties.MaxSpeedWithBall());

            // A ball carrier with no action of its own clears the whole team's action sequence.
            if (!player.HasActionSequence())
            {
                player.Team().ClearActionSequence();
            }
        }
        else
        {
            // Automatic pickup needs the ball within kicking range, cooldown done and the ball
            // loose. Even then, while the team has an active pass, only its receiver may take the
            // ball, so a teammate cannot cut in on a pass.
            if (player.BallWithinKickingRange() && player.cooldown <= 0)
            {
                if (!player.Ball().InPossession())
                {
                    if (player.Team().ActivePass() == null || player.Team().ActivePass().receiver == player)
                    {
                        player.Pitch().Ball().SetPossession(player);
                    }
                }
            }
            player.SetMaxSpeed(player.properties.MaxSpeedWithoutBall());
        }
    }

    public override void OnExit()
    {
        debug_con.print(player, " exits " + GetType().Name + " state");
    }

    /// <summary>
    /// Msg_AttemptShot forces a shot when the player has the ball, and is reported handled either
    /// way. Other messages return false.
    /// </summary>
    public virtual bool OnMessage(PlayerBase e, Telegram t)
    {
        switch (t.Msg)
        {
            case MessageTypes.Msg_AttemptShot:
                {
                    Debug.Log("Attempt Message");
                    if (player.inPossession)
                    {
                        AttemptShot(true);
                    }
                }
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Human teams shoot on the Kick trigger; AI teams shoot only at a safe target from CanShoot.
    /// CanShoot is consulted only for a forced shot or when closer than
    /// Prm.MinDistanceForSafeGoalKick. A human pressing Kick with an unsafe target still kicks at
    /// it.
    /// </summary>
    public virtual void AttemptShot(bool forceShot = false)
    {
        float forceToApply = player.properties.MaxShootingForce();

        Kick target = null;
        if (forceShot || Vector3.Distance(player.Pos(), player.Team().OpponentsGoal().Center()) < Prm.MinDistanceForSafeGoalKick)
        {
            target = player.Team().CanShoot(player.Ball().position, forceToApply);
        }

        bool option = false;

        if (player.Team().IsHuman())
        {
            option = ControlTriggers.instance.GetTrigger(ControlTriggers.Trigger.Kick);
        }
        else
        {
            option = target != null ? target.safe : false;
        }


        if(option || forceShot)
        {
            if (target == null || !target.safe)
            {
                bool randomKick = false;

                // Near goal, a missing or unsafe target gets about a 5% chance per call of a
                // random shot, since Random.Range must exceed 0.95. A forced shot always takes
                // this path.
                if (Vector3.Distance(player.Pos(), player.Team().OpponentsGoal().Center()) < Prm.MinDistanceForRandomGoalKick)
                {
                    randomKick = Random.Range(0f, 1f) > 0.95f;
                }

                if (randomKick || forceShot)
                {
                    List<Vector3> optionals = new List<Vector3>();
                    optionals.Add(player.Team().OpponentsGoal().Center());
                    // The post candidates are pulled inside the goal by 2.1 ball radii along z;
                    // with a radius of 0.11 that is 0.231 units.
                    optionals.Add(player.Team().OpponentsGoal().MinPost() + Vector3.forward * (player.Ball().radius * 2.1f));
                    optionals.Add(player.Team().OpponentsGoal().MaxPost() - Vector3.forward * (player.Ball().radius * 2.1f));

                    float dist = 0;
                    Vector3 bestTarget = Vector3.zero;

                    // Picks the candidate farthest from the opposing keeper, and a tie keeps the
                    // earlier candidate. With no opponents, the goal centre is chosen.
                    foreach (Vector3 v in optionals)
                    {
                        if (player.Team().Opponents() == null)
                        {
                            bestTarget = v;
                            break;
                        }

                        float dis = Vector3.Distance(v, player.Team().Opponents().Keeper().Pos());

                        if (dis > dist)
                        {
                            dist = dis;
                            bestTarget = v;
                        }
                    }

                    target = new Kick(){
                                        from = player.Ball().position,
                                        target = bestTarget,
                                        power = forceToApply,
                                        highKick = false,
                                        dribble = false
                                      };
                    option = true;
                }
            }
        }

        // Nothing is kicked when no target exists, for example when a human presses Kick far from
        // goal and no random shot is rolled.
        if (option || forceShot)
        {
            if (target != null)
            {
                player.Kick(target);
                return;
            }
        }
    }
}

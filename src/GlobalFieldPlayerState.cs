/*
 * Mirrors game facts into Animator parameters every update and turns team messages into animator
 * triggers, so the animator's transitions pick the player's next state. OnUpdate writes booleans,
 * integers and a float for FieldPlayer instances. It then may fire the tackle trigger while the
 * team defends or is at kickoff. OnMessage handles receive, support, wait, go-home and
 * pass-request messages: it sets steering targets, stores or kicks the pass, and fires the
 * matching trigger. The derived states shown call these base methods first.
 */
using UnityEngine;

public class GlobalFieldPlayerState : StatePlayer
{
    /// <summary>
    /// Parameter ids are hashed once at type load; each name must match a parameter in the animator
    /// controller for the Set calls to take effect.
    /// </summary>
    static readonly int TACKLE = Animator.StringToHash("Tackle");
    static readonly int AT_TARGET = Animator.StringToHash("AtTarget");
    static readonly int KEEPER_HAS_BALL = Animator.StringToHash("GoalKeeperHasBall");
    static readonly int BALL_IN_RANGE = Animator.StringToHash("BallWithinRange");
    static readonly int BALL_IN_RECEIVING_RANGE = Animator.StringToHash("BallInReceivingRange");
    static readonly int HAS_PLAYER_TO_DEFEND = Animator.StringToHash("HasPlayerToDefend");
    static readonly int PLAYER_TO_DEFEND = Animator.StringToHash("PlayerToDefend");
    static readonly int OPPONENT_IN_DEFENCE_REGION = Animator.StringToHash("OpponentInDefenceRegion");
    static readonly int BALL_IN_POSSESSION = Animator.StringToHash("BallInPossession");
    static readonly int BALL_IS_SLOW = Animator.StringToHash("BallIsSlow");
    static readonly int IS_CLOSEST_ON_TEAM = Animator.StringToHash("IsClosestPlayerOnTeam");
    static readonly int TEAM_HAS_RECEIVER = Animator.StringToHash("TeamHasReceiver");
    static readonly int IS_TEAM_DEFENDER = Animator.StringToHash("IsTeamDefender");
    static readonly int GAS = Animator.StringToHash("Gas");
    static readonly int TEAM_IS_ATTACKING = Animator.StringToHash("TeamIsAttacking");
    static readonly int TEAM_IS_DEFENDING = Animator.StringToHash("TeamIsDefending");
    static readonly int IS_DEFENDER = Animator.StringToHash("IsDefender");
    static readonly int IS_ATTACKER = Animator.StringToHash("IsAttacker");
    static readonly int IS_MIDFIELDER = Animator.StringToHash("IsMidfielder");
    static readonly int TEAM_HAS_SUPPORTING_PLAYER = Animator.StringToHash("TeamHasSupportingPlayer");
    static readonly int IN_DEFENCE_REGION = Animator.StringToHash("InDefenceRegion");
    static readonly int BALL_ON_OUR_SIDE = Animator.StringToHash("BallOnOurSide");
    static readonly int HOME_REGION = Animator.StringToHash("HomeRegion");

    /// <summary>
    /// Trigger ids fired from OnMessage, one per handled message type.
    /// </summary>
    static readonly int MSG_RECEIVE_BALL = Animator.StringToHash("MessageReceiveBall");
    static readonly int MSG_SUPPORT_ATTACKER = Animator.StringToHash("MessageSupportAttacker");
    static readonly int MSG_WAIT = Animator.StringToHash("MessageWait");
    static readonly int MSG_GO_HOME = Animator.StringToHash("MessageGoHome");
    static readonly int MSG_PASS_TO_ME = Animator.StringToHash("MessagePassToMe");

    public GlobalFieldPlayerState()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        // base.OnUpdate has already run by this point; nothing further happens until a player is
        // bound, or while the pitch is paused.
        if (player == null || player.Pitch().Paused()) return;

        // A player not in the game only has its speed cap reset to the no-ball value and publishes
        // nothing to the animator.
        if (!player.properties.inGame)
        {
            player.SetMaxSpeed(player.properties.MaxSpeedWithoutBall());
            return;
        }

        if (player is FieldPlayer)
        {
            animator.SetBool(KEEPER_HAS_BALL, player.Pitch().GoalKeeperHasBall());
            animator.SetBool(AT_TARGET, player.AtTarget());
            animator.SetBool(BALL_IN_RANGE, player.BallWithinKickingRange());
            animator.SetBool(BALL_IN_RECEIVING_RANGE, player.BallWithinReceivingRange());
            // With no opponent assigned, PlayerToDefend is written as -1 and
            // OpponentInDefenceRegion as false, so no id from an earlier assignment lingers.
            animator.SetBool(HAS_PLAYER_TO_DEFEND, fieldPlayer.PlayerToDefend() != null);
            if (fieldPlayer.PlayerToDefend() != null)
            {
                animator.SetInteger(PLAYER_TO_DEFEND, fieldPlayer.PlayerToDefend().ID());
                animator.SetBool(OPPONENT_IN_DEFENCE_REGION, player.Team().IsDefendingRegion(fieldPlayer.PlayerToDefend().CurrentRegion()));
            }
            else
            {
                animator.SetInteger(PLAYER_TO_DEFEND, -1);
                animator.SetBool(OPPONENT_IN_DEFENCE_REGION, false);
            }

            animator.SetBool(BALL_IN_POSSESSION, player.Ball().InPossession());
            animator.SetBool(BALL_IS_SLOW, player.Ball().IsSlow());
            animator.SetBool(IS_CLOSEST_ON_TEAM, player.isClosestTeamMemberToBall());
            animator.SetBool(TEAM_HAS_RECEIVER, player.Team().Receiver() != null);
            animator.SetBool(IS_TEAM_DEFENDER, player.Team().Defender() == player);
            // Gas is the only float parameter; Tackle fills it with the tackle duration and drains
            // it.
            animator.SetFloat(GAS, player.properties.gas);
            animator.SetBool(TEAM_IS_ATTACKING, player.Team().IsAttacking());
            animator.SetBool(TEAM_IS_DEFENDING, player.Team().IsDefending());
            animator.SetBool(IS_DEFENDER, player.Role() == PlayerRole.Defender);
            animator.SetBool(IS_ATTACKER, player.Role() == PlayerRole.Attacker);
            animator.SetBool(IS_MIDFIELDER, player.Role() == PlayerRole.Midfielder);
            animator.SetBool(TEAM_HAS_SUPPORTING_PLAYER, player.Team().SupportingPlayer() != null);
            animator.SetBool(IN_DEFENCE_REGION, player.Team().IsDefendingRegion(player.CurrentRegion()));
            animator.SetBool(BALL_ON_OUR_SIDE, player.Team().IsOurSide(player.Ball().position));
            animator.SetInteger(HOME_REGION, player.HomeRegion().id);
        }

        // Both tackle paths need no keeper holding the ball, a FieldPlayer, cooldown at or below
        // zero, and isReadyForNextTackle.
        if (player.Team().IsDefending() || player.Team().InKickoff())
        {
            if (!player.Pitch().GoalKeeperHasBall() && player is FieldPlayer && player.cooldown <= 0f)
            {
                if (!player.Team().IsHuman())
                {
                    // AI players tackle on their own when within TackleDistanceSq (a squared
                    // distance, compared without a square root) and not the nearest player on the
                    // pitch to the ball.
                    if (player.DistSqToBall() <= StateSoccer.Prm.TackleDistanceSq && !player.IsClosestPlayerOnPitchToBall() && fieldPlayer.isReadyForNextTackle())
                    {
                        animator.SetTrigger(TACKLE);
                    }
                }
                else
                {
                    // On a human team only the team's closest player tackles, and only when the
                    // Tackle control trigger is set.
                    if (player.isClosestTeamMemberToBall() && ControlTriggers.instance.GetTrigger(ControlTriggers.Trigger.Tackle) && fieldPlayer.isReadyForNextTackle())
                    {
                        animator.SetTrigger(TACKLE);
                    }
                }
            }
        }
    }
    override public void OnExit()
    {
        base.OnExit();
    }
    override public bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            case MessageTypes.Msg_ReceiveBall:
                {
                    // ExtraInfo must be a Kick; any other type makes the cast throw.
                    var kick = (Kick)telegram.ExtraInfo;
                    player.Steering().SetTarget(kick.target);
                    // The kick is stored both as payload and as the team's active pass, which
                    // ReceiveBall and Tackle read back through ActivePass.
                    player.payload = kick;
                    player.Team().SetActivePass(kick);
                    animator.SetTrigger(MSG_RECEIVE_BALL);
                    return true;
                }

            case MessageTypes.Msg_SupportAttacker:
                {
                    // A player already supporting returns true without moving its target or
                    // refiring the trigger, so repeated requests don't restart the state.
                    if (player.IsCurrentState(typeof(SupportAttacker)))
                    {
                        return true;
                    }
                    player.Steering().SetTarget(player.Team().GetSupportSpot());
                    animator.SetTrigger(MSG_SUPPORT_ATTACKER);

                    return true;
                }

            case MessageTypes.Msg_Wait:
                {
                    animator.SetTrigger(MSG_WAIT);

                    return true;
                }

            case MessageTypes.Msg_GoHome:
                {
                    animator.SetTrigger(MSG_GO_HOME);

                    return true;
                }

            case MessageTypes.Msg_PassToMe:
                {
                    var kick = (Kick)telegram.ExtraInfo;
                    // During an action sequence, the pass is allowed only when the current action
                    // is a PassMark whose receiver is the sender; otherwise the request is
                    // declined.
                    if (player.HasActionSequence())
                    {
                        if (!(player.GetCurrentAction() is PassMark))
                        {
                            return false;
                        }
                        PassMark mark = (PassMark)player.GetCurrentAction();
                        if (mark.receiver == null)
                        {
                            return false;
                        }
                        if (mark.receiver.ID() != telegram.Sender)
                        {
                            return false;
                        }
                    }

                    // The request is also declined while a teammate is already the team's
                    // receiver, or when this player lacks the ball.
                    if (player.Team().Receiver() != null || !player.inPossession)
                    {
                        debug_con.print(player, " cannot make requested pass <cannot kick ball>");
                        return false;
                    }

                    player.Kick(kick);
                    debug_con.print(player, " Passed ball to requesting player");
                    // The receiver is told at once with Msg_ReceiveBall carrying the same kick;
                    // its handler then sets that kick as the active pass.
                    StateSoccer.Dispatcher.DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY, player.ID(), kick.receiver.ID(), MessageTypes.Msg_ReceiveBall, kick);

                    animator.SetTrigger(MSG_PASS_TO_ME);
                    return true;
                }
        }

        // Messages not handled here fall through to StatePlayer.
        return base.OnMessage(e, telegram);
    }
}

/*
 * Moves a player to collect a pass. OnEnter picks arrive or pursuit based on the team's active
 * pass. Each update, arrive steers to the pass target and pursuit steers to the ball. Reaching the
 * target switches to pursuit so the player closes on the ball.
 */
using UnityEngine;

public class ReceiveBall : GlobalFieldPlayerState
{
    public ReceiveBall()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();

        Kick pass = player.Team().ActivePass();
        // Arrive is used only for a pass not flagged forcePursuit. The player must also be in a
        // hot region, or win the random roll against ChanceOfUsingArriveTypeReceiveBehavior, and
        // have no opponent within 70 units. Every other case pursues.
        if (pass != null && pass.forcePursuit == false)
        {
            if (player.InHotRegion() || utils.RandFloat() < StateSoccer.Prm.ChanceOfUsingArriveTypeReceiveBehavior)
            {
                if (!player.Team().IsOpponentWithinRadius(player.Pos(), 70f))
                {
                    player.Steering().ArriveOn();
                    debug_con.print(player, " enters receive state (Using Arrive)");
                }
                else
                {
                    player.Steering().PursuitOn();
                    debug_con.print(player, " enters receive state (Using Pursuit)");
                }
            }
            else
            {
                player.Steering().PursuitOn();
                debug_con.print(player, " enters receive state (Using Pursuit)");
            }
        }
        else
        {
            player.Steering().PursuitOn();
            debug_con.print(player, " enters receive state (Using Pursuit)");
        }
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        // Without an active pass, steering stays as it was.
        if (player.Team().ActivePass() == null)
        {
            return;
        }

        // The pursuit flag set in OnEnter, or after reaching the target, decides which target is
        // used.
        if (player.Steering().On(SteeringBehaviors.BehaviorType.Pursuit))
        {
            player.Steering().SetTarget(player.Ball().position);
        }
        else
        {
            player.Steering().SetTarget(fieldPlayer.Team().ActivePass().target);
        }

        //if the ball comes close enough to the player or if his state is set to wait then he should change
        //state to chase the ball
        if (player.AtTarget())
        {
            // Pursuit stays on from here, so following updates track the ball instead of the pass
            // target.
            player.Steering().ArriveOff();
            player.Steering().PursuitOn();
        }
    }
    override public void OnExit()
    {
        base.OnExit();
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
    }
    override public bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            // Pass requests are refused while receiving.
            case MessageTypes.Msg_PassToMe:
                return false;
            default:
                return base.OnMessage(e, telegram);
        }
    }
}

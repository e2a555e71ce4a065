/*
 * Holds the team's support spot and asks for passes. OnEnter registers the player as the team's
 * supporting player and arrives at the spot. Each update runs only when the pitch is unpaused, the
 * player lacks the ball and is still the registered supporter. The player then follows spot
 * changes and requests a pass to its position when a safe shot exists or when it is unthreatened
 * at the spot. It requests one to its target when it could get there first. OnExit unregisters
 * only if still registered.
 */
using UnityEngine;

public class SupportAttacker : GlobalFieldPlayerState
{
    public SupportAttacker()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();

        //set the appropriate steering behavior
        player.Steering().ArriveOn();

        //register the spot
        player.Steering().SetTarget(player.Team().GetSupportSpot());

        //register self as supporting player
        player.Team().SetSupportingPlayer(player);
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        if (player.Pitch().Paused()) return;

        if (player.inPossession)
        {
            return;
        }

        // Once another player is registered as supporter, this one stops acting.
        if (player.Team().SupportingPlayer() != player)
        {
            return;
        }

        // Unity's Vector3 inequality ignores tiny differences, so only a real change of the
        // support spot resets the target and arrive.
        if (player.Team().GetSupportSpot() != player.Steering().Target())
        {
            player.Steering().SetTarget(player.Team().GetSupportSpot());
            player.Steering().ArriveOn();
        }

        Kick shot = player.Team().CanShoot(player.Pos(), StateSoccer.Prm.MaxShootingForce);

        // A safe shot from the current position prompts a pass request; several requests can be
        // made in one update.
        if (shot != null && shot.safe)
        {
            player.Team().RequestPass(fieldPlayer, player.Pos());
        }

        if (player.AtTarget())
        {
            player.Steering().ArriveOff();
            player.TrackBall();
            player.SetVelocity(Vector3.zero);

            if (!player.IsThreatened())
            {
                player.Team().RequestPass(fieldPlayer, player.Pos());
            }
        }

        if (player.Team().ControllingPlayer() != null)
        {
            float distToPoint = Vector3.Distance(player.Pos(), player.Steering().Target());
            // Player time is distance over max speed; ball time treats the controller's max pass
            // force as a speed. For example, 30 units at speed 10 takes 3, versus 60 units at
            // force 30 taking 2.
            float timeToPoint = distToPoint / player.MaxSpeed();
            float distToControllerDest = Vector3.Distance(player.Team().ControllingPlayer().Pos(), player.Steering().Target());
            float timeBallToPoint = distToControllerDest / player.Team().ControllingPlayer().properties.MaxPassForce();
            // float.MaxValue stands when the team has no opponents, which makes the first
            // condition below true.
            float distOpponentToPoint = float.MaxValue;
            if (player.Team().Opponents() != null) {
                PlayerBase closestOpponent = player.Team().Opponents().GetClosestPlayerToPosition(player.Steering().Target());
                distOpponentToPoint = Vector3.Distance(closestOpponent.Pos(), player.Steering().Target());
            }


            // The request goes out if the nearest opponent is farther from the target than this
            // player, or if this player would reach it before a pass.
            if (distOpponentToPoint > distToPoint || timeToPoint < timeBallToPoint)
            {
                player.Team().RequestPass(fieldPlayer, player.Steering().Target());
            }
        }
    }
    override public void OnExit()
    {
        base.OnExit();

        // Checked so a player that already lost the role doesn't clear another player's
        // registration.
        if (player.Team().SupportingPlayer() == player)
        {
            player.Team().SetSupportingPlayer(null);
        }
        player.Steering().ArriveOff();
    }

    override public bool OnMessage(PlayerBase e, Telegram telegram)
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

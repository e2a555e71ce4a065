/*
 * Sends a player back to its home region and keeps it there. While the game is off, the player
 * arrives at the region's transform position. While it is on, the player picks an opponent to mark
 * when the team defends, or clears the mark otherwise. At the target it stops, faces the ball, and
 * now and then wanders to a random point in the region.
 */
using UnityEngine;

public class ReturnToHomeRegion : GlobalFieldPlayerState
{
    public ReturnToHomeRegion()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();
        player.Steering().ArriveOff();
        // OnEnter aims at the region center, while OnUpdate, when the game is off, uses the
        // region's transform position instead.
        player.Steering().SetTarget(player.HomeRegion().center);
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        player.Steering().ArriveOn();
        if (!player.Pitch().GameOn())
        {
            player.Steering().SetTarget(player.HomeRegion().transform.position);
            return;
        }
        else
        {
            if (player.Team().IsDefending())
            {
                // A null pick leaves any earlier assignment in place.
                PlayerBase opponent = player.Team().GetBestPlayerToDefend(fieldPlayer);
                if (opponent != null)
                {
                    fieldPlayer.SetPlayerToDefend(opponent);
                }
            }
            else
            {
                fieldPlayer.SetPlayerToDefend(null);
            }
        }

        if (player.AtTarget())
        {
            player.SetVelocity(Vector3.zero);
            player.TrackBall();
            // The roll passes on roughly one update in a hundred, giving occasional small moves
            // within the region.
            if (player.Pitch().GameOn() && Random.Range(.0f, 1f) > 0.99f)
                player.Steering().SetTarget(player.HomeRegion().randomPoint);
        }
    }
    override public void OnExit()
    {
        base.OnExit();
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

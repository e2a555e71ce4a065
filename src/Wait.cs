using UnityEngine;

public class Wait : GlobalFieldPlayerState
{
    public Wait()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();

        //if the game is not in play make sure the target is the center of the home region
        if (!player.Pitch().GameOn())
        {
            player.Steering().SetTarget(player.HomeRegion().center);
        }
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        //if this player is not at the position it is supposed to be in then it should
        //continue to seek towards it. Once it gets there it should face the ball
        if (!player.AtTarget())
        {
            player.Steering().ArriveOn();

            return;
        }
        else
        {
            player.Steering().ArriveOff();
            player.SetVelocity(Vector3.zero);

            //the player should keep his eyes on the ball!
            player.TrackBall();

            //if this player's team is in control and he is not the attacker and is further up the field than the
            //attacker he should request a pass.
            if (!player.Team().IsHuman() && player.Team().InControl() && (!player.isControllingPlayer()) && player.isAheadOfAttacker())
            {
                player.Team().RequestPass(fieldPlayer, player.Pos());

                return;
            }

            if (player.Team().IsDefending() && !player.Pitch().GoalKeeperHasBall())
            {
                PlayerBase opponent = player.Team().GetBestPlayerToDefend(fieldPlayer);
                if (opponent != null)
                {
                    fieldPlayer.SetPlayerToDefend(opponent);

                    return;
                }
            }
        }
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

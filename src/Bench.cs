/*
 * Field player state that walks the player to the centre of the pitch's bench and keeps them
 * there.
 */
using UnityEngine;

public class Bench : GlobalFieldPlayerState
{

    public override void OnEnter()
    {
        base.OnEnter();
        if (player == null) return;
        player.Steering().SeekOff();
        player.Steering().SetTarget(player.Pitch().Bench().center);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (player == null) return;
        // Arrive steering runs until the target is reached. After that the player is held still on
        // every update while still tracking the ball.
        if (!player.AtTarget())
        {
            player.Steering().ArriveOn();
            return;
        }
        else
            player.Steering().ArriveOff();
        player.SetVelocity(Vector3.zero);
        player.TrackBall();
    }

    public override void OnExit()
    {
        player.Steering().SeekOff();
        player.Steering().ArriveOff();
        base.OnExit();
    }

    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
        return base.OnMessage(e, telegram);
    }

}

/*
 * Field player state that steers toward the ball with separation on, retargeting the ball's
 * position on every update.
 */
using UnityEngine;

public class ChaseBall : GlobalFieldPlayerState
{

    public override void OnEnter()
    {
        base.OnEnter();
        player.Steering().SeparationOn();
    }

    public override void OnUpdate()
    {
        // While the pitch is paused the whole update is skipped, including the base update.
        if(player.Pitch().Paused()) return;
        base.OnUpdate();
        // A slow ball is sought directly; otherwise pursuit is used, so exactly one of the two is
        // active after each update.
        if(player.Ball().IsSlow())
        {
            player.Steering().PursuitOff();
            player.Steering().SeekOn();
        }
        else
        {
            player.Steering().PursuitOn();
            player.Steering().SeekOff();
        }
        player.Steering().SetTarget(player.Ball().position);
    }
    public override void OnExit()
    {
        base.OnExit();
        player.Steering().PursuitOff(); 
        player.Steering().SeekOff();
    }

    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
		switch(telegram.Msg)
		{
            // Pass requests are refused with false and are not passed on to the base handler.
            case MessageTypes.Msg_PassToMe:
                return false;
		}
        return base.OnMessage(e, telegram);
    }

}

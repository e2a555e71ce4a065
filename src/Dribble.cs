/*
 * Moves a player forward with the ball by a series of small kicks. OnEnter turns seek on toward a
 * point 50 units ahead along the current heading, clamped inside the playing area with a 30 unit
 * margin. Each update while the player holds the ball, the player kicks the ball along its heading
 * at dribble force. OnExit stops the player and clears steering.
 */
using UnityEngine;

public class Dribble : GlobalFieldPlayerState
{
    public Dribble()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();
        player.Steering().PursuitOff();
        player.Steering().SeekOn();
        player.Steering().SeparationOff();
        player.Steering().ArriveOff();

        // For example, at (0,0,0) heading (1,0,0), the target is (50,0,0) before clamping.
        Vector3 dribbleTarget = player.Pos() + player.Heading() * 50;
        dribbleTarget = player.Pitch().PlayingArea().Clamp(dribbleTarget, 30);
        player.Steering().SetTarget(dribbleTarget);
    }
    override public void OnUpdate()
    {
        base.OnUpdate();
        player.SetMaxSpeed(player.properties.MaxSpeedWithBall());

        if (player.inPossession)
        {
            Vector3 heading = player.Heading();
            // The kick target is one unit from the ball along the heading, so it only gives the
            // direction; the strength comes from MaxDribbleForceSprint.
            Kick kick = new Kick() { from = player.Ball().position, target = player.Ball().position + heading, highKick = false, dribble = true, forcePursuit = false, power = StateSoccer.Prm.MaxDribbleForceSprint };
            player.Kick(kick);
        }
    }
    override public void OnExit()
    {
        base.OnExit();
        player.TrackBall();
        player.SetVelocity(Vector3.zero);
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
        player.Steering().SeekOff();
    }
    override public bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            // Refusing pass requests keeps the base handler from kicking the ball away to the
            // requester mid-dribble.
            case MessageTypes.Msg_PassToMe:
                return false;
            default:
                return base.OnMessage(e, telegram);
        }
    }
}

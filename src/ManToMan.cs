/*
 * Marks an assigned opponent by seeking a point between that opponent and this team's home goal,
 * and turns to watch the ball once there. OnExit clears the assignment and steering.
 */
using UnityEngine;

public class ManToMan : GlobalFieldPlayerState
{
    public ManToMan()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();
        player.Steering().SeekOn();
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        // With no opponent assigned, the previous target stays unchanged.
        if (fieldPlayer.PlayerToDefend() == null)
        {
            return;
        }

        // The target lies 20% of the way from the opponent to the goal center; an opponent at
        // (0,0,0) with the center at (100,0,0) gives (20,0,0).
        Vector3 targetPos = Vector3.Lerp(fieldPlayer.PlayerToDefend().Pos(), player.Team().HomeGoal().Center(), 0.2f);
        player.Steering().SetTarget(targetPos);
        if (player.AtTarget())
        {
            player.TrackBall();
        }
    }
    override public void OnExit()
    {
        base.OnExit();
        // Clearing the assignment makes the base OnUpdate publish PlayerToDefend as -1 from then
        // on.
        fieldPlayer.SetPlayerToDefend(null);
        player.Steering().ArriveOff();
        player.Steering().SeekOff();
        player.Steering().InterposePlayerOff();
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

/*
 * Runs a timed tackle lunge. OnEnter makes the player atomic, seeks a point 10 units toward where
 * the ball will be in 0.4 seconds, fills gas with the tackle duration, zeroes cooldown, fires
 * onTackle and runs a first update. Each update takes the ball when in kicking range: from an
 * opposing holder, or loose unless a pass is meant for a teammate. Gas drains by frame time. When
 * gas runs out, the player arrives. Without the ball, it starts the cooldown once and stays atomic
 * until cooldown drops below zero.
 */
using UnityEngine;

public class Tackle : StatePlayer
{
    public Tackle()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();
        player.SetAtomic(true);
        player.Steering().SeekOn();
        player.Steering().SeparationOff();
        player.Steering().ArriveOff();

        Vector3 ballPosition = player.Pitch().Ball().FuturePosition(0.4f);
        // Flattening the height keeps the heading on the ground plane.
        ballPosition.y = 0f;
        Vector3 heading = (ballPosition - player.Pos()).normalized;
        // The lunge target is always 10 units from the player; a ball predicted 40 units away
        // still gives a target 10 units toward it.
        ballPosition = player.Pos() + heading * 10;

        player.Steering().SetTarget(ballPosition);

        player.properties.gas = player.properties.TackleDuration();
        player.cooldown = 0f;

        if (fieldPlayer.onTackle != null)
        {
            fieldPlayer.onTackle();
        }

        // Running an update at once lets a ball already in range be taken on the first frame.
        OnUpdate();
    }

    override public void OnUpdate()
    {
        base.OnUpdate();

        if (player.BallWithinKickingRange())
        {
            if (player.Ball().InPossession())
            {
                if (player.Ball().PlayerPossession().Team() != player.Team())
                {
                    // The robbed player gets a cooldown (0.5 in the tutorial), then Recover runs,
                    // and only then does possession move to the tackler.
                    player.Ball().PlayerPossession().cooldown = player.Pitch().InTutorial() ? 0.5f : StateSoccer.Prm.cooldownAfterSteal;
                    player.Ball().PlayerPossession().Recover();
                    player.Pitch().Ball().SetPossession(player);
                }
            }
            else
            {
                // A loose ball is claimed unless the team has a pass in flight to a different
                // teammate.
                if (player.Team().ActivePass() == null || player.Team().ActivePass().receiver == player)
                {
                    player.Pitch().Ball().SetPossession(player);
                }
            }
        }

        if (player.properties.gas <= 0f)
        {
            player.Steering().ArriveOn();
            player.Steering().SeekOff();

            if (player.inPossession)
            {
                // With the ball, atomic is released right away and no cooldown applies.
                player.cooldown = 0f;
                player.SetAtomic(false);
            }
            else
            {
                // float.MinValue marks that the cooldown has been started, so it is set only once;
                // later updates just wait for it to fall below zero.
                if (player.properties.gas != float.MinValue)
                {
                    player.cooldown = StateSoccer.Prm.cooldownAfterTackle;
                    player.properties.gas = float.MinValue;
                }
                else
                {
                    if (player.cooldown < 0f)
                    {
                        player.SetAtomic(false);
                    }
                }
            }

            return;
        }

        player.Steering().SeparationOff();
        player.SetMaxSpeed(player.properties.MaxSpeedTackle());
        // Gas counts down in seconds, so the lunge lasts about TackleDuration.
        player.properties.gas -= Time.deltaTime;
    }
    override public void OnExit()
    {
        base.OnExit();
        // On exit, a successful tackle clears cooldown and faces the ball; a miss sets the tackle
        // cooldown and stops the player. Both paths restore separation and drop atomic.
        if (player.inPossession)
        {
            player.cooldown = 0f;
            player.TrackBall();
        }
        else
        {
            player.cooldown = StateSoccer.Prm.cooldownAfterTackle;
            player.SetVelocity(Vector3.zero);
        }
        player.SetAtomic(false);
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
        player.Steering().SeparationOn();
        player.Steering().SeekOff();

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

/*
 * Field-player states that carry out a scripted action sequence, plus two states that simply hold
 * the player still. An animator drives each state through OnEnter, OnUpdate and OnExit. FollowPath
 * walks a PlayerPath one waypoint at a time and, when a PassMark comes next, asks the passer for
 * the ball. PassMarkPass brings the passer to its start point and kicks once asked, and
 * PassMarkReceive runs to the pass end point and keeps asking for the ball. They coordinate
 * through Msg_PassToMe and Msg_ReceiveBall telegrams and through player.NextAction(), which
 * advances the shared sequence so the animator's action flags pick the next state.
 */
using UnityEngine;

public class FollowPath : StatePlayer
{
    public FollowPath() { }
    /// <summary>
    /// base.OnEnter has already run OnUpdate once before seeking is switched on here. The closing
    /// Next() then aims steering at the first waypoint; if the path yields no point, the previous
    /// steering target stays in place.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        player.Steering().SeekOn();
        player.SetAtomic(false);

        Next();
    }

    /// <summary>
    /// Advances the current PlayerPath and points steering at the new waypoint. It returns false
    /// when there is no sequence, when the current action is not a path, or when path.Next()
    /// reports no further point; OnUpdate treats false as the end of the path.
    /// </summary>
    public bool Next()
    {
        if (!player.HasActionSequence())
        {
            return false;
        }

        if (!(player.GetCurrentAction() is PlayerPath))
        {
            return false;
        }

        PlayerPath path = (PlayerPath)player.GetCurrentAction();

        if (path != null && path.Next())
        {
            Vector3 v = path.positionsConverted[path.i];
            player.Steering().SetTarget(v);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Asks the passer of the upcoming PassMark to kick now, sending the kick from GetKick as the
    /// telegram payload. GetNextAction is cast without a check, so callers reach this only after
    /// confirming that the next action is a PassMark.
    /// </summary>
    private void RequestPass()
    {
        PassMark p = (PassMark)player.GetNextAction();
        MessageDispatcher.Instance().DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY,
                     player.ID(),
                     p.player.ID(),
                     MessageTypes.Msg_PassToMe,
                     p.GetKick());
    }

    /// <summary>
    /// Each frame, while the current action is a path, this looks for a chance to call for the
    /// upcoming pass and lets the passer of a goal-kick PassMark shoot. When the current waypoint
    /// is reached, it either moves on or completes the path so the sequence advances.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!(player.GetCurrentAction() is PlayerPath))
        {
            return;
        }
        PlayerPath path = (PlayerPath)player.GetCurrentAction();

        if (player.GetNextAction() is PassMark)
        {
            PassMark pass = (PassMark)player.GetNextAction();

            if (pass.receiver == player)
            {
                // A human player holding the Smart trigger asks for the ball at once, from
                // wherever the passer now stands, and skips the timing search below.
                if (player.Team().IsHuman() && ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Smart))
                {
                    pass.startPosition = pass.player.Pos();
                    RequestPass();
                }
                else if ((path.i * 2) >= path.count || (player.Team().IsHuman() && ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Smart)))
                {
                    //je v druhe polovine trasy a mohol by som mu pasnut
                    for (int hh = 1; hh < 4; hh++)
                    {
                        // For a human team without the Smart trigger held, only the first
                        // candidate is examined.
                        if (player.Team().IsHuman() && hh > 1 && !ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Smart))
                        {
                            break;
                        }

                        // Candidates run from the path's end back toward the player: hh = 1 takes
                        // index count, hh = 2 takes halfway along the remaining stretch, and hh =
                        // 3 takes a third of the way. With i = 6 and count = 10 the indices are
                        // 10, 8 and 7, because (10 - 6) / 3 truncates to 1.
                        int targetIndex = path.i + (path.count - path.i) / hh;
                        Vector3 potentialTarget = path.Evaluate(targetIndex);
                        float timeLeft = path.EvaluateLengthLeft(targetIndex) / player.Speed(); //čas v ktorom som tam ja

                        float passDistance = Vector3.Distance(player.Ball().position, potentialTarget);
                        // Ball travel time is estimated as distance divided by the passer's
                        // maximum pass force, treated as a speed; a 20-unit pass at force 10 takes
                        // 2 seconds.
                        float stime = passDistance / pass.player.properties.MaxPassForce(); //cas v ktorom uz tam bude lopta

                        // && binds tighter than ||. An AI team therefore needs the ball's travel
                        // time to exceed this player's time for the candidate, while a human team
                        // qualifies only while holding the Smart trigger.
                        if (!player.Team().IsHuman() && stime > timeLeft || (player.Team().IsHuman() && ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Smart)))
                        {
                            Kick kick = new Kick(pass.player, player, potentialTarget, pass.player.properties.MaxPassForce());
                            bool safe = false;

                            // The end-of-path candidate and any human pass skip the opponent test;
                            // nearer candidates must pass IsKickSafeFromAllOpponents.
                            if (hh == 1 || player.Team().IsHuman())
                            {
                                safe = true;
                            }
                            else
                            {
                                safe = player.Team().IsKickSafeFromAllOpponents(kick);
                            }

                            // An AI pass must also fall within this player's MaxPassDistance. A
                            // qualifying candidate overwrites the PassMark's start and end points,
                            // so the passer and PassMarkReceive use the new point, and the first
                            // match ends the search.
                            if ((passDistance <= player.properties.MaxPassDistance() && safe) || player.Team().IsHuman())
                            {
                                pass.startPosition = pass.player.Pos();
                                pass.endPosition = potentialTarget;

                                RequestPass();
                                return;
                            }
                        }
                    }
                }
            }

            // When this player is itself the passer of a goal-kick PassMark, it tries to shoot
            // while still on the path. An AI player tries every frame; a human player tries only
            // while the Smart trigger is held.
            if (pass.player == player && pass.goalKick)
            {
                if (player.Team().IsHuman())
                {
                    if (ControlTriggers.instance.GetTrigger(ControlTriggers.Trigger.Smart))
                    {
                        AttemptShot();

                        // If the player still has the ball after the attempt, the path is
                        // abandoned and the sequence moves on, with the PassMark's start set to
                        // the current position.
                        if (player.inPossession)
                        {
                            Debug.LogWarning("Attempt shot");
                            pass.startPosition = player.Pos();
                            path.SetComplete();
                            player.NextAction();
                            return;
                        }
                    }
                }
                else
                {
                    AttemptShot();
                }
            }
        }

        // Reaching a waypoint moves on to the next one. When none remains, the path is marked
        // complete and NextAction hands control to the following action.
        if (player.AtTarget())
        {
            if (!Next())
            {
                path.SetComplete();
                player.NextAction();
            }
        }
    }

    /// <summary>
    /// Seeking was switched on in OnEnter, so it is switched off here when the state is left.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        player.Steering().SeekOff();
    }

    /// <summary>
    /// Msg_PassToMe and Msg_ReceiveBall both end the path early when a PassMark follows, so the
    /// sequence moves on to the pass. Other messages go to StatePlayer, which handles only
    /// Msg_AttemptShot.
    /// </summary>
    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            case MessageTypes.Msg_PassToMe:
                {
                    // A human player ignores pass requests unless the Smart trigger is held;
                    // returning false leaves the telegram unhandled.
                    if (player.Team().IsHuman() && !ControlTriggers.instance.LookAtTrigger(ControlTriggers.Trigger.Smart))
                    {
                        return false;
                    }

                    if (player.GetCurrentAction() is PlayerPath && player.GetNextAction() is PassMark)
                    {
                        player.GetCurrentAction().SetComplete();
                        player.NextAction();
                    }
                    return true;
                }

            case MessageTypes.Msg_ReceiveBall:
                {
                    if (player.GetCurrentAction() is PlayerPath && player.GetNextAction() is PassMark)
                    {
                        PlayerPath path = (PlayerPath)player.GetCurrentAction();
                        path.SetComplete();
                        player.NextAction();
                        return true;
                    }
                    else
                    {
                        // With no pass queued behind the path, a human player's Smart trigger is
                        // reset and the telegram is reported as unhandled.
                        if (player.Team().IsHuman())
                        {
                            ControlTriggers.instance.ResetTrigger(ControlTriggers.Trigger.Smart);
                        }

                        return false;
                    }
                }

            default:
                return base.OnMessage(e, telegram);
        }
    }
}

public class HoldPosition : StatePlayer
{
    public HoldPosition() { }
    /// <summary>
    /// Stops the player where it stands, with arrive and separation switched on. The extra OnUpdate
    /// refreshes the animator flags after the velocity reset.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        player.Steering().SeekOff();
        player.Steering().SeparationOn();
        player.Steering().ArriveOn();

        player.SetVelocity(Vector3.zero);
        OnUpdate();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Resetting cooldown to zero lets StatePlayer's automatic pickup take the ball on the very
    /// next update. The player stands still facing the ball.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        player.cooldown = 0;

        player.TrackBall();
        player.SetVelocity(Vector3.zero);
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
        player.Steering().SeparationOn();
        player.Steering().SeekOff();
    }
}

public class PassMarkPass : GlobalFieldPlayerState
{
    public PassMarkPass() { }
    /// <summary>
    /// Walks the passer to the PassMark's start position. If the current action is not a PassMark,
    /// only arrive is switched on; the old target and atomic flag stay as they were.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        player.Steering().ArriveOn();

        if (!(player.GetCurrentAction() is PassMark))
        {
            return;
        }
        PassMark pass = (PassMark)player.GetCurrentAction();

        player.Steering().SetTarget(pass.startPosition);

        player.SetAtomic(false);
    }

    /// <summary>
    /// Runs only for the passer of the current PassMark. The Smart trigger makes it kick at once.
    /// Otherwise, with a receiver, the passer waits at its start point facing the receiver until a
    /// Msg_PassToMe arrives; without a receiver it kicks straight away.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!player.HasActionSequence())
        {
            return;
        }

        if (player.GetCurrentAction().player != player)
        {
            return;
        }

        if (!(player.GetCurrentAction() is PassMark))
        {
            return;
        }
        PassMark pass = (PassMark)player.GetCurrentAction();

        if (ControlTriggers.instance.GetTrigger(ControlTriggers.Trigger.Smart))
        {           
            Pass();
        }

        if (pass.receiver != null)
        {
            if (player.AtTarget())
            {
                player.Steering().ArriveOff();
                player.Steering().PursuitOff();
                player.TrackPoint(pass.receiver.Pos());
                player.SetVelocity(Vector3.zero);
            }
        }
        else
        {
            Pass();
        }
    }

    /// <summary>
    /// Kicks only when this PassMark is the team's nextPass, so passes by different players fire in
    /// sequence order. Any other call returns without kicking and can succeed on a later call.
    /// </summary>
    private void Pass()
    {
        PassMark pass = player.GetCurrentAction() as PassMark;

        if (pass == null)
        {
            return;
        }

        if (player.Team().nextPass != pass)
        {
            return;
        }

        Kick k = pass.GetKick();
        // A goal-kick PassMark becomes a forced shot through the player's current state, after
        // which the mark is completed and the sequence advanced.
        if (pass.goalKick)
        {
            k.power = player.properties.MaxShootingForce();
            player.CurrentState().AttemptShot(true);

            pass.SetComplete();
            player.NextAction();
            return;
        }

        player.Kick(k);
        // When there is a receiver, the kick is registered as the team's active pass, and the
        // receiver is told to expect the ball. While that pass is set, StatePlayer.OnUpdate stops
        // other teammates from picking up the ball.
        if (k.receiver != null)
        {
            player.Team().SetActivePass(k);

            StateSoccer.Dispatcher.DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY,
                                   player.ID(),
                                   k.receiver.ID(),
                                   MessageTypes.Msg_ReceiveBall,
                                   k);
        }

        // NextAction runs after either kind of pass so the passer moves on to its next action.
        player.NextAction();
    }

    public override void OnExit()
    {
        base.OnExit();
        player.Steering().ArriveOff();
    }

    /// <summary>
    /// Accepts a pass request only from this PassMark's receiver, only while this player has the
    /// ball, and only when the mark is the team's nextPass. The request then goes to the base
    /// state, and the sequence advances only if the base state reports it handled. Requests from
    /// other senders are still answered with true.
    /// </summary>
    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            case MessageTypes.Msg_PassToMe:
                {
                    if (!player.inPossession)
                    {
                        return false;
                    }

                    if (!(player.GetCurrentAction() is PassMark))
                    {
                        return false;
                    }
                    PassMark pass = (PassMark)player.GetCurrentAction();

                    if (pass.receiver != null && pass.receiver.ID() == telegram.Sender)
                    {
                        if (pass != player.Team().nextPass)
                        {
                            return false;
                        }

                        if (base.OnMessage(e, telegram))
                        {
                            player.NextAction();
                            return true;
                        }
                    }
                    return true;
                }

            default:
                return base.OnMessage(e, telegram);
        }
    }
}

public class PassMarkReceive : GlobalFieldPlayerState
{
    public PassMarkReceive() { }
    public override void OnEnter()
    {
        base.OnEnter();
        player.Steering().ArriveOn();

        player.SetAtomic(false);
    }

    /// <summary>
    /// Runs for the receiver of the current PassMark, and completes the mark once the receiver has
    /// the ball. Until then it heads for the pass end point. Once there, or within 1.5 units, it
    /// requests the ball every frame while the passer still holds it and its own cooldown has run
    /// out.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!player.HasActionSequence())
        {
            return;
        }
        if (!(player.GetCurrentAction() is PassMark))
        {
            return;
        }
        PassMark pass = (PassMark)player.GetCurrentAction();

        if (pass.receiver != player)
        {
            return;
        }

        if (player.inPossession)
        {
            pass.SetComplete();
            player.NextAction();
            return;
        }

        player.Steering().SetTarget(pass.endPosition);


        float dist = Vector3.Distance(player.Pos(), pass.endPosition);
        // The 1.5-unit radius lets the request start before arrival; the player stops and turns to
        // the ball only once AtTarget holds. At 1.2 units away, for example, it is already asking
        // for the ball but still moving.
        if (player.AtTarget() || dist < 1.5f)
        {
            if (player.AtTarget())
            {
                player.Steering().ArriveOff();
                player.Steering().PursuitOff();

                player.TrackBall();
                player.SetVelocity(Vector3.zero);
            }

            if (pass.player.inPossession)
            {
                if (player.cooldown <= 0f)
                {
                    // The payload kick runs from the passer to this player at the passer's maximum
                    // pass force, aimed at the end point.
                    Kick k = new Kick(pass.player, player, pass.endPosition, pass.player.properties.MaxPassForce());
                    MessageDispatcher.Instance().DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY,
                                   player.ID(),
                                   pass.player.ID(),
                                   MessageTypes.Msg_PassToMe,
                                   k);
                }
            }
        }
        else
        {
            player.Steering().ArriveOn();
        }
    }

    public override void OnExit()
    {
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
    }

    /// <summary>
    /// Msg_PassToMe is refused here; in this state the player is the one receiving the ball.
    /// </summary>
    public override bool OnMessage(PlayerBase e, Telegram telegram)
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

public class Recover : StatePlayer
{
    public Recover() { }
    /// <summary>
    /// Freezes the player for RecoverDuration seconds, using gas as the countdown. The optional
    /// onRecover callback fires once, and the atomic flag stays set until the countdown runs out.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        player.SetAtomic(true);

        player.Steering().SeekOff();
        player.Steering().SeparationOn();
        player.Steering().ArriveOn();
        player.SetVelocity(Vector3.zero);

        player.properties.gas = player.properties.RecoverDuration();

        if (player.onRecover != null)
        {
            player.onRecover();
        }

        OnUpdate();
    }

    /// <summary>
    /// The check comes before the decrement, so atomic is cleared one update after gas crosses
    /// zero. Gas keeps falling below zero until the state is left.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (player.properties.gas <= 0)
        {
            player.SetAtomic(false);
        }

        player.properties.gas -= Time.deltaTime;
    }

    public override void OnExit()
    {
        base.OnExit();
        player.cooldown = 0;
        player.SetAtomic(false);
        player.TrackBall();
        player.SetVelocity(Vector3.zero);
        player.Steering().ArriveOff();
        player.Steering().PursuitOff();
        player.Steering().SeparationOn();
        player.Steering().SeekOff();
    }

    /// <summary>
    /// Every telegram is refused here, including Msg_AttemptShot, which StatePlayer would otherwise
    /// handle.
    /// </summary>
    public override bool OnMessage(PlayerBase e, Telegram telegram)
    {
        return false;
    }

}

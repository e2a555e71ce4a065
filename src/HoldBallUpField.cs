/*
 * Advances with the ball toward the team's shooting spot for this player. OnEnter aims seek at
 * that spot, clamped 20 units inside the playing area. Each update, with the ball and no action
 * sequence, the spot is recomputed and pushed away from opponents and pitch corners within 10
 * units. The result is clamped again and a shot is attempted.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoldBallUpField : GlobalFieldPlayerState
{
    public HoldBallUpField()
    {
    }
    override public void OnEnter()
    {
        base.OnEnter();
        player.Steering().PursuitOff();
        player.Steering().SeekOn();
        Vector3 goalTarget = player.Team().GetShootingSpot(player);
        goalTarget = player.Pitch().PlayingArea().Clamp(goalTarget, 20f);
        Debug.DrawLine(player.Pos(), goalTarget);
        player.Steering().SetTarget(goalTarget);
    }
    override public void OnUpdate()
    {
        base.OnUpdate();

        if (player.Pitch().Paused()) return;

        if (!player.inPossession)
        {
            return;
        }

        if (player.HasActionSequence())
        {
            return;
        }

        // The shooting spot is already a world position, so the pushes are added to it directly
        // and no player offset follows, unlike HoldBall.
        Vector3 goalTarget = player.Team().GetShootingSpot(player);
		float avoidRadius = 10.0f;
		if (player.Team().Opponents() != null) {
			List<PlayerBase> opponents = player.Team ().Opponents ().Players ();
			DebugExtension.DebugWireSphere (player.Pos (), avoidRadius, 0f, true);

			List<Vector3> locations = new List<Vector3> ();
			for (int i = 0; i < opponents.Count; i++) {
				if (opponents [i] == player) {
					continue;
				}

				locations.Add(opponents[i].Pos());
			}
			for (int i = 0; i < player.Pitch ().PlayingArea ().Corners ().Count; i++) {
				locations.Add(player.Pitch ().PlayingArea ().Corners () [i]);
			}
			// Each pushing location adds a vector of length 5 to 10 pointing from it toward the
			// player.
			for (int i = 0; i < locations.Count; i++) {
				Vector3 vector = player.Pos () - locations[i];

				float distance = vector.magnitude;
				if (distance > avoidRadius) {
					continue;
				}
				vector.Normalize ();
				// For example, a corner 10 units away adds Lerp(10,5,1) = 5, and one 2 units away
				// adds 9.
				float force = Mathf.Lerp (10f, 5f, distance / avoidRadius);
				vector *= force;

				goalTarget += vector;
			}
		}
        // Clamping after the pushes keeps the target 20 units inside the playing area even when a
        // corner pushes outward.
        goalTarget = player.Pitch().PlayingArea().Clamp(goalTarget, 20f);
        Debug.DrawLine(player.Pos(), goalTarget);
        player.Steering().SetTarget(goalTarget);
        AttemptShot(false);
    }
    override public void OnExit()
    {
        base.OnExit();
        player.Steering().PursuitOff();
        player.Steering().SeekOff();
    }
    override public bool OnMessage(PlayerBase e, Telegram telegram)
    {
        switch (telegram.Msg)
        {
            case MessageTypes.Msg_PassToMe:
                // Pass requests are refused while carrying the ball up field.
                return false;
            default:
                return base.OnMessage(e, telegram);
        }
    }
}

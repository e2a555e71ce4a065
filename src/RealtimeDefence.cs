/*
 * Drag gesture for the human team while it defends. Pressing near one of its players selects that
 * player; dragging draws a red line from the player to the pointer, snapping to a nearby opponent;
 * and releasing near an opponent orders the player to mark that opponent. Start waits for the
 * pitch before subscribing to the field triggers, and the chosen player is held in player from
 * press to release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class RealtimeDefence : MonoBehaviour
{
    public FieldTriggers triggers;
    public LineRenderer line;
    PlayerBase player;
    SoccerPitch pitch
    {
        get
        {
            return PitchBuilder.instance.pitch;
        }
    }

    SoccerTeam team
    {
        get
        {
            return pitch.GetHumanTeam();
        }
    }
    IEnumerator Start()
    {
        // The pitch is built elsewhere, so the triggers are hooked up only once it exists.
        yield return new WaitUntil(()=> { return pitch != null; });
        triggers.onDown += OnDown;
        triggers.onRelease += OnRelease;
        triggers.onDrag += OnDrag;

        line.enabled = false;
    }

    void OnDown(Vector3 pos)
    {
        // Presses are ignored unless the human team is defending and the game is on and unpaused.
        if (!team.IsDefending())
        {
            return;
        }
        if (pitch.Paused())
        {
            return;
        }
        if (!pitch.GameOn())
        {
            return;
        }
        // Every player is deselected first, so a press that lands too far away still clears the
        // highlights.
        team.Players().ForEach(p => p.Deselect());
        PlayerBase p1 = team.GetClosestPlayerToPosition(pos);
        // A press more than 50 units from the closest own player selects nobody; for example, one
        // 60 units away returns here.
        if (Vector3.Distance(pos, p1.Pos()) > 50)
        {
            return;
        }
        player = p1;
        player.Select();

    }

    void OnRelease(Vector3 pos)
    {
        line.enabled = false;
        if (player == null)
        {
            return;
        }
        // Any release with a chosen player unpauses the pitch.
        pitch.SetPause(false);
        PlayerBase p1 = team.Opponents().GetClosestPlayerToPosition(pos);
        // A release more than 50 units from the closest opponent cancels: the player's action
        // sequence is cleared, the selection is dropped and the gesture ends.
        if (Vector3.Distance(pos, p1.Pos()) > 50)
        {
            player.ClearActionSequence();
            team.Players().ForEach(p => p.Deselect());
            player = null;
            return;
        }
        // Otherwise the player is given a single goal-mode defence instruction against that
        // opponent, and the matching visual is created.
        DefenceInstruction defenceInstruction = PlayerActionsFactory.instance.CreateDefenceInstruction(player, DefenceInstruction.Mode.Goal, p1, null, .1f);
        player.PlayActionSequence(new List<PlayerAction>() { defenceInstruction });
        PlayerActionsRendererFactory.instance.CreateDefenceInstruction(defenceInstruction);
        // Clearing player ends the gesture, so later drags draw nothing until the next valid
        // press.
        player = null;
    }

    void OnDrag(Vector3 pos)
    {
        if (player == null)
        {
            return;
        }

        line.startWidth = 5;
        line.endWidth = 1;
        line.endColor = line.startColor = Color.red;
        line.SetPosition(0, player.Pos());
        PlayerBase p1 = team.Opponents().GetClosestPlayerToPosition(pos);
        // Within 50 units, the line snaps to the opponent's position to show who will be marked.
        if (Vector3.Distance(pos, p1.Pos()) < 50)
        {
            line.SetPosition(1, p1.Pos());
            line.enabled = true;
            return;
        }
        else
        {
            line.SetPosition(1, pos);
        }
        line.enabled = true;
    }
}

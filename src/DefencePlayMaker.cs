/*
 * Lets a human design a defensive setup: on each design-defence event it builds BetweenMarks over
 * the opponents and records one DefenceInstruction per defender dropped onto a mark. A press picks
 * the nearest own player, a drag selects the nearest mark within 5 units and slides along it, and
 * release passes the fraction to OnReleaseMark, which replaces that player's instruction. Done
 * restores the pitch to the snapshot and hands the sequence to the pitch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class DefencePlayMaker : MonoBehaviour {
    public State state;
    SoccerTeam team;
    public GameObject betweenMarkPrefab;
    public List<BetweenMark> betweens;
    public ActionSequence sequence;
    public FieldTriggers fieldTriggers;

    public LineRenderer line;

    PlayerBase selectedPlayer;
    public System.Action onDesignPlay;
    public System.Action<PlayerAction> onActionAdded;
    public System.Action onClear;
    public enum State { Off, Idle, Paint }

    /// <summary>
    /// Polls once per frame until a pitch exists, then subscribes.
    /// </summary>
    IEnumerator Start() {
        while (PitchBuilder.instance.pitch == null) {
            yield return true;
        }
        PitchBuilder.instance.pitch.onDesignDefence += OnDesignPlay;
    }

    private void OnDesignPlay(SoccerTeam team) {
        // Unsubscribing means marks are rebuilt only after Done subscribes again; marks from the
        // previous design are destroyed first.
        PitchBuilder.instance.pitch.onDesignDefence -= OnDesignPlay;
        RegisterEvents();
        ClearActions();
        state = State.Idle;

        this.team = team;
        if (betweens != null) {
            foreach (var mark in betweens) {
                Destroy(mark.gameObject);
            }
        }
        sequence = new ActionSequence(team.Pitch());
        betweens = new List<BetweenMark>();
        // Every in-game non-goalkeeper opponent gets a goal mark, and each in-game pair gets one
        // mark since only the higher ID pairs with the lower, e.g. IDs 1, 2, 3 give (2,1), (3,1),
        // (3,2).
        foreach (var player in team.Opponents().Players()) {
            if (!player.properties.inGame) continue;
            if (!(player is GoalKeeper)) {
                var o = Instantiate(betweenMarkPrefab);
                var inbetween = o.GetComponent<BetweenMark>();
                inbetween.SetupGoal(player);
                betweens.Add(inbetween);
            }
            foreach (var p in team.Opponents().Players()) {
                if (player.ID() <= p.ID()) { continue; }
                if (!p.properties.inGame) continue;

                var o = Instantiate(betweenMarkPrefab);
                var inbetween = o.GetComponent<BetweenMark>();
                inbetween.Setup(player, p);
                betweens.Add(inbetween);
            }
        }
        //Create ball to goal between mark
        var pO = Instantiate(betweenMarkPrefab);
        var btg = pO.GetComponent<BetweenMark>();
        btg.SetupBallToGoal(team);
        betweens.Add(btg);
        foreach (var mark in betweens) {
            mark.onRelease += OnReleaseMark;
        }

        if (onDesignPlay != null)
            onDesignPlay();
    }

    void RegisterEvents() {
        fieldTriggers.onDown += OnDown;
        fieldTriggers.onDrag += OnDrag;
        fieldTriggers.onRelease += OnRelease;
    }

    void UnregisterEvents() {
        fieldTriggers.onDown -= OnDown;
        fieldTriggers.onDrag -= OnDrag;
        fieldTriggers.onRelease -= OnRelease;
    }

    void OnDown(Vector3 v3) {
        if (state == State.Off) { return; }
        // The state becomes Paint even when the press selects no one.
        state = State.Paint;

        var closestPlayer = team.GetClosestPlayerToPosition(v3);
        if (Vector3.Distance(v3, closestPlayer.Pos()) > 5) {
            selectedPlayer = null;
            return;
        } else {
            selectedPlayer = closestPlayer;
        }

    }

    void OnDrag(Vector3 v3) {
        if (state == State.Off) { return; }
        if (selectedPlayer == null) return;
        // A selected mark stays selected while the drag is within 5 units of it; otherwise it is
        // dropped and the nearest mark within 5 units is selected instead.
        if (BetweenMark.selectedBetween != null) {
            if (BetweenMark.selectedBetween.Distance(v3) > 5f) {
                BetweenMark.selectedBetween.Deselect();
            } else {
                BetweenMark.selectedBetween.Drag(v3);
            }
        }

        if (BetweenMark.selectedBetween == null) {
            float smallDistance = float.MaxValue;
            BetweenMark closestMark = null;
            foreach (BetweenMark mark in betweens) {
                if (mark.Distance(v3) < smallDistance) {
                    closestMark = mark;
                    smallDistance = mark.Distance(v3);
                }
            }
            if (smallDistance < 5) {
                closestMark.Select();
                closestMark.Drag(v3);
            }
        }
    }

    void OnRelease(Vector3 v3) {
        if (state == State.Off) { return; }

        if (BetweenMark.selectedBetween != null) {
            BetweenMark.selectedBetween.Release(v3);
        }
        state = State.Idle;
    }

    void OnReleaseMark(BetweenMark mark, float f) {
        if (selectedPlayer == null) return;
        // Expects at most one instruction per player; SingleOrDefault throws on duplicates.
        var insToRemove = sequence.actions.SingleOrDefault(ins => ins.player == selectedPlayer);
        if (insToRemove != null) {
            sequence.actions.Remove(insToRemove);
            insToRemove.Clear();

            // The replaced player is put back at the snapshot position before the new instruction
            // places him.
            var teamDict = (Dictionary<string, object>)sequence.initialState[selectedPlayer.Team().Color().ToString()];
            var deckDict = (Dictionary<string, object>)teamDict["deck"];
            var playerDict = (Dictionary<string, object>)deckDict[selectedPlayer.ID().ToString()];
            var entityDict = (Dictionary<string, object>)playerDict["player"];
            var position = (Vector3)entityDict["position"];
            selectedPlayer.SetPos(position);
        }

        var defenceInstruction = PlayerActionsFactory.instance.CreateDefenceInstruction(selectedPlayer, mark, f);
        PlayerActionsRendererFactory.instance.CreateDefenceInstruction(defenceInstruction);
        // The player is moved to the instruction's target so the board shows the new spot.
        selectedPlayer.SetPos(defenceInstruction.GetTarget());
        sequence.actions.Add(defenceInstruction);

        if (onActionAdded != null)
            onActionAdded(defenceInstruction);
    }

    void ClearActions() {
        if (sequence != null) {
            sequence.Clear();
        }

        if (team != null) {
            team.onClearActionSequence -= ClearActions;
        }

        if (onClear != null)
            onClear();
    }

    /// <summary>
    /// Clears every instruction, not just the last, and restores the snapshot.
    /// </summary>
    public void Undo() {
        ClearActions();
        team.Pitch().LoadDict(sequence.initialState);
    }

    public void Done() {
        if (state == State.Off) { return; }
        UnregisterEvents();
        PitchBuilder.instance.pitch.onDesignDefence += OnDesignPlay;
        state = State.Off;
        team.Pitch().LoadDict(sequence.initialState);
        // CompleteDesign hides the design visuals of every action and mark.
        foreach (var action in sequence.actions) {
            action.CompleteDesign();
        }
        foreach (var mark in betweens) {
            mark.CompleteDesign();
        }
        PitchBuilder.instance.pitch.DesignDefenceDone(team, sequence);
        // A later clear raised by the team then clears this sequence.
        team.onClearActionSequence += ClearActions;
    }


}

/*
 * Lets a human player draw an attacking play as an ActionSequence of passes and running paths.
 * When the pitch raises its design-attack event for a human team holding the ball, it subscribes
 * to FieldTriggers touch events and moves through State: a press near a teammate starts a path
 * drawn by PathPainter, while a press far from players becomes a candidate pass that lands on the
 * nearest teammate or an empty spot. Each added action also moves the ball or player on the pitch,
 * so later actions start from the new positions, and playerInPossession tracks who would pass
 * next. Done restores the pitch to the sequence's snapshot and hands the sequence to the pitch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class AttackPlayMaker : MonoBehaviour {
    /// <summary>
    /// A drag farther than this from the press point stops the gesture counting as a pass.
    /// </summary>
    public static readonly float DISTANCE_TO_CANCEL_PASS = 4.0f;
    /// <summary>
    /// A press must be within this of the nearest teammate to pick that player for drawing a path.
    /// </summary>
    public static readonly float DISTANCE_TO_CLOSEST_PLAYER_START_PATH = 7f;
    /// <summary>
    /// A pass released within this of a teammate snaps to that teammate.
    /// </summary>
    public static readonly float DISTANCE_TO_CLOSEST_PLAYER_PASS = 5f;

    public State state;
    public PassAreaMarker marker;
    public GameObject playerMarkerPrefab;
    public FieldTriggers fieldTriggers;
    public PathPainter pathPainter;

    public PlayerBase player;
    /// <summary>
    /// Follows each pass's receiver, so it becomes null after a pass into open space until a
    /// receiving path claims the ball.
    /// </summary>
    public PlayerBase playerInPossession;
    PlayerBase selectedPlayer;

    public System.Action<int> onDesignPlay;
    public System.Action<PlayerAction> onActionAdded;
    public System.Action onNudge;
    public System.Action onActionsFull;
    public Action onClear;
    public ActionSequence sequence;

    bool isPass;
    Vector3 touchPosition;

    public SoccerTeam team {
        get {
            return PitchBuilder.instance.pitch.GetTeam(PitchBuilder.instance.color);
        }
    }

    /// <summary>
    /// Off means no design in progress; Pass waits for a pass release; Full means the action limit
    /// is reached; Discard ignores the gesture until release.
    /// </summary>
    public enum State { Off, Idle, Paint, Pass, Full, Discard }

    /// <summary>
    /// Covers a pitch that already exists as well as later ones.
    /// </summary>
    void Start() {
        PitchBuilder.instance.onNewPitch += OnNewPitch;
        if (PitchBuilder.instance.pitch != null) {
            OnNewPitch(PitchBuilder.instance.pitch);
        }
    }

    /// <summary>
    /// Touch events are registered only when a design actually starts, in OnDesignPlay.
    /// </summary>
    private void OnNewPitch(SoccerPitch pitch) {
        pitch.onDesignAttack += OnDesignPlay;
        state = State.Off;
    }

    /// <summary>
    /// Bails out if the ball is not held by a human team's player; otherwise takes the pitch
    /// snapshot before any action moves pieces.
    /// </summary>
    public void DesignPlay() {
        player = PitchBuilder.instance.pitch.Ball().PlayerPossession();
        playerInPossession = player;
        if (player == null || !player.Team().IsHuman()) {
            Debug.LogWarning("Can't Design Play - Not Controlling ball");
            return;
        }
        sequence = new ActionSequence(PitchBuilder.instance.pitch);
        isPass = false;

        if (onDesignPlay != null)
            onDesignPlay(player.Team().breakNum);

        UpdatePlayerMarker();
    }

    public void OnDown(Vector3 v3) {
        Debug.Log("State : " + state);
        // The position is clamped to the playing area before the state check.
        v3 = PitchBuilder.instance.pitch.PlayingArea().Clamp(v3, 0f);
        if (state != State.Idle) return;
        if (isFull) {
            state = State.Full;
            return;
        }

        touchPosition = v3;
        isPass = true;

        // More than 7 units from every teammate: Pass if someone holds the ball, else Discard;
        // nearer, the player is selected and the state stays Idle so a drag can start a path.
        var closestPlayer = team.GetClosestPlayerToPosition(v3);
        if (Vector3.Distance(v3, closestPlayer.Pos()) > DISTANCE_TO_CLOSEST_PLAYER_START_PATH) {
            selectedPlayer = null;
            if (playerInPossession != null) {
                state = State.Pass;
            } else {
                state = State.Discard;
            }
        } else {
            selectedPlayer = closestPlayer;
        }
    }

    bool isFull {
        get {
            // E.g. with actionsPerStop 3 and three actions recorded, further gestures are refused.
            return sequence.actions.Count >= SoccerPrm.instance.actionsPerStop;
        }
    }

    /// <summary>
    /// In Idle the first drag asks PathPainter to start a path; the path-complete handler is
    /// subscribed each time and removed again in OnPathComplete.
    /// </summary>
    private void OnDrag(Vector3 v3) {
        if (state == State.Off) { return; }
        v3 = PitchBuilder.instance.pitch.PlayingArea().Clamp(v3, 0f);

        switch (state) {
            case State.Idle: {
                    if (isFull) {
                        state = State.Full;
                        return;
                    }

                    isPass = Vector3.Distance(v3, touchPosition) <= DISTANCE_TO_CANCEL_PASS;

                    var canStart = pathPainter.StartPath(selectedPlayer, playerInPossession, v3);
                    if (canStart) {
                        ClearPlayerMarker();
                        pathPainter.onPathComplete += OnPathComplete;
                        state = State.Paint;
                    }
                    break;
                }
            case State.Pass: {
                    // Once the drag strays more than 4 units from the press, the pass is dropped
                    // and Discard lasts until release.
                    isPass = Vector3.Distance(v3, touchPosition) <= DISTANCE_TO_CANCEL_PASS;
                    if (!isPass) {
                        state = State.Discard;
                    }
                    break;
                }
        }
    }

    private void OnRelease(Vector3 v3) {
        v3 = PitchBuilder.instance.pitch.PlayingArea().Clamp(v3, 0f);
        selectedPlayer = null;
        if (state == State.Off) { return; }

        // Full only nudges and stays Full; Undo and RemoveLast bring the state back to Idle.
        if (state == State.Full) {
            if (onNudge != null) {
                onNudge();
            }
            return;
        }
        if (state == State.Discard) {
            state = State.Idle;
            return;
        }
        if (state == State.Paint) {
            state = State.Idle;
            return;
        }
        // Only releases from Idle or Pass reach this point.
        if (playerInPossession == null) { return; }

        if (!isPass) return;

        var position = v3;
        // E.g. release 3 units from a teammate ends the pass at their position; 6 units away
        // leaves receiver null and the pass ends at the release point.
        var receiver = team.GetClosestPlayerToPosition(position);
        if (Vector3.Distance(position, receiver.Pos()) < DISTANCE_TO_CLOSEST_PLAYER_PASS) {
            position = receiver.Pos();
        } else {
            receiver = null;
        }
        // Releasing on the passer himself adds nothing.
        if (playerInPossession == receiver) {
            state = State.Idle;
            return;
        }

        // Measured to the snapped position; beyond the passer's MaxPassDistance the marker blinks
        // and nothing is added.
        var passDistance = Vector3.Distance(position, playerInPossession.Pos());
        if (passDistance > playerInPossession.properties.MaxPassDistance()) {
            marker.Blink();
            state = State.Idle;
            return;
        }
        if (v3.x < PitchBuilder.instance.pitch.PlayingArea().Width() * 0.05f && receiver == null) {
            CreatePass(playerInPossession, receiver, position);
        } else {
            CreatePass(playerInPossession, receiver, position);
        }
        UpdatePlayerMarker();
        state = State.Idle;
    }

    public void CreatePass(PlayerBase sender, PlayerBase receiver, Vector3 position) {
        // The pass starts at the sender's current position, which already reflects earlier
        // actions.
        var passMark = PlayerActionsFactory.instance.CreatePassMark(sender, receiver, sender.Pos(), position);
        CreatePass(passMark);
    }

    /// <summary>
    /// Shared by live drawing and by replay in LoadActionSequence: moves the ball to the pass end
    /// and hands possession to the receiver, null for an open-space pass.
    /// </summary>
    private void CreatePass(PassMark passMark) {
        player.Ball().PlaceAtPosition(passMark.endPosition);
        playerInPossession = passMark.receiver;
        sequence.actions.Add(passMark);
        UpdatePlayerMarker();
        PlayerActionsRendererFactory.instance.CreatePassMark(passMark);

        if (onActionAdded != null) onActionAdded(passMark);
        if (isFull && onActionsFull != null) onActionsFull();
    }

    private void OnPathComplete(PlayerPath path) {
        pathPainter.onPathComplete -= OnPathComplete;

        Debug.Log(path.EvaluateLengthLeft() + " left!");
        // A path with under 2.5 left is treated as a tap: no path is stored, and if another player
        // holds the ball a pass to the tapped player is made instead.
        if (path.EvaluateLengthLeft() < 2.5f) {
            state = State.Idle;
            if (playerInPossession != null && playerInPossession != path.player) {
                CreatePass(playerInPossession, path.player, path.player.Pos());
            }
        } else {
            CreatePath(path, true);
        }
    }

    /// <summary>
    /// reorder is true for live drawing; replay passes false so stored order is kept.
    /// </summary>
    private void CreatePath(PlayerPath playerPath, bool reorder) {
        player = playerPath.player;

        //do this before adding possession so as the path will be drawn correctly
        if (playerPath.possession) {
            // Keeps the ball at the same offset from the player at the path's end.
            Vector3 relative = player.Pos() - player.Ball().position;
            player.Ball().PlaceAtPosition(playerPath.positions[playerPath.count - 1] + relative);
        }

        int insertAt = -1;
        // A receiving path is inserted before the last pass, which is redirected to this player,
        // so the run happens before the pass that finds him; e.g. [pass A to nobody] plus B's
        // receiving path becomes [path B, pass A to B]. With no pass, or a last pass sent by this
        // player, receiveBall is cleared.
        if (reorder
            && playerPath.receiveBall) {
            List<PassMark> passMarks = sequence.GetActions<PassMark>();
            if (passMarks.Count > 0 && passMarks[passMarks.Count - 1].player != player) {
                playerInPossession = player;
                passMarks[passMarks.Count - 1].receiver = player;
                insertAt = sequence.actions.IndexOf(passMarks[passMarks.Count - 1]);
            } else {
                playerPath.receiveBall = false;
            }
        }
        if (insertAt >= 0) {
            sequence.actions.Insert(insertAt, playerPath);
        } else {
            sequence.actions.Add(playerPath);
        }

        // The player is moved to the path end so later actions start there.
        player.SetPos(playerPath.positions[playerPath.count - 1]);
        state = State.Idle;
        UpdatePlayerMarker();

        PlayerActionsRendererFactory.instance.CreatePlayerPath(playerPath);

        if (onActionAdded != null) onActionAdded(playerPath);
        if (isFull && onActionsFull != null) onActionsFull();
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

    /// <summary>
    /// Unsubscribes from the design event, so a new design can start only after Done subscribes
    /// again; ClearActions runs before DesignPlay takes the fresh snapshot.
    /// </summary>
    void OnDesignPlay(SoccerTeam team) {
        if (!team.IsHuman()) return;
        player = team.Pitch().Ball().PlayerPossession();
        if (player == null || !player.Team().IsHuman()) {
            return;
        }
        playerInPossession = player;
        PitchBuilder.instance.pitch.onDesignAttack -= OnDesignPlay;

        state = State.Idle;
        RegisterEvents();
        ClearActions();
        DesignPlay();
        UpdatePlayerMarker();
    }

    /// <summary>
    /// Resets markers first, then highlights the current holder in yellow and attaches the
    /// pass-area marker.
    /// </summary>
    void UpdatePlayerMarker() {
        ClearPlayerMarker();
        if (playerInPossession != null) {
            if (playerInPossession.properties.playerRenderer != null)
                playerInPossession.properties.playerRenderer.SetMarkerColor(Color.yellow);
            marker.SetPlayer(playerInPossession);
        }
    }

    void ClearPlayerMarker() {
        marker.Clear();
        // Only players of blueDeck are reset to white.
        foreach (var player in PitchBuilder.instance.blueDeck.players) {
            if (player.playerRenderer != null)
                player.playerRenderer.SetMarkerColor(Color.white);
        }
    }

    public void ClearActions() {
        if (sequence != null) {
            sequence.Clear();
        }
        // Possession is reset to whoever holds the ball on the pitch right now.
        this.player = PitchBuilder.instance.pitch.Ball().PlayerPossession();
        this.playerInPossession = player;
        team.onClearActionSequence -= ClearActions;

        if (onClear != null)
            onClear();

        UpdatePlayerMarker();
    }

    /// <summary>
    /// Serializing to JSON and parsing back yields new action objects, so the clearing that
    /// LoadActionSequence does to the current sequence cannot touch the actions being replayed; the
    /// last one is dropped before replay.
    /// </summary>
    public void Undo() {
        if (sequence.actions.Count <= 0) {
            return;
        }
        var dict = sequence.ToDict();
        string result = MiniJSON.Json.Serialize(dict);
        var retSequence = new ActionSequence(team, PlayBook.JsonSequenceToDict(result));
        retSequence.actions.RemoveAt(sequence.actions.Count() - 1);
        LoadActionSequence(retSequence);
        if (state == State.Full) {
            state = State.Idle;
        }
        UpdatePlayerMarker();
    }

    /// <summary>
    /// Same rebuild as Undo but drops the last action of type T; if none exists, nothing changes.
    /// </summary>
    public void RemoveLast<T>() where T : PlayerAction {
        if (sequence.actions.Count <= 0) {
            return;
        }
        var dict = sequence.ToDict();
        string result = MiniJSON.Json.Serialize(dict);

        var retSequence = new ActionSequence(team, PlayBook.JsonSequenceToDict(result));
        int index = retSequence.actions.FindLastIndex(a => a is T);
        if (index == -1) return;

        retSequence.actions.RemoveAt(index);
        LoadActionSequence(retSequence);
        if (state == State.Full) {
            state = State.Idle;
        }
        UpdatePlayerMarker();
    }

    /// <summary>
    /// Restores the pitch to the snapshot so pieces go back to their start, hands the sequence
    /// over, and raises breakNum, which DesignPlay reports through onDesignPlay.
    /// </summary>
    public void Done() {
        if (state == State.Off) { return; }
        state = State.Off;
        UnregisterEvents();

        ClearPlayerMarker();
        sequence.SetPassOrder();
        playerInPossession = null;
        PitchBuilder.instance.pitch.onDesignAttack += OnDesignPlay;
        PitchBuilder.instance.pitch.LoadDict(sequence.initialState);
        PitchBuilder.instance.pitch.DesignAttackDone(team, sequence);
        team.breakNum++;

        team.onClearActionSequence -= ClearActions;
    }

    /// <summary>
    /// Clears, restores the snapshot, takes a new sequence from the restored pitch, then re-adds
    /// each path and pass through the same creators so pitch positions and renderers are rebuilt;
    /// other action types are not carried over.
    /// </summary>
    public void LoadActionSequence(ActionSequence actionSequence) {
        ClearActions();
        PitchBuilder.instance.pitch.LoadDict(actionSequence.initialState);
        actionSequence.Log();
        player = PitchBuilder.instance.pitch.Ball().PlayerPossession();
        playerInPossession = player;
        UpdatePlayerMarker();
        this.sequence = new ActionSequence(PitchBuilder.instance.pitch);
        this.sequence.Log();
        for (int i = 0; i < actionSequence.actions.Count(); i++) {
            var action = actionSequence.actions[i];
            if (action is PlayerPath) {
                Debug.Log("" + i + " path" + action.ToString());
                CreatePath((PlayerPath)action, false);
            }
            else if (action is PassMark) {
                Debug.Log("" + i + " passMark " + action);
                CreatePass((PassMark)action);
            }
        }
        sequence.Log();
    }
}

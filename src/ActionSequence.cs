/*
 * Holds an ordered list of player actions together with a dictionary snapshot of the pitch taken
 * when the sequence began, and converts both to and from a dictionary for serialization. A
 * sequence starts empty, from a live pitch (snapshotting its state), or from a dictionary whose
 * actions are rebuilt through PlayerActionsFactory for a given team. Queries filter the list by
 * action type or by player. Pass actions carry an order index that SetPassOrder renumbers after
 * loading or after a pass is inserted.
 */
using MiniJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionSequence {
    public List<PlayerAction> actions;
    public Dictionary<string, object> initialState;
    public string name;

    public ActionSequence() {
        actions = new List<PlayerAction>();
    }

    public ActionSequence(SoccerPitch pitch) {
        actions = new List<PlayerAction>();
        initialState = pitch.ToDict();
    }

    /// <summary>
    /// Expects "actions" as a list of action dictionaries and an "initialState" entry; a missing
    /// key throws.
    /// </summary>
    public ActionSequence(SoccerTeam team, Dictionary<string, object> dict) {
        actions = new List<PlayerAction>();
        var jsonActions = (List<object>)dict["actions"];
        foreach (Dictionary<string, object> jsonAction in jsonActions) {
            var action = PlayerActionsFactory.instance.LoadDict(team, jsonAction);
            actions.Add(action);
        }
        initialState = (Dictionary<string, object>)dict["initialState"];

        // Numbers passes by list position, e.g. actions [path, pass, path, pass] give the two
        // passes order 0 and 1.
        SetPassOrder();
    }
    

    /// <summary>
    /// Needs initialState to hold "ball" with a "position"; the parameterless constructor leaves
    /// initialState null, so this throws on such a sequence.
    /// </summary>
    public Vector3 initialBallPosition {
        get {
            var ballDict = (Dictionary<string, object>)initialState["ball"];
            return V3.Parse(ballDict["position"]);
        }
    }

    public int count {
        get {
            if (actions == null) { return 0; }
            return actions.Count;
        }
    }

    public Dictionary<string, object> ToDict() {
        var jsonActions = new List<Dictionary<string, object>>();
        foreach (var action in actions) {
            jsonActions.Add(action.ToDict());
        }
        return new Dictionary<string, object>(){
                {"actions" , jsonActions},
                {"initialState", initialState},
        };
    }

    public List<T> GetActions<T>() {
        // Filters by runtime type; casting through object lets T stay unconstrained.
        var enumerable = from action in actions where action is T select (T)(object)action;
        return enumerable.ToList();
    }

    public List<PlayerAction> GetActionsForPlayer(PlayerBase player) {
        // A player's actions include those they perform and any pass aimed at them as receiver.
        var enumerable = from action in actions where action.player == player || action is PassMark && ((PassMark)action).receiver == player select action;
        return enumerable.ToList();
    }

    /// <summary>
    /// Each action's Clear runs before the list is replaced, so actions can undo what they set up.
    /// </summary>
    public void Clear() {
        if (actions != null) {
            foreach (var action in actions) {
                action.Clear();
            }
        }
        actions = new List<PlayerAction>();
    }


    /// <summary>
    /// Null entries are skipped, and a null or empty list counts as done.
    /// </summary>
    public bool IsDone() {
        if (actions == null) { return true; }
        foreach (var action in actions) {
            if (action == null) { continue; }
            if (action.complete == false) {
                return false;
            }
        }
        return true;
    }

    public void Log() {
        Debug.LogWarning("Sequence : " + actions.Count());
        for (int i = 0; i < actions.Count; i++) {
            Debug.LogWarning("Action : " + i + " " + actions[i]);
        }
    }

    /// <summary>
    /// Rebinds each action whose player is on another team to the same-id player of the given team;
    /// a pass receiver is rebound only when its sender was.
    /// </summary>
    internal void SetTeam(SoccerTeam team) {
        actions.ForEach(action => {
            if (action.player != null && action.player.Team() != team) {
                action.player = team.GetPlayerFromID(action.player.id);
                if (action is PassMark && ((PassMark)action).receiver != null) {
                    var passMark = (PassMark)action;
                    var id = passMark.receiver.id;
                    passMark.receiver = team.GetPlayerFromID(id);
                }
            }
        });
    }

    internal void Reset() {
        actions.ForEach(action => {
            action.Reset();
        });
    }

    internal int StartPossessionId() {
        var ballDict = (Dictionary<string, object>)initialState["ball"];
        // Going through ToString lets the parse accept a stored number or a stored string.
        return int.Parse(ballDict["possession"].ToString());
    }

    internal void Insert(int j, PlayerAction action) {
        actions.Insert(j, action);
        // Only passes carry an order, so only pass inserts need renumbering.
        if (action is PassMark) {
            SetPassOrder();
        }
    }

    public PassMark nextPass {
        get {
            if (actions == null) { return null; }
            // Returns the first incomplete pass in list order, or null if there is none.
            return (PassMark)actions.FirstOrDefault(action => action is PassMark && !action.complete);
        }
    }

    internal void SetPassOrder() {
        var passes = GetActions<PassMark>();
        for (int i = 0; i < passes.Count; i++) {
            passes[i].order = i;
        }
    }
}

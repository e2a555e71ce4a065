/*
 * Keeps the saved attack sequences: it loads numbered JSON assets into ActionSequence objects,
 * writes new ones into the project's Resources folder, and picks one for a team to run. Loading
 * and counting both stop at the first missing index, so the numbering runs from 0 without gaps.
 * _count caches that first free index, and SaveActionSequence writes at count so each save
 * appends. FindBestSequence prefers a tutorial sequence, then a safe shot, then a random stored
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using MiniJSON;
using System.Linq;

public class PlayBook : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later instances only log an error and stay active.
    /// </summary>
    public static PlayBook instance;

    public List<ActionSequence> sequences;
    /// <summary>
    /// Negative means not yet counted, so count scans the disk on first use.
    /// </summary>
    int _count = int.MinValue;

    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Singleton violation");
        }
        else
        {
            instance = this;
            _count = count;
        }
    }

    private IEnumerator Start()
    {
        // Waits for the pitch to exist, since sequences are loaded against its red team.
        yield return new WaitUntil(() => PitchBuilder.instance.pitch != null);

        if (PitchBuilder.instance.pitch.RedTeam() != null)
        {
            LoadAll(PitchBuilder.instance.pitch.RedTeam());
        }

        Debug.Log(count + " sequences on disk");
    }

    public string LoadSequenceJson(int i)
    {
        // Resources.Load takes the path without extension; a missing asset gives null, which
        // LoadAll treats as the end of the list.
        var loadObj = Resources.Load(ResourcePath(i));
        if (loadObj == null)
        {
            return null;
        }
        var textAsset = loadObj as TextAsset;
        return textAsset.text;

    }

    public string ResourcePath(int i)
    {
        return "Sequences/Sequence" + i;
    }

    public string FilePath(int i)
    {
        // For example, index 3 gives <dataPath>/Resources/Sequences/Sequence3.json.
        return Application.dataPath + "/Resources/" + ResourcePath(i) + ".json";
    }

    public void SaveSequenceJson(int i, string json)
    {
        var path = FilePath(i);
        Debug.Log("AssetPath:" + path);
        File.WriteAllText(path, json);

        // Raises the cached count so the next save takes the following index.
        if (i >= _count)
        {
            _count = (i + 1);
        }
    }

    public ActionSequence LoadActionSequence(SoccerTeam team, Dictionary<string, object> dict)
    {
        return new ActionSequence(team, dict);
    }

    public static Dictionary<string, object> JsonSequenceToDict(string json)
    {
        return (Dictionary<string, object>)Json.Deserialize(json);
    }

    public ActionSequence LoadSequence(SoccerTeam team, int i)
    {
        string json = LoadSequenceJson(i);
        return SequenceFromJSON(team, json);
    }

    public ActionSequence SequenceFromJSON(SoccerTeam team, string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        return LoadActionSequence(team, JsonSequenceToDict(json));
    }

    public int SaveActionSequence(ActionSequence actionSequence)
    {
        int index = this.count;
        Dictionary<string, object> dict = actionSequence.ToDict();
        SaveSequenceJson(index, Json.Serialize(dict));
        return index;
    }

    public int LoadAll(SoccerTeam team)
    {
        sequences = new List<ActionSequence>();
        // Stops at the first index with no asset and records it as the count; for example,
        // Sequence0 to Sequence4 present gives 5.
        for (int i = 0; i < int.MaxValue; i++)
        {
            ActionSequence actionSequence = LoadSequence(team, i);
            if (actionSequence != null)
            {
                sequences.Add(actionSequence);
            }
            else
            {
                this._count = i;
                return i;
            }
        }

        return 0;
    }

    public int count
    {
        get
        {
            if (_count >= 0)
            {
                return _count;
            }
            else
            {
                // Checks file paths on disk from 0 upward and caches the first missing index.
                for (int i = 0; i < int.MaxValue; i++)
                {
                    if (!File.Exists(FilePath(i)))
                    {
                        this._count = i;
                        return i;
                    }
                }
                Debug.LogError("Max Plays Amount Reached");
                return int.MinValue;
            }
        }
    }

    internal ActionSequence FindBestSequence(SoccerTeam team)
    {
        // With no field players there is nothing to plan.
        if (team.FieldPlayers().Count <= 0)
        {
            return null;
        }

        if (team.Pitch().InTutorial())
        {
            ActionSequence s = PitchBuilder.instance.tutorializer.GetTutorialSequence(team);
            if (s != null)
            {
                s.SetTeam(team);
            }
            return s;
        }

        if (sequences == null || sequences.Count == 0)
        {
            return null;
        }

        // Near the opponents' goal, a safe shot is returned as a one-action sequence instead of a
        // stored play.
        if (team.ControllingPlayer() != null && team.ControllingPlayer().DistToOppGoal() <= SoccerPrm.instance.MinDistanceForSafeGoalKick)
        {
            Kick k = team.CanShoot();
            if (k != null && k.safe)
            {
                PassMark goalKick = new PassMark(k, team.ControllingPlayer());
                ActionSequence s = new ActionSequence();
                s.SetTeam(team);
                // The kick's points are already world positions, so conversion is switched off.
                goalKick.ignoreConvert = true;
                s.actions.Add(goalKick);
                return s;
            }
        }

        // Reloads the chosen index from its asset, giving a new ActionSequence rather than the
        // instance held in sequences.
        int i = UnityEngine.Random.Range(0, sequences.Count);
        ActionSequence sequence = LoadSequence(team, i);
        sequence.SetTeam(team);

        PlayerBase possesor = team.Pitch().Ball().PlayerPossession();
        PlayerBase startPossessionPlayer = team.GetPlayerFromID(sequence.StartPossessionId());

        // If another player holds the ball, a pass to the sequence's starting possessor is
        // inserted first, so the play begins from the expected player.
        if (possesor != startPossessionPlayer)
        {
            PassMark p = PlayerActionsFactory.instance.CreatePassMark(possesor, startPossessionPlayer, possesor.Pos(), startPossessionPlayer.Pos());
            sequence.Insert(0, p);
        }

        // The name records the chosen index.
        sequence.name = i.ToString();

        return sequence;
    }
}

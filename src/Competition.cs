/*
 * Runs a tournament as a groups stage followed by a knockout stage, handing match lookup, results
 * and save data to GroupsPhase or KnockoutPhase according to the current phase. Start collects the
 * child TeamData, tries to restore a saved competition, and otherwise starts a new one. Every
 * finished match goes through GameOver, which passes it to the active phase, moves to the next
 * phase once that one reports over, and raises onCompetitionOver when the user's team has a final
 * rank. Change events from both phases are relayed through the single onDataChanged callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class Competition : MonoBehaviour
{
    public enum Phase
    {
        Setup,
        Groups,
        Knockout,
        Over
    }

    /// <summary>
    /// First is pinned to 1, so Second to Fourth are 2 to 4; CompetitionNotOver means the team has
    /// no final placing yet.
    /// </summary>
    public enum Rank
    {
        First = 1,
        Second,
        Third,
        Fourth,
        Semi,
        Quarter,
        RoundOf16,
        Groups,
        CompetitionNotOver
    }

    //events
    public static System.Action<Competition, GameData> onGameOver;
    public static System.Action<Competition, Rank> onCompetitionOver;
    public static System.Action<Competition> onRestart;

    public Phase phase;
    public List<TeamData> teams;

    public GroupsPhase groupsPhase;
    public KnockoutPhase knockoutPhase;

    //events
    public System.Action onDataChanged;

    public User user;

    /// <summary>
    /// Both phase events are forwarded here so that listeners only subscribe to this component's
    /// onDataChanged.
    /// </summary>
    void Awake()
    {
        groupsPhase.user = user;
        groupsPhase.onDataChanged += (GroupsPhase gp) =>
        {
            if (onDataChanged != null)
                onDataChanged();
        };

        knockoutPhase.onDataChanged += (KnockoutPhase a) =>
        {
            if (onDataChanged != null)
                onDataChanged();
        };
    }

    void Start()
    {
        // Teams come from child objects in hierarchy order; NewCompetition later shuffles this
        // same list in place.
        teams = new List<TeamData>(GetComponentsInChildren<TeamData>());

        // Load returns false when no phase was saved, when the saved phase is neither Groups nor
        // Knockout, or when that phase fails to restore; a fresh competition then replaces it.
        if (!Load())
        {
            NewCompetition();
        }
    }

    public void CreateGroupsPhase()
    {
        groupsPhase.user = user;
        groupsPhase.CreateGroups(teams, 4);
    }

    public void CreateKnockoutPhase()
    {
        knockoutPhase.user = user;
        // The bracket is built from the group tables, so this is only called once
        // groupsPhase.Over() is true.
        knockoutPhase.CreateKnockout(groupsPhase.groups);
    }

    public void Save()
    {
        // The phase is stored by its enum name and parsed back in Load, so renaming a Phase member
        // breaks existing saves.
        PlayerPrefs.SetString("CompetitionPhase", phase.ToString());

        // Only the active phase writes its data; in Setup or Over just the phase name is stored.
        switch (phase)
        {
            case Phase.Groups:
                groupsPhase.Save();
                break;
            case Phase.Knockout:
                knockoutPhase.Save();
                break;
        }
    }

    bool Load()
    {
        if (!PlayerPrefs.HasKey("CompetitionPhase")) return false;

        phase = (Phase)System.Enum.Parse(typeof(Phase), PlayerPrefs.GetString("CompetitionPhase", Phase.Setup.ToString()));

        switch(phase)
        {
            case Phase.Groups:
                // Resuming during groups empties the knockout phase before the groups are
                // restored.
                knockoutPhase.Clear();
                return groupsPhase.Load(teams);
            case Phase.Knockout:
                return knockoutPhase.Load(teams);
            default:
                // A saved Setup or Over phase counts as no save, so Start begins a new
                // competition.
                return false;
        }
    }

    internal string PhaseToString()
    {
        if (phase == Phase.Groups)
        {
            return "Groups Phase";
        }
        else if (phase == Phase.Knockout)
        {
            return knockoutPhase.PhaseToString();
        }
        else return string.Empty;
    }

    internal Rank GetRank(TeamData team)
    {
        // A team missing from the knockout list was knocked out in the groups; during groups a
        // team with games left has no rank yet.
        if(phase == Phase.Knockout || phase == Phase.Over)
        {
            if(!knockoutPhase.teams.Contains(team)) return Rank.Groups;
            return knockoutPhase.GetRank(team);
        }
        else if(phase == Phase.Groups)
        {
            if(groupsPhase.MatchesLeft(team) > 0)
            {
                return Rank.CompetitionNotOver;
            }
            else return Rank.Groups;
        }

        return Rank.CompetitionNotOver;
    }

    public void NewCompetition()
    {
        phase = Phase.Groups;

        utils.Shuffle(teams);

        foreach (TeamData team in teams)
        {
            team.ClearPlayerProgress();
            // Starting coins are the star rating rounded up times 50, e.g. 3.2 stars gives 4 × 50
            // = 200.
            team.coins = Mathf.CeilToInt(team.stars) * 50;
            team.SimulateUpgrades();
        }

        CreateGroupsPhase();

        // The knockout phase is emptied and the new groups are saved at once, so a reload resumes
        // this competition.
        knockoutPhase.Clear();
        Save();
    }

    public int MatchesLeft(TeamData teamData)
    {
        if(phase == Phase.Groups)
        {
            // A fixed 4 is added to the group games left, e.g. 2 group games left reports 6.
            return groupsPhase.MatchesLeft(teamData) + 4; 
        }
        else
            return knockoutPhase.MatchesLeft(teamData);
    }

    public void GameOver(GameData game)
    {
        // This static event fires before the phase records the result, so listeners see the state
        // from before this game.
        if (onGameOver != null) onGameOver(this, game);

        switch(phase)
        {
            case Phase.Groups:
                groupsPhase.GameOver(game);

                if (groupsPhase.Over())
                {
                    CreateKnockoutPhase();
                    // The bracket is built before the phase switches, so it exists as soon as
                    // phase reads Knockout.
                    phase = Phase.Knockout;
                }

                break;

            case Phase.Knockout:
                knockoutPhase.GameOver(game);

                if(knockoutPhase.Over())
                {
                    phase = Phase.Over;
                }
                

                break;
        }

        // Checked after any phase change, so losing out in the final group round gives Rank.Groups
        // here and fires onCompetitionOver.
        Rank rank = user.competition.GetRank(user.team);

        if(rank != Rank.CompetitionNotOver)
        {
            if (onCompetitionOver != null)
                onCompetitionOver(this, rank);
        }
    }

    public GameData GetNextMatch(TeamData team)
    {
        switch(phase)
        {
            case Phase.Groups:
                return groupsPhase.GetNextMatch(team);

            case Phase.Knockout:
                return knockoutPhase.GetNextMatch(team);

            default:
                return null;
        }
    }

    /// <summary>
    /// W and Q play the user's next match as a simulated win or loss, record it and save; Plus adds
    /// 50 coins and S saves.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.W))
        {
            GameData game = GetNextMatch(user.team);

            if(game == null)
            {
                Debug.Log("No More Games");
                return;
            }

            Debug.Log("Next Game : " + game);
            game.SimulateGameWin(user.team);

            GameOver(game);

            Save();
        }

        if(Input.GetKeyDown(KeyCode.Q))
        {
            GameData game = GetNextMatch(user.team);

            if (game == null)
            {
                Debug.Log("No More Games");
                return;
            }

            Debug.Log("Next Game : " + game);
            game.SimulateGameLose(user.team);

            GameOver(game);

            Save();
        }

        if(Input.GetKeyDown(KeyCode.Plus))
        {
            user.team.coins += 50;
            Save();
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            Save();
        }
    }

    internal int GetWins(TeamData team)
    {
        return 0;
    }

    internal int GetLosses(TeamData team)
    {
        return 0;
    }

    internal int GetTies(TeamData team)
    {
        return 0;
    }

    internal void Restart()
    {
        // DeleteAll removes every PlayerPrefs key, not just the competition's, before the new
        // competition saves its own.
        PlayerPrefs.DeleteAll();
        NewCompetition();

        user.Restart();

        if (onRestart != null) onRestart(this);
    }

    public bool IsOver(User user)
    {
        // In the knockout stage the user is finished once their team has no knockout matches left.
        switch(phase)
        {
            case Phase.Groups:
                return false;
            case Phase.Knockout:
                if (knockoutPhase.MatchesLeft(user.team) <= 0) return true;
                return false;
            case Phase.Over:
                return true;
        }

        return false;
    }
}

/*
 * Splits the competition's teams into a fixed number of LeagueData groups, sends each per-team
 * question to the group holding that team, and moves the other groups forward as the user plays.
 * The group components are added once in Awake and refilled by CreateGroups or Load.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupsPhase : MonoBehaviour
{
    public User user;

    public List<TeamData> teams;
    public List<LeagueData> groups;

    //events
    public System.Action<GroupsPhase> onDataChanged;

    public int groupsCount = 8;
    public int groupsSize = 4;

    void Awake()
    {
        // groupsCount is read only here, so the number of groups is fixed once Awake has run; Save
        // and Load key each group by its list position.
        groups = new List<LeagueData>();

        for (int i = 0; i < groupsCount; i++)
        {
            LeagueData league = gameObject.AddComponent<LeagueData>();
            league.user = user;
            groups.Add(league);
        }
    }

    public void CreateGroups(List<TeamData> teams, int groupSize)
    {
        this.teams = teams;

        // The shuffle works on a copy, so the caller's list keeps its order.
        List<TeamData> copy = new List<TeamData>(teams.ToArray());
        utils.Shuffle(copy);

        for (int i = 0; i < groupsCount; i++)
        {
            LeagueData league = groups[i];
            // GetRange needs at least groupsCount × groupsSize teams, e.g. 8 × 4 = 32; fewer teams
            // throws an ArgumentException.
            league.teams = copy.GetRange(i * groupsSize, groupsSize);
            league.NewLeague();
        }

        if (onDataChanged != null)
            onDataChanged(this);
    }

    public LeagueData GetGroupForTeam(TeamData team)
    {
        return groups.Find((LeagueData league) =>
        {
            return league.ContainsTeam(team);
        });
    }

    public int MatchesLeft(TeamData team)
    {
        LeagueData group = GetGroupForTeam(team);

        // A team that is in no group has 0 matches left here, and GetNextMatch returns null for
        // it.
        if (group == null) return 0;

        return group.MatchesLeft(team);
    }

    public GameData GetNextMatch(TeamData team)
    {
        LeagueData group = GetGroupForTeam(team);

        if (group == null) return null;

        return group.GetNextMatch(team);
    }

    public void Save()
    {
        for (int i = 0; i < groups.Count; i++)
        {
            groups[i].Save(i);
        }
    }

    public bool Load(List<TeamData> teams)
    {
        this.teams = teams;

        for (int i = 0; i < groups.Count; i++)
        {
            // Loading stops at the first group that fails, and groups before it stay loaded.
            if (!groups[i].Load(i, teams)) return false;
        }

        if (onDataChanged != null)
            onDataChanged(this);

        return true;
    }

    public void GameOver(GameData game)
    {
        // Counted before the result is applied, and this count is passed to SimulateGamesUntil for
        // every group that does not hold this game.
        int gamesToPlay = MatchesLeft(user.team);

        for (int i = 0; i < groups.Count; i++)
        {
            if (groups[i].ContainsGame(game))
            {
                groups[i].GameOver(game);
                groups[i].Save(i);
            }
            else
            {
                groups[i].SimulateGamesUntil(gamesToPlay);
            }
        }

        if (onDataChanged != null)
            onDataChanged(this);
    }

    public bool Over()
    {
        for (int i = 0; i < groups.Count; i++)
        {
            // True only when every group reports over; with no groups it is true.
            if (!groups[i].Over()) return false;
        }

        return true;
    }
}

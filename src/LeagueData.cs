/*
 * Holds one round-robin group: its teams, a GameData for every pairing, and standings derived from
 * results. NewLeague builds the fixtures. GameOver credits the user's reward and simulates other
 * teams' matches just far enough to keep them level with the user. Wins, goals and matches left
 * are recomputed from the game list on each call. The group is saved to PlayerPrefs as JSON with
 * teams stored by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeagueData : MonoBehaviour
{
    public List<TeamData> teams;
    public List<GameData> games;
    public User user;

    public Action onDataChanged;


    public LeagueData() { }


    /// <summary>
    /// Creates one match per unordered pair of teams (only i &lt; j), so n teams give n(n-1)/2
    /// games, 6 for four teams. The list then goes to utils.Shuffle before listeners are told.
    /// </summary>
    public void NewLeague()
    {
        games = new List<GameData>();

        for (int i = 0; i < teams.Count; i++)
        {
            for (int j = 0; j < teams.Count; j++)
            {
                if (i >= j)
                {
                    continue;
                }



                games.Add(new GameData(teams[i], teams[j]));

             }

        }
        utils.Shuffle(games);

        if (onDataChanged != null)
        {
            onDataChanged();
        }
    }


    internal TeamData GetTeamByName(string teamName)
    {
        return teams.Find(team => team.teamName == teamName);
    }

    /// <summary>
    /// Unplayed matches are created with zero goals, so they add nothing.
    /// </summary>
    internal int GetGoals(TeamData team)
    {
        return games
            .Where(game => game.HasTeam(team))
            .Sum(game => game.GetGoals(team));
    }



    internal int MatchesLeft(TeamData team)
    {
        return games
            .Count(game => game.HasTeam(team) && !game.over);
    }

    internal int MatchesPlayed(TeamData team)
    {
        return games
            .Count(game => game.HasTeam(team) && game.over);
    }

    /// <summary>
    /// True when no match is unfinished, including when the list is empty.
    /// </summary>
    internal bool Over()
    {
        return !(games.Any(game => !game.over));

    }
    /// <summary>
    /// winner is null for unfinished or tied matches, so only decided matches count.
    /// </summary>
    internal int GetWins(TeamData team)
    {
        if(games == null)
        {
            return 0;
        }
        return games
            .Count(game => game.winner == team);
    }

    internal int GetLosses(TeamData team)
    {
        if (games == null)
        {
            return 0;
        }
        return games
            .Count(game => game.loser == team);
    }

    internal int GetTies(TeamData team)
    {
        if (games == null)
        {
            return 0;
        }
        return games
            .Count(game => game.tie && game.HasTeam(team));
    }


    public GameData GetNextMatch(TeamData team)
    {
        if (games == null)
        {
            return null;
        }
        return games.FirstOrDefault(game => !game.over  && game.HasTeam(team));
    }

    /// <summary>
    /// Builds a new list on each access, ordered by wins*300 + ties*100 + goals scored. Two wins,
    /// one tie and 5 goals give 705, which beats two wins, no ties and 90 goals at 690. Equal
    /// scores keep the order of teams because the LINQ sort is stable.
    /// </summary>
    public List<TeamData> standings
    {
        get
        {
            return new List<TeamData>(teams.OrderByDescending(team => GetWins(team) * 300 + GetTies(team) * 100 + GetGoals(team)));
        }
    }

    /// <summary>
    /// Zero-based position in the standings, or -1 when the team is not in the group.
    /// </summary>
    public int Standing(TeamData team)
    {
        return standings.FindIndex(t => t == team);
    }


    /// <summary>
    /// Saves once after crediting the user's coins and again after the other matches are simulated.
    /// </summary>
    public void GameOver(GameData gameData)
    {
        user.team.coins += gameData.TotalBonus(user.team);

        Save();

        SimulateGamesUntil(MatchesLeft(user.team));

        Save();

    }

    /// <summary>
    /// Skips finished matches, the user's matches, and matches where either team has gameRemaining
    /// or fewer matches left. Counts are re-read for each match, so a team stops once it is level.
    /// With the user on 2 left, a match between two teams on 3 is played, and each team's next
    /// match is then skipped.
    /// </summary>
    public void SimulateGamesUntil(int gameRemaining )
    {
        foreach (GameData gameData in games)
        {
            if (gameData.over)
            {
                continue;
            }

            if (gameData.teams[0] == user.team || gameData.teams[1] == user.team)
            {
                continue;
            }

            if (MatchesLeft(gameData.teams[0]) <= gameRemaining)
            {
                continue;
            }
            if (MatchesLeft(gameData.teams[1]) <= gameRemaining)
            {
                continue;
            }

            gameData.SimulateGame();

            foreach (TeamData team in gameData.teams)
            {
                team.coins += gameData.TotalBonus(team);
            }

        }

        SimulateUpgrades(user.team);

        if (onDataChanged != null)
        {
            onDataChanged();
        }
    }

    private void SimulateUpgrades(TeamData exludeTeam)
    {
        foreach (TeamData team in teams)
        {
            if (team == exludeTeam)
            {
                continue;
            }
            team.SimulateUpgrades();
        }
    }

    /// <summary>
    /// Stores teams by name and each match as its GameData dictionary; LoadJson reverses this.
    /// </summary>
    public Dictionary<string, object> ToHashtable()
    {
        Dictionary<string, object> ret = new Dictionary<string, object>();

        List<string> teamNames = new List<string>();
        foreach (TeamData team in teams)
        {
            teamNames.Add(team.teamName);
        }
        ret["teams"] = teamNames;

        List<object> gamesData = new List<object>();
        foreach (GameData gameData in games)
        {
            gamesData.Add(gameData.ToHashtable());

        }
        ret["games"] = gamesData;

        return ret;
    }


    /// <summary>
    /// Each saved name is looked up in allTeams, so later comparisons use the same TeamData
    /// objects. Listeners are notified after loading.
    /// </summary>
    public void LoadJson(string json, List<TeamData> allTeams)
    {
        Debug.Log("Load Group");
        Dictionary<string, object> dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
        List<object> names = (List<object>)dict["teams"];
        teams = new List<TeamData>();
        foreach (string teamName in names)
        {

            Debug.Log("teamName " + teamName);
            TeamData team = allTeams.Find(t => t.teamName == teamName);
            teams.Add(team);
            Debug.Log(team.teamName);
        }
        games = new List<GameData>();
        List<object> gamesList = (List<object>)dict["games"];
        foreach (Dictionary<string, object> dic in gamesList)
        {
            games.Add(new GameData(dic, allTeams));
        }

        if (onDataChanged != null)
        {
            onDataChanged();
        }
    }
    public string ToJSON()
    {
        return MiniJSON.Json.Serialize(ToHashtable());
    }


    public void Save()
    {
        PlayerPrefs.SetString("LeagueData", ToJSON());
    }

    /// <summary>
    /// Numbered slot stored under LeagueData followed by i, such as LeagueData3, kept apart from
    /// the unnumbered key Save() uses.
    /// </summary>
    public void Save(int i)
    {
        

        PlayerPrefs.SetString("LeagueData"+i, ToJSON());
    }

    public bool Load(int i, List<TeamData> allTeams)
    {
        if (!PlayerPrefs.HasKey("LeagueData"+i))
        {
            return false;
        }

        string json = PlayerPrefs.GetString("LeagueData" + i);

        LoadJson(json, allTeams);
        return true;
    }


    /// <summary>
    /// Looks teams up among the TeamData components under this object's children instead of a
    /// passed-in list.
    /// </summary>
    public bool Load()
    {
        if (!PlayerPrefs.HasKey("LeagueData"))
        {
            return false;
        }

        string json = PlayerPrefs.GetString("LeagueData");

        List<TeamData> allTeams = new List<TeamData>(GetComponentsInChildren<TeamData>());

        LoadJson(json, allTeams);
        return true;
    }

    public bool ContainsTeam(TeamData team)
    {
        return teams.Contains(team);
    }

    public bool ContainsGame(GameData game)
    {
        return games.Contains(game);
    }

    /// <summary>
    /// Destroy(this) removes only this component; its GameObject and child objects remain.
    /// </summary>
    public void Die()
    {
        Destroy(this);
    }
}

/*
 * Runs a sixteen-team single-elimination bracket fed by eight finished groups. Matches sit in a
 * dictionary keyed by round: 4 for the round of 16 (eight games), 2 for quarter finals (four), 1
 * for semi finals (two), -1 for the third-place playoff and 0 for the final. phase holds the key
 * of the round in progress. After the user's match, GameOver simulates the rest of the round,
 * copies winners and semi-final losers into the next round's empty slots, and moves phase on once
 * every match is over, notifying listeners through onDataChanged. The bracket is saved to and
 * loaded from PlayerPrefs as JSON, with teams stored by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KnockoutPhase : MonoBehaviour
{
    /// <summary>
    /// Matches of this user's team are never simulated, and the team gets no simulated upgrades.
    /// </summary>
    public User user;


    public List<TeamData> teams;
    public Action<KnockoutPhase > onDataChanged;
    private Dictionary<int, List<GameData>> games;
    /// <summary>
    /// Counts down 4, 2, 1, then -1 for the playoff and 0 for the final.
    /// </summary>
    public int phase = 4;

    /// <summary>
    /// Needs at least eight groups, each with at least two ranked teams. Unfinished groups are only
    /// logged, and seeding still uses their current standings.
    /// </summary>
    public void CreateKnockout(List<LeagueData> groups)
    {

        foreach (LeagueData g in groups)
        {
            if (!g.Over())
            {
                Debug.LogError("Not All Groups Completed");
            }
        }
        teams = new List<TeamData>();
        // The first eight seeds pair each even group's winner with the next group's runner-up
        // (group 0 first vs group 1 second, group 2 first vs group 3 second, ...). The last eight
        // pair the other runners-up and winners the same way, so a group's two qualifiers land in
        // opposite halves.
        teams.Add(groups[0].standings[0]);
        teams.Add(groups[1].standings[1]);
        teams.Add(groups[2].standings[0]);
        teams.Add(groups[3].standings[1]);
        teams.Add(groups[4].standings[0]);
        teams.Add(groups[5].standings[1]);
        teams.Add(groups[6].standings[0]);
        teams.Add(groups[7].standings[1]);

        teams.Add(groups[0].standings[1]);
        teams.Add(groups[1].standings[0]);
        teams.Add(groups[2].standings[1]);
        teams.Add(groups[3].standings[0]);
        teams.Add(groups[4].standings[1]);
        teams.Add(groups[5].standings[0]);
        teams.Add(groups[6].standings[1]);
        teams.Add(groups[7].standings[0]);




        games = new Dictionary<int, List<GameData>>();

        games[4] = new List<GameData>();
        for(int i =0; i < 8; i++)
        {
            // Consecutive seeds meet: game i takes seeds 2i and 2i+1, so games 0–3 use the first
            // eight seeds.
            games[4].Add(new GameData(teams[i * 2], teams[i * 2 + 1]));
        }

        // Later rounds start as empty two-slot matches that the Fill methods populate.
        games[2] = new List<GameData>();
        for (int i = 0; i < 4; i++)
        {
            games[2].Add(new GameData());
        }

        games[1] = new List<GameData>();
        games[1].Add(new GameData());
        games[1].Add(new GameData());


        games[0] = new List<GameData>();
        games[0].Add(new GameData());

        games[-1] = new List<GameData>();
        games[-1].Add(new GameData());

        // Starting the bracket gives every team except the user's a round of upgrades.
        SimulateUpgrades(user.team);

    }

    /// <summary>
    /// The left side is round-of-16 games 0–3, which feed quarter finals 0 and 1 and then semi
    /// final 0.
    /// </summary>
    public bool IsTeamLeftSide(TeamData team)
    {
        for (int i = 0; i < 4; i++)
        {
            if (games[4][i].HasTeam(team))
            {
                return true;
            }
        }
        return false;
    }

    internal string PhaseToString()
    {
        switch (phase)
        {
            case 4:
                return "Round of 16";
            case 2:
                return "Quarter Finals";

            case 1:
                return "Semi Finals";
                
            case 0:
                return "Finals";

            case -1:
                return "3rd Place Playoff";
        }
        return string.Empty;
    }

    /// <summary>
    /// Quarter final i takes the winners of round-of-16 games 2i and 2i+1, so quarter 1 gets the
    /// winners of games 2 and 3. Each slot is filled as soon as its feeding game is over, so a
    /// quarter final can be half filled.
    /// </summary>
    public void FillQuarter()
    {
        for(int i= 0; i < 4; i++)
        {
            if (games[4][i*2].over)
            {
                games[2][i].teams[0] = games[4][i*2].winner;
            }

            if (games[4][i*2 +1].over)
            {
                games[2][i].teams[1] = games[4][i*2 + 1].winner;
            }
        }
    }


    /// <summary>
    /// Same pattern one round later: semi final i takes the winners of quarter finals 2i and 2i+1.
    /// </summary>
    public void FillSemi()
    {
        for (int i = 0; i < 2; i++)
        {
            if (games[2][i * 2].over)
            {
                games[1][i].teams[0] = games[2][i * 2].winner;
            }

            if (games[2][i * 2 + 1].over)
            {
                games[1][i].teams[1] = games[2][i * 2 + 1].winner;
            }
        }
    }

    public void FillFinals()
    {
        if (games[1][0].over)
        {
            games[0][0].teams[0] = games[1][0].winner;
        }

        if (games[1][1].over)
        {
            games[0][0].teams[1] = games[1][1].winner;
        }
    }


    /// <summary>
    /// Semi-final losers go to the playoff while the winners go to the final, so every semi
    /// finalist has one more match.
    /// </summary>
    public void FillThirdPlacePlayoff()
    {
        if (games[1][0].over)
        {
            games[-1][0].teams[0] = games[1][0].loser;
        }

        if (games[1][1].over)
        {
            games[-1][0].teams[1] = games[1][1].loser;
        }
    }

    /// <summary>
    /// Searches from the latest round back, so the deepest round the team reached decides. An
    /// unfinished match counts itself plus the rounds after it: 4 from the round of 16, 3 from
    /// quarters, 2 from semis and 1 in the final or playoff. A finished match at that round gives
    /// 0. With no bracket built, or a team not in it, the result is 4.
    /// </summary>
    public int MatchesLeft(TeamData team)
    {
        if (games == null || !games.ContainsKey(4))
        {
            return 4;
        }

        if (games[-1][0].HasTeam(team))
        {
            if (games[-1][0].over)
            {
                return 0;
            }
            return 1;
        }

        if (games[0][0].HasTeam(team))
        {
            if (games[0][0].over)
            {
                return 0;
            }
            return 1;
        }

        for (int i = 0; i < 2; i++)
        {
            if (games[1][i].HasTeam(team))
            {
                if (games[1][i].over)
                {
                    return 0;
                }

                return 2;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            if (games[2][i].HasTeam(team))
            {
                if (games[2][i].over)
                {
                    return 0;
                }

                return 3;
            }
        }

        for (int i = 0; i < 8; i++)
        {
            if (games[4][i].HasTeam(team))
            {
                if (games[4][i].over)
                {
                    return 0;
                }

                return 4;
            }
        }


        return 4;

    }


    /// <summary>
    /// Uses the same round order as MatchesLeft: returns the team's match in its deepest round if
    /// that match is unfinished, otherwise null. It also returns null when no bracket is built.
    /// </summary>
    public GameData GetNextMatch(TeamData team)
    {
        if (games == null || !games.ContainsKey(4))
        {
            return null;
        }


        if (games[-1][0].HasTeam(team))
        {
            if (games[-1][0].over)
            {
                return null;
            }
            return games[-1][0];
        }

        if (games[0][0].HasTeam(team))
        {
            if (games[0][0].over)
            {
                return null;
            }
            return games[0][0];
        }

        for(int i =0; i < 2; i++)
        {
            if (games[1][i].HasTeam(team))
            {
                if (games[1][i].over)
                {
                    return null;
                }

                return games[1][i];
            }
        }

        for (int i = 0; i < 4; i++)
        {
            if (games[2][i].HasTeam(team))
            {
                if (games[2][i].over)
                {
                    return null;
                }

                return games[2][i];
            }
        }

        for (int i = 0; i < 8; i++)
        {
            if (games[4][i].HasTeam(team))
            {
                if (games[4][i].over)
                {
                    return null;
                }

                return games[4][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Plays every match of the current round that does not involve the user's team, pays each side
    /// its TotalBonus in coins, then upgrades the other teams. Finished matches are not skipped
    /// here.
    /// </summary>
    private void SimulateGamesInPhase()
    {
        for(int i= 0; i < games[phase].Count; i++)
        {
            if (games[phase][i].HasTeam(user.team))
            {
                continue;
            }

            games[phase][i].SimulateGame();

            foreach(TeamData team in games[phase][i].teams)
            {
                team.coins += games[phase][i].TotalBonus(team);
            }
        }

        SimulateUpgrades(user.team);
    }

    /// <summary>
    /// Goes through the same steps as SimulateGamesInPhase over the current round.
    /// </summary>
    private void SimulateGamesUntilUnplayedUserGame()
    {
        for (int i = 0; i < games[phase].Count; i++)
        {
            if (games[phase][i].HasTeam(user.team))
            {
                continue;
            }

            games[phase][i].SimulateGame();

            foreach (TeamData team in games[phase][i].teams)
            {
                team.coins += games[phase][i].TotalBonus(team);
            }
        }

        SimulateUpgrades(user.team);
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
    /// The finished match is not read; the round comes from phase. Nothing happens once the final
    /// is the current round. The round's other matches must be simulated before CheckAdvancePhase
    /// tests whether every match is over.
    /// </summary>
    public void GameOver(GameData game)
    {
        if (phase == 0)
        {
            return;
        }

        SimulateGamesInPhase();
        CheckAdvancePhase();
        
        if (onDataChanged != null)
        {
            onDataChanged(this);
        }
    }

    /// <summary>
    /// Fills the next round and advances phase when PhaseOver holds. In case 1, after both semis,
    /// phase becomes -1 and the playoff is simulated unless the user is in it. The recursive call
    /// then moves to 0 once the playoff is over and simulates the final unless the user plays it.
    /// If the user is in the playoff, phase stays -1 until their next GameOver.
    /// </summary>
    private void CheckAdvancePhase()
    {
        switch (phase)
        {
            case 4:
                FillQuarter();

                if (PhaseOver(phase))
                {
                    phase = 2;
                    if (onDataChanged != null)
                    {
                        onDataChanged(this);
                    }
                }
                return;
            case 2:
                FillSemi();
                if (PhaseOver(phase))
                {
                    phase = 1;
                    if (onDataChanged != null)
                    {
                        onDataChanged(this);
                    }
                }

                return;
            case 1:
                FillFinals();
                FillThirdPlacePlayoff();
                if (PhaseOver(phase))
                {
                    phase = -1;
                    SimulateGamesInPhase();
                    CheckAdvancePhase();
                    if (onDataChanged != null)
                    {
                        onDataChanged(this);
                    }
                }

                return;
            case 0:
                
                SimulateGamesInPhase();
                return;

            case -1:
                
                if (PhaseOver(phase))
                {
                    phase = 0;
                    if (!games[0][0].HasTeam(user.team))
                    {
                        SimulateGamesInPhase();
                    }
                    if (onDataChanged != null)
                    {
                        onDataChanged(this);
                    }
                }

                return;
        }
    }


    /// <summary>
    /// True when every match in the round is over, and also for an empty round. A round key that
    /// was never created throws.
    /// </summary>
    public bool PhaseOver(int phase)
    {
        for (int i = 0; i < games[phase].Count; i++)
        {
            if (!games[phase][i].over)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Finished only when phase has reached 0 and the final has been played.
    /// </summary>
    public bool Over()
    {
        if (phase != 0)
        {
            return false;
        }

        return games[0][0].over;

    }


    public void Save()
    {
        PlayerPrefs.SetString("Knockout", ToJSON());
    }

    /// <summary>
    /// Returns false and leaves the bracket unchanged when nothing is saved under the Knockout key.
    /// Otherwise it replaces phase, teams and games from the saved JSON and notifies listeners.
    /// </summary>
    public bool Load(List<TeamData> allTeams)
    {
        if (!PlayerPrefs.HasKey("Knockout"))
        {
            return false;
        }

        string json = PlayerPrefs.GetString("Knockout");

        LoadJson(json, allTeams);

        if (onDataChanged != null)
        {
            onDataChanged(this);
        }

        return true;
    }
    List<object> GamesListToObjectList(List<GameData> games)
    {
        List<object> ret = new List<object>();

        foreach (GameData gameData in games)
        {
            ret.Add(gameData.ToHashtable());
        }

        return ret;
    }



    /// <summary>
    /// Each element is cast to a string-keyed dictionary, the shape GameData.ToHashtable writes.
    /// </summary>
    List<GameData> ObjectListToGames(List<object> gamesList, List<TeamData> allTeams)
    {
        List<GameData> games = new List<GameData>();
        foreach (Dictionary<string, object> dic in gamesList)
        {
            games.Add(new GameData(dic, allTeams));
        }
        return games;
    }
    /// <summary>
    /// Phase and team names are written first, but with no bracket built the method returns null
    /// instead of that dictionary. Each existing round is stored under games plus its key, such as
    /// games-1 for the playoff.
    /// </summary>
    public Dictionary<string, object> ToHashtable()
    {
        Dictionary<string, object> ret = new Dictionary<string, object>();
        ret["phase"] = phase;
        List<string> teamNames = new List<string>();
        foreach (TeamData team in teams)
        {
            teamNames.Add(team.teamName);
        }
        ret["teams"] = teamNames;

        if (games == null)
        {
            return null;
        }

        if (games.ContainsKey(4))
            ret["games4"] = GamesListToObjectList(games[4]);
        if (games.ContainsKey(2))
            ret["games2"] = GamesListToObjectList(games[2]);
        if (games.ContainsKey(1))
            ret["games1"] = GamesListToObjectList(games[1]);
        if (games.ContainsKey(0))
            ret["games0"] = GamesListToObjectList(games[0]);
        if (games.ContainsKey(-1))
            ret["games-1"] = GamesListToObjectList(games[-1]);

        return ret;
    }


    /// <summary>
    /// Each saved name is looked up in allTeams, and match slots are found the same way by the
    /// GameData dictionary constructor. The TeamData objects must therefore be the ones that were
    /// saved. Rounds missing from the JSON stay missing from games.
    /// </summary>
    public void LoadJson(string json, List<TeamData> allTeams)
    {
        Debug.Log(json);
        Dictionary<string, object> lt = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
        phase = int.Parse(lt["phase"].ToString()) ;
        List<object> names = (List<object>)lt["teams"];
        teams = new List<TeamData>();
        foreach (string teamName in names)
        {
            
            Debug.Log("teamName "+ teamName);
            TeamData team = allTeams.Find(t => t.teamName == teamName);
            teams.Add(team);
            Debug.Log(team.teamName);
        }

        games = new Dictionary<int, List<GameData>>();

        if(lt.ContainsKey("games4"))
        games[4] = ObjectListToGames((List<object>)lt["games4"], allTeams);
         if (lt.ContainsKey("games2"))
            games[2] = ObjectListToGames((List<object>)lt["games2"], allTeams);
        if (lt.ContainsKey("games1"))
            games[1] = ObjectListToGames((List<object>)lt["games1"], allTeams);
        if (lt.ContainsKey("games0"))
            games[0] = ObjectListToGames((List<object>)lt["games0"], allTeams);
        if (lt.ContainsKey("games-1"))
            games[-1] = ObjectListToGames((List<object>)lt["games-1"], allTeams);

        
    }

    /// <summary>
    /// Returns the live list, not a copy, or null when the bracket or that round does not exist.
    /// </summary>
    public List<GameData> GetGames(int phase)
    {

        if (games == null)
        {
            return null;
        }

        if (!games.ContainsKey(phase))
        {
            return null;
        }

        
        return games[phase];
    }

    public string ToJSON()
    {
        return MiniJSON.Json.Serialize(ToHashtable());
    }


    /// <summary>
    /// Removes the saved bracket, resets phase to the round of 16 and empties teams and games.
    /// MatchesLeft then reports 4 and GetNextMatch null until CreateKnockout runs again.
    /// </summary>
    public void Clear()
    {
        PlayerPrefs.DeleteKey("games4");
        PlayerPrefs.DeleteKey("games2");
        PlayerPrefs.DeleteKey("games1");
        PlayerPrefs.DeleteKey("games0");
        PlayerPrefs.DeleteKey("games-1");
        PlayerPrefs.DeleteKey("Knockout");
        phase = 4;
        games = new Dictionary<int, List<GameData>>();
        teams = new List<TeamData>();
        if (onDataChanged != null)
        {
            onDataChanged(this);
        }
    }

    /// <summary>
    /// A team with an unplayed match is still in contention. Otherwise its deepest round gives the
    /// rank: playoff winner third and loser fourth, final winner first and runner-up second, then
    /// Semi, Quarter or RoundOf16. A team in no round throws.
    /// </summary>
    internal Competition.Rank GetRank(TeamData team)
    {
        if (GetNextMatch(team) != null)
        {
            return Competition.Rank.CompetitionNotOver;
        }


        if (games[-1][0].HasTeam(team))
        {
            if (games[-1][0].winner == team)
            {
                return Competition.Rank.Third;
            }
            else
            {
                return Competition.Rank.Fourth;
            }
        }


        if (games[0][0].HasTeam(team))
        {
            if (games[0][0].winner == team)
            {
                return Competition.Rank.First;
            }
            else
            {
                return Competition.Rank.Second;
            }
        }

        if (games[1].Any(game => game.HasTeam(team)))
        {
            return Competition.Rank.Semi;
        }

        if (games[2].Any(game => game.HasTeam(team)))
        {
            return Competition.Rank.Quarter;
        }

        if (games[4].Any(game => game.HasTeam(team)))
        {
            return Competition.Rank.RoundOf16;
        }

        throw new Exception("Unkown Rank");
    }
}

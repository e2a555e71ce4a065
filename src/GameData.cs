/*
 * Holds one match between two team slots: its score, a time value, a finished flag and a
 * technical-loss marker, and derives winner, loser and tie from them. A match is built with two
 * empty slots for the bracket code to fill, with two known teams, or from the string-keyed
 * dictionary that ToHashtable writes, with teams found by name. SimulateGame draws a random score
 * weighted by star ratings, and SimulateGameWin or SimulateGameLose can force the outcome
 * afterwards. TotalBonus turns the result into a coin reward per team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]

public class GameData
{
    public float time;
    public TeamData[] teams;
    public int[] goals;
    public bool over;
    /// <summary>
    /// 0 means no technical loss; 1 means the slot-0 team lost by default and 2 means the slot-1
    /// team did, as SetTechnicalLose writes it. Any positive value overrides the score in winner
    /// and loser.
    /// </summary>
    public int technicalLose;
    public bool gameOverTime;

    /// <summary>
    /// Both team slots start null; the knockout bracket fills them as earlier rounds finish.
    /// </summary>
    internal GameData()
    {
        teams = new TeamData[2];
        goals = new int[2];
        over = false;
        technicalLose = 0;
    }
    internal GameData(TeamData teamData1, TeamData teamData2)
    {
        teams = new TeamData[] { teamData1, teamData2 };
        goals = new int[2];
        over = false;
        technicalLose = 0;
    }

    /// <summary>
    /// Rebuilds a match from a ToHashtable dictionary. Numbers are parsed from their string form,
    /// so any numeric type the JSON reader returns is accepted. A missing technicalLose key leaves
    /// 0, and a missing or unknown team name leaves that slot null.
    /// </summary>
    public GameData(Dictionary<string, object> ht, List<TeamData> allTeams)
    {
        time = float.Parse(ht["time"].ToString());
        over = (bool)ht["over"];
        goals = new int[2];
        goals[0] = int.Parse(ht["goal0"].ToString());
        goals[1] = int.Parse(ht["goal1"].ToString());
        if (ht.ContainsKey("technicalLose"))
        {
            technicalLose = int.Parse(ht["technicalLose"].ToString());
        }

        teams = new TeamData[2];
        if (ht.ContainsKey("team0"))
        {
            teams[0] = allTeams.Find(t => t.teamName == ht["team0"].ToString());
        }
        if (ht.ContainsKey("team1"))
        {
            teams[1] = allTeams.Find(t => t.teamName == ht["team1"].ToString());
        }
    }
    public TeamData winner
    {
        get
        {
            if (!over)
            {
                return null;
            }

            // A technical loss beats the score: technicalLose 1 gives the win to slot 1 even if
            // slot 0 scored more.
            if(technicalLose > 0)
            {
                return technicalLose == 1? teams[1] : teams[0];
            }

            if (goals[0] > goals[1])
            {
                return teams[0];
            }
            else if (goals[1] > goals[0])
            {
                return teams[1];
            }
            return null;

        }
    }
    public TeamData loser
    {
        get
        {
            if (!over)
            {
                return null;
            }

            if (technicalLose > 0)
            {
                return technicalLose == 1 ? teams[0] : teams[1];
            }

            if (goals[0] < goals[1])
            {
                return teams[0];
            }
            else if (goals[1] < goals[0])
            {
                return teams[1];
            }
            return null;

        }
    }
    public bool tie
    {
        get
        {
            if (!over)
            {
                return false;
            }
            // A match decided by technical loss is never a tie, even at an equal score.
            return technicalLose == 0 && goals[0] == goals[1];
        }
    }

    /// <summary>
    /// Returns the goals of whichever slot holds the team, or 0 when the team is not in this match;
    /// with goals {3,1} the slot-1 team gets 1.
    /// </summary>
    internal int GetGoals(TeamData team)
    {
        if (!HasTeam(team))
        {
            return 0;
        }


        if (team == teams[0])
        {
            return goals[0];
        }
        else
        {
            return goals[1];
        }
    }

    public bool HasTeam(TeamData team)
    {

        // Index 1 below assumes two slots, which every constructor creates.
        if (teams == null || teams.Length == 0)
        {
            return false;
        }

        return team == teams[0] || team == teams[1];
    }


    public TeamData GetOpponent(TeamData team)
    {
        if (team == teams[0])
        {
            return teams[1];
        }

        if (team == teams[1])
        {
            return teams[0];
        }

        return null;
    }

    public bool isEmpty
    {
        // True only when the slot array is missing or not two long; null slots in a two-slot array
        // still count as not empty.
        get { return (teams == null || teams.Length != 2); }
    }

    /// <summary>
    /// Null slots are left out, so the dictionary constructor restores them as null.
    /// </summary>
    public Dictionary<string, object> ToHashtable()
    {
        Dictionary<string, object> ret = new Dictionary<string, object>();

        ret["over"] = over;

        ret["time"] = time;

        ret["goal0"] = goals[0];


        ret["goal1"] = goals[1];

        ret["technicalLose"] = technicalLose;

        if (teams[0] != null)
            ret["team0"] = teams[0].teamName;
        if (teams[1] != null)
            ret["team1"] = teams[1].teamName;
        return ret;
    }


    /// <summary>
    /// 20 coins for the winner and 10 for anyone else, including both sides of a tie and a team
    /// whose match is unfinished.
    /// </summary>
    public int GameBonus(TeamData team)
    {
        if (winner == team)
        {
            return 20;
        }

        return 10;
    }

    public int TimeBonus(TeamData team)
    {
        return 0;
    }

    public int GoalBonus(TeamData team)
    {
        return 5 * GetGoals(team);
    }

    /// <summary>
    /// Adds the three bonuses and raises the total by half, rounded up, for every team except the
    /// one named like the user's team. A 2-1 win gives 20 + 0 + 10 = 30: 30 for the user's team and
    /// ceil(45) = 45 for a simulated team. A 1-2 loss gives 15, or ceil(22.5) = 23.
    /// </summary>
    public int TotalBonus(TeamData team)
    {
        int bonus = GameBonus(team) + TimeBonus(team) + GoalBonus(team);

        if(team.teamName == User.instance.team.teamName)
        {
            return bonus;
        }
        return Mathf.CeilToInt(bonus * 1.5f);

    }

    public void SimulateGame()
    {
        over = true;
        goals = new int[2];
        // teamGoals is 1 or 2, since the int Range excludes its upper bound. Subtracting another 1
        // or 2 and clamping at 0 makes opponentGoals 0 or 1 and always lower, so a simulated match
        // never ends in a tie.
        int teamGoals = UnityEngine.Random.Range(1, 3);
        int opponentGoals = Mathf.Max(0, teamGoals -  UnityEngine.Random.Range(1, 3));

        float starsDifference = Mathf.Abs(teams[0].stars - teams[1].stars);

        if (starsDifference > 0)
        {
            // The higher-rated side gets the larger score with a chance that grows with the gap.
            // Range(0, 100) yields 0–99, so a gap of 1 passes on 0–85 (86 in 100) and a gap of 3
            // passes on 0–95.
            int teamIndex = teams[0].stars > teams[1].stars ? 0 : 1;

            if (UnityEngine.Random.Range(0, 100) <= 85f + (starsDifference - 1) * 5f)
            {
                goals[teamIndex] = teamGoals;
                goals[teamIndex == 0 ? 1 : 0] = opponentGoals;
            }
            else
            {
                goals[teamIndex == 0 ? 1 : 0] = teamGoals;
                goals[teamIndex] = opponentGoals;
            }

        }
        else
        {
            // With equal ratings, slot 0 wins when a float drawn in [0, sum] falls at or below its
            // share, about half the time. With both ratings 0 the draw is 0, so slot 0 always
            // wins.
            float starsSum = teams[0].stars + teams[1].stars;
            if (UnityEngine.Random.Range(0f, starsSum) <= teams[0].stars)
            {
                goals[0] = teamGoals;
                goals[1] = opponentGoals;

            }
            else
            {
                goals[0] = opponentGoals;
                goals[1] = teamGoals;

            }
        }

    }


    /// <summary>
    /// Any team not in slot 0 is written as slot 1, so the team passed should be in this match.
    /// </summary>
    public void SetGoals(TeamData team, int teamGoals, int opponentGoals)
    {
        goals = new int[2];

        if (teams[0]== team)
        {
            goals[0] = teamGoals;
            goals[1] = opponentGoals;
        }
        else
        {
            goals[1] = teamGoals;
            goals[0] = opponentGoals;
        }

    }
    /// <summary>
    /// Keeps the random result if the team already won; otherwise it overwrites it with 2-0 for the
    /// team. technicalLose is not changed.
    /// </summary>
    public void SimulateGameWin(TeamData team)
    {
        SimulateGame();
        if (winner == team)
        {
            return;
        }
        SetGoals(team, 2, 0);
    }

    public void SimulateGameLose(TeamData team)
    {
        SimulateGame();
        if (loser == team)
        {
            return;
        }
        SetGoals(team, 0, 2);
    }

    public override string ToString()
    {
        return teams[0].teamName + " vs " + teams[1].teamName + "  " + over; 
    }

    /// <summary>
    /// Any team that is not in slot 0 is recorded as slot 1.
    /// </summary>
    internal void SetTechnicalLose(TeamData team)
    {
        if(team == teams[0])
        {
            technicalLose = 1;
        }
        else
        {
            technicalLose = 2;
        }
    }
}

/*
 * Builds four bare teams, starts a league, records a fixed score, a simulated game and a game quit
 * at 1-1, then writes the league with ToJSON and reads it into a new LeagueData. The check is that
 * every game, the standings, and the quit game's loser and non-tie come back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LeagueTests
{
	static List<TeamData> Teams(int count)
	{
		List<TeamData> teams = new List<TeamData>();
		for (int i = 1; i <= count; i++)
		{
			TeamData team = new GameObject("Team " + i).AddComponent<TeamData>();
			team.teamName = "Team " + i;
			team.players = new List<PlayerData>();
			teams.Add(team);
		}
		return teams;
	}

	[Fact]
	public void ResultsSavedAsJsonLoadBack()
	{
		using (new Run("Main"))
		{
			List<TeamData> teams = Teams(4);
			LeagueData league = new GameObject("League").AddComponent<LeagueData>();
			league.teams = teams;
			league.NewLeague();
			league.games[0].SetGoals(league.games[0].teams[0], 3, 1);
			league.games[1].SimulateGame();
			// a game lost by quitting it at 1-1: no tie, and the quitter is the loser
			GameData quit = league.games[2];
			quit.SetGoals(quit.teams[0], 1, 1);
			quit.over = true;
			quit.technicalLose = 1;
			Assert.False(quit.tie);

			LeagueData loaded = new GameObject("Loaded").AddComponent<LeagueData>();
			// The same team list is passed in, so the loaded games point at the same TeamData
			// objects, which Assert.Same below relies on.
			loaded.LoadJson(league.ToJSON(), teams);

			// Four teams each meet once: 4·3/2 = 6 games.
			Assert.Equal(6, loaded.games.Count);
			Assert.Equal(league.games.Select(g => g.ToString()), loaded.games.Select(g => g.ToString()));
			Assert.Equal(league.standings, loaded.standings);
			Assert.Same(quit.teams[0], loaded.games[2].loser);
			Assert.False(loaded.games[2].tie);
		}
	}
}

// The Main scene as the host builds it: the jobs of issue 5 run through the host's commands, and
// the rules of the tournament they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
	/// <summary>
	/// These getters read the singletons at each use, so they return the objects of whichever Run
	/// is current.
	/// </summary>
	static MenuManager Menus { get { return MenuManager.instance; } }
	static Competition Cup { get { return User.instance.competition; } }
	static TeamData Team { get { return User.instance.team; } }

	/// <summary>
	/// activeInHierarchy is false if any parent is inactive, so a menu counts as shown only when
	/// its whole branch is active.
	/// </summary>
	static bool Shown(Component c)
	{
		return c.gameObject.activeInHierarchy;
	}

	/// <summary>The component of that type in the loaded scenes, shown or hidden.</summary>
	static T Any<T>(string name = null) where T : Component
	{
		// A null name matches any object, and First throws when no object carries a T.
		return Engine.Objects().Where(g => name == null || g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
	}

	/// <summary>A run in which the user has chosen the team the team select shows first.</summary>
	static Run Chosen(string prefs = null)
	{
		// Without a folder the run starts with fresh prefs; passing an earlier run's folder
		// carries its saved progress over.
		Run run = new Run("Main", prefsFolder: prefs);
		run.Do("click TitleScreen OnPlay", "click TeamSelect ClickChoose");
		return run;
	}

	/// <summary>Presses W (won) or Q (lost) for each letter: the user's next matches simulated.</summary>
	static void Results(Run run, string letters)
	{
		// Each letter becomes one "key" command, all sent in a single Do call, so "WQ" gives "key
		// W" then "key Q".
		run.Do(letters.Select(c => "key " + c).ToArray());
	}

	static Competition.Rank Rank(TeamData team)
	{
		// GetRank is non-public, so it is found by reflection and invoked on the current Cup, and
		// the boxed result is cast back to Rank.
		MethodInfo getRank = typeof(Competition).GetMethod("GetRank", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Competition.Rank)getRank.Invoke(Cup, new object[] { team });
	}

	static int Goals(GameData game, TeamData team)
	{
		// The goal slot follows the team's slot in game.teams. A game without the team counts 0,
		// so summing over a whole group adds only that team's goals.
		return game.HasTeam(team) ? game.goals[game.teams[0] == team ? 0 : 1] : 0;
	}

	static int Unplayed(LeagueData group, TeamData team)
	{
		return group.games.Count(g => g.HasTeam(team) && !g.over);
	}

	/// <summary>Plays the user's next match from the main menu and quits it from the pause popup.</summary>
	static void PlayAndQuit(Run run)
	{
		// The waits give the match scene time to load and, after the quit, to unload before the
		// screen is read.
		run.Do("click VSButton", "click VSMenu OnPlayGame", "wait 2");
		run.Do("click PauseButton", "click PausePopup OnQuit", "click QuitConfirm OnQuit", "wait 2", "screen");
	}

	[Fact]
	public void PlayOpensTeamSelectTheFirstTimeAndTheMainMenuOnceATeamIsChosen()
	{
		string prefs;
		using (Run run = new Run("Main"))
		{
			Assert.True(Shown(Menus.titleScreen));
			run.Do("click TitleScreen OnPlay");
			Assert.True(Shown(Menus.teamSelect));
			run.Do("click TeamSelect ClickChoose");
			Assert.True(Shown(Menus.mainMenu));
			// The prefs folder written by this run is kept so the second run starts with the team
			// already chosen.
			prefs = run.prefs;
			Assert.Empty(run.Errors);
		}
		using (Run run = new Run("Main", prefsFolder: prefs))
		{
			run.Do("click TitleScreen OnPlay");
			Assert.True(Shown(Menus.mainMenu));
			Assert.False(Shown(Menus.teamSelect));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void TeamSelectBrowsesTheTeamsAndChoosesOne()
	{
		using (Run run = new Run("Main"))
		{
			run.Do("click TitleScreen OnPlay");
			TeamData first = Menus.teamSelect.team;
			string screen = run.Do("click TeamSelect ClickLeft", "screen");
			TeamData left = Menus.teamSelect.team;
			Assert.NotSame(first, left);
			Assert.Contains("TeamSelectName: " + left.teamName, screen);
			Assert.Contains("TeamSelectStars: " + left.stars, screen);
			run.Do("click TeamSelect ClickRight");
			Assert.Same(first, Menus.teamSelect.team);
			run.Do("click TeamSelect ClickRight", "click TeamSelect ClickChoose");
			Assert.NotSame(first, Team);
			// Left then Right returns to the first team, and one more Right gives the previous
			// index: first at 0 ends at (0 + 31) % 32 = 31.
			Assert.Same(Cup.teams[(Cup.teams.IndexOf(first) + 31) % 32], Team);
			// The choice is saved under the GameObject's name, not its teamName.
			Assert.Equal(Team.name, PlayerPrefs.GetString("UserTeam"));
			Assert.True(Shown(Menus.mainMenu));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void APlayerOfTheSquadOpensTheTrainMenuWhereAnUpgradeCostsItsPriceAndIsSaved()
	{
		using (Run run = Chosen())
		{
			// Each Plus adds 50 coins (checked below), so the two presses give 100 more to afford
			// the upgrade. SquadPlayer2 opens players[1].
			run.Do("key Plus", "key Plus", "click SquadButton", "click SquadPlayer2");
			Assert.True(Shown(Menus.trainMenu));
			PlayerData player = Team.players[1];
			Assert.Same(player, Menus.trainMenu.playerData);
			AbilityElement element = Menus.trainMenu.abilityElements[0];
			int coins = Team.coins, level = player.GetAbility(element.ability), price = element.price;
			// 4 is the top ability level, as the refusal test shows, so the upgrade must still
			// have room.
			Assert.True(level < 4 && price <= coins);

			string screen = run.Do("click Ability1", "screen");
			Assert.Equal(level + 1, player.GetAbility(element.ability));
			Assert.Equal(coins - price, Team.coins);
			Assert.Contains("Ability1Level: " + (level + 1), screen);
			Assert.Contains("TopCoins: " + Team.coins, screen);
			// The abilities are saved as JSON under a key built from the team name and the
			// player's name.
			Assert.Contains("\"" + element.ability + "\":" + (level + 1), PlayerPrefs.GetString(Team.teamName + "_Player 2_abilities"));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void AnUpgradeIsRefusedWithoutEnoughCoinsAndAtTheTopLevel()
	{
		using (Run run = Chosen())
		{
			run.Do("click SquadButton", "click SquadPlayer1");
			PlayerData keeper = Menus.trainMenu.playerData;
			AbilityElement element = Menus.trainMenu.abilityElements[0];
			int level = keeper.GetAbility(element.ability);
			// One coin short of the price, so the click must change neither the level nor the
			// coins.
			Team.coins = element.price - 1;
			run.Do("click Ability1");
			Assert.Equal(level, keeper.GetAbility(element.ability));
			Assert.Equal(element.price - 1, Team.coins);

			// IncAbility returns false once the level can rise no more, so the loop leaves the
			// ability at the top.
			while (keeper.IncAbility(element.ability)) { }
			Team.coins = 1000;
			run.Do("click Ability1");
			Assert.Equal(4, keeper.GetAbility(element.ability));
			Assert.Equal(1000, Team.coins);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void KeysSimulateTheNextMatchWonOrLostAddCoinsAndSaveAndTheTopPanelShowsThem()
	{
		using (Run run = Chosen())
		{
			int coins = Team.coins;
			string screen = run.Do("key Plus", "screen");
			Assert.Equal(coins + 50, Team.coins);
			Assert.Contains("TopTeamName: " + Team.teamName, screen);
			Assert.Contains("TopCoins: " + Team.coins, screen);

			// the user's bonus: 20 for a win, 10 otherwise, 5 a goal (others get half as much again)
			GameData game = Cup.GetNextMatch(Team);
			coins = Team.coins;
			run.Do("key W");
			Assert.Same(Team, game.winner);
			// A 2-0 win, for example, adds 20 + 5·2 = 30.
			Assert.Equal(coins + 20 + 5 * Goals(game, Team), Team.coins);
			game = Cup.GetNextMatch(Team);
			coins = Team.coins;
			run.Do("key Q");
			Assert.Same(Team, game.loser);
			Assert.Equal(coins + 10 + 5 * Goals(game, Team), Team.coins);

			// Deleting the key first means HasKey can only pass if pressing S wrote it.
			PlayerPrefs.DeleteKey("LeagueData7");
			run.Do("key S");
			Assert.True(PlayerPrefs.HasKey("LeagueData7"));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void VSMenuShowsTheNextOpponentAndPlayLoadsTheMatchInTheRightUniforms()
	{
		using (Run run = new Run("Main"))
		{
			// a team whose first opponent clashes with it, so the opponent wears its second colours
			UniformGroups uniforms = GameController.instance.uniformGroups;
			run.Do("click TitleScreen OnPlay");
			// Steps left through at most all 32 teams until the shown team's first opponent
			// clashes with it. If no team clashes, the loop stops after 32 steps and the next
			// assert fails.
			for (int i = 0; i < 32 && !uniforms.UseSecondaryColors(Menus.teamSelect.team, Cup.GetNextMatch(Menus.teamSelect.team).GetOpponent(Menus.teamSelect.team)); i++)
			{
				run.Do("click TeamSelect ClickLeft");
			}
			run.Do("click TeamSelect ClickChoose");
			TeamData opponent = Cup.GetNextMatch(Team).GetOpponent(Team);
			Assert.True(uniforms.UseSecondaryColors(Team, opponent));

			string screen = run.Do("click VSButton", "screen");
			Assert.Contains("VSTeamName: " + Team.teamName, screen);
			Assert.Contains("VSOpponentName: " + opponent.teamName, screen);
			screen = run.Do("click VSMenu OnPlayGame", "screen");
			Assert.Contains("LoadingText: Loading...", screen);
			// Any finds the VSMenu even when hidden, so this checks it really was hidden, not
			// merely missing.
			Assert.False(Shown(Any<VSMenu>()));

			screen = run.Do("wait 2", "screen");
			Assert.DoesNotContain("Loading", screen);
			// Two scenes: Main plus the loaded match scene.
			Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.sceneCount);
			Assert.Same(Team, PitchBuilder.instance.blueDeck.teamData);
			Assert.Same(opponent, PitchBuilder.instance.redDeck.teamData);
			Assert.Equal(Team.mainColors[0], Team.materials[0].color);
			// Only the opponent switches: the user's materials keep their main colours.
			Assert.Equal(opponent.secondaryColors[0], opponent.materials[0].color);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void VSMenuWithNoMatchLeftShowsNoOpponentAndPlaysNothing()
	{
		using (Run run = Chosen())
		{
			Results(run, "QQQ"); // lost to all three: last in the group
			Assert.Null(Cup.GetNextMatch(Team));
			string screen = run.Do("click VSButton", "click VSMenu OnPlayGame", "wait 2", "screen");
			Assert.Contains("VSTeamName: " + Team.teamName, screen);
			Assert.DoesNotContain("Loading", screen);
			// Only Main is open, so pressing play with no match left loaded no match scene.
			Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void PauseContinuesTheMatchOrQuitsItAsLostAndTheEndPanelReturnsToTheMainMenu()
	{
		using (Run run = Chosen())
		{
			GameData game = Cup.GetNextMatch(Team);
			run.Do("click VSButton", "click VSMenu OnPlayGame", "wait 2");
			run.Do("click PauseButton");
			Assert.True(Shown(Menus.pausePopup));
			Assert.True(PitchBuilder.instance.pitch.Paused());
			// Pausing stops game time entirely, and Continue restores normal speed.
			Assert.Equal(0f, Time.timeScale);
			run.Do("click PausePopup OnContinue");
			Assert.False(Shown(Menus.pausePopup));
			Assert.False(PitchBuilder.instance.pitch.Paused());
			Assert.Equal(1f, Time.timeScale);

			run.Do("click PauseButton", "click PausePopup OnQuit");
			Assert.True(Shown(Menus.pausePopup.quitConfirmPopup));
			run.Do("click QuitConfirm OnContinue");
			Assert.True(Shown(Menus.pausePopup));
			string screen = run.Do("click PausePopup OnQuit", "click QuitConfirm OnQuit", "wait 2", "screen");
			// Quitting loses the game even at 0-0, so the result text names the opponent as winner
			// rather than a tie.
			Assert.Same(Team, game.loser);
			Assert.Contains("EndPanelResult: " + game.teams[0].teamName + " 0 - 0 " + game.teams[1].teamName + "\n" + game.winner.teamName + " wins", screen);

			run.Do("click MenuManager OnEndPanelContinue", "wait 0.1");
			Assert.True(Shown(Menus.mainMenu));
			// Continuing from the end panel unloads the match scene.
			Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
			Assert.Empty(run.Errors);
		}
	}

	/// <summary>
	/// WW plus the quit loss gives two wins of three, and QQ plus the quit gives none. WWWWWW wins
	/// all three group games, the round of 16, the quarter- and semi-final, so quitting loses the
	/// final for second place.
	/// </summary>
	[Theory]
	[InlineData("WW", "QualifiedMenu", "OnDone", "MainMenu")]
	[InlineData("QQ", "NotQualifiedMenu", "OnRestart", "TitleScreen")]
	[InlineData("WWWWWW", "YouWonMenu", "OnRestart", "TitleScreen")]
	public void TheMatchEndOpensTheMenuForTheUsersPlaceAndItsButtonGoesOn(string results, string menu, string button, string next)
	{
		using (Run run = Chosen())
		{
			Results(run, results);
			PlayAndQuit(run);
			string screen = run.Do("click MenuManager OnEndPanelContinue", "wait 0.1", "screen");
			Assert.True(Shown(Any<Menu>(menu)));
			Assert.Contains(menu == "YouWonMenu" ? "YouWonMessage: You Won 2nd Place!" : menu == "QualifiedMenu" ? "QualifiedMessage: You qualified for the Round of 16!" : "NotQualifiedMessage", screen);
			run.Do("click " + menu + " " + button);
			Assert.True(Shown(Any<Menu>(next)));
			// Going on to the main menu keeps the team and the played games; restarting clears
			// both.
			Assert.Equal(next == "MainMenu", User.instance.isTeamSelected);
			Assert.Equal(next == "MainMenu", Cup.groupsPhase.groups.SelectMany(g => g.games).Any(g => g.over));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void GroupsSimulateTheOtherGamesAndTheirStandingsFillTheRoundOf16()
	{
		using (Run run = Chosen())
		{
			List<LeagueData> groups = Cup.groupsPhase.groups;
			Assert.Equal(8, groups.Count);
			Assert.All(groups, g => Assert.Equal(4, g.teams.Count));
			// Eight groups of four hold all 32 teams, each exactly once.
			Assert.Equal(32, groups.SelectMany(g => g.teams).Distinct().Count());

			Results(run, "W");
			// One key plays a whole matchday: every team in every group, not only the user's, has
			// played once and has two games left.
			Assert.All(groups, g => Assert.All(g.teams, t => Assert.Equal(2, Unplayed(g, t))));
			// The user's two group games, plus up to four knockout games: round of 16, quarter,
			// semi, and final or playoff.
			Assert.Equal(2 + 4, Cup.MatchesLeft(Team)); // the group's and the most the knockouts hold

			Results(run, "WW");
			Assert.Equal(Competition.Phase.Knockout, Cup.phase);
			foreach (LeagueData group in groups)
			{
				Assert.All(group.games, g => Assert.True(g.over));
				// Standings must sort by 300 a win, 100 a tie, plus goals: two wins, a tie and 4
				// goals score 704.
				List<int> points = group.standings.Select(t => group.games.Sum(g =>
					(g.winner == t ? 300 : 0) + (g.tie && g.HasTeam(t) ? 100 : 0) + Goals(g, t))).ToList();
				Assert.Equal(points.OrderByDescending(p => p), points);
			}
			Assert.Same(Team, Cup.groupsPhase.GetGroupForTeam(Team).standings[0]);

			// winners and runners-up crosswise: A1 B2 C1 D2 ... then A2 B1 C2 D1 ...
			List<TeamData> expected = Enumerable.Range(0, 16).Select(i => groups[i % 8].standings[(i + i / 8) % 2]).ToList();
			Assert.Equal(expected, Cup.knockoutPhase.teams);
			// GetGames(4) is the first knockout round, whose 8 games take the 16 teams in that
			// order.
			List<GameData> round = Cup.knockoutPhase.GetGames(4);
			Assert.Equal(expected, round.SelectMany(g => g.teams));
			// The user is still in the knockouts, so no rank is settled yet.
			Assert.Equal(Competition.Rank.CompetitionNotOver, Rank(Team));
			Assert.Empty(run.Errors);
		}
	}

	[Theory]
	[InlineData("WWWWWWW", Competition.Rank.First)]
	[InlineData("WWWWWQW", Competition.Rank.Third)]
	public void KnockoutRoundsFillFromTheWinnersAndRankTheUser(string results, Competition.Rank rank)
	{
		using (Run run = Chosen())
		{
			// All but the last result: six wins reach the final, while a semi-final loss leaves
			// only the third-place playoff.
			Results(run, results.Substring(0, results.Length - 1));
			KnockoutPhase knockout = Cup.knockoutPhase;
			Assert.Equal(1, knockout.MatchesLeft(Team)); // the final, or the third-place playoff
			Results(run, results.Substring(results.Length - 1));
			// Phase 2 checks that the first round's winners fill the quarter-finals; phase 1
			// checks that the quarter-finals' winners fill the semi-finals.
			foreach (int phase in new[] { 2, 1 })
			{
				List<GameData> before = knockout.GetGames(phase * 2);
				Assert.Equal(before.Select(g => g.winner), knockout.GetGames(phase).SelectMany(g => g.teams));
			}
			Assert.Equal(knockout.GetGames(1).Select(g => g.winner), knockout.GetGames(0)[0].teams);
			// The semi-final losers meet in GetGames(-1), the third-place playoff.
			Assert.Equal(knockout.GetGames(1).Select(g => g.loser), knockout.GetGames(-1)[0].teams);
			Assert.Equal(rank, Rank(Team));
			// the final is played whichever match was the user's last, and the tournament ends
			Assert.NotNull(knockout.GetGames(0)[0].winner);
			Assert.Equal(Competition.Phase.Over, Cup.phase);

			// a cleared knockout is gone from the saved progress too
			knockout.Clear();
			// After Clear nothing is saved, so Load reports failure, no match is found and the
			// user again has the full four knockout games left.
			Assert.False(knockout.Load(Cup.teams));
			Assert.Null(knockout.GetNextMatch(Team));
			Assert.Equal(4, knockout.MatchesLeft(Team));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void TheTeamCoinsUpgradesAndCompetitionAreLoadedAfterTheProgramStartsAgain()
	{
		string prefs;
		string[] games;
		int coins;
		Dictionary<PlayerData.Ability, int> abilities;
		using (Run run = Chosen())
		{
			Results(run, "W");
			run.Do("key Plus", "click SquadButton", "click SquadPlayer5", "click Ability1");
			prefs = run.prefs;
			// Each game is recorded with its score so the next run can be compared game by game.
			games = Cup.groupsPhase.groups.SelectMany(g => g.games).Select(g => g + " " + g.goals[0] + "-" + g.goals[1]).ToArray();
			coins = Team.coins;
			abilities = Team.players[4].abilities;
			Assert.Empty(run.Errors);
		}
		// Reusing the prefs folder makes this run start from the progress the first run saved.
		using (Run run = Chosen(prefs))
		{
			Assert.Equal(games, Cup.groupsPhase.groups.SelectMany(g => g.games).Select(g => g + " " + g.goals[0] + "-" + g.goals[1]));
			Assert.Equal(coins, Team.coins);
			Assert.Equal(abilities, Team.players[4].abilities);
			// Two more group wins finish the group, and the third wins the round of 16, so
			// quarter-final games now exist too.
			Results(run, "WWW");
			games = Cup.knockoutPhase.GetGames(2).Concat(Cup.knockoutPhase.GetGames(4)).Select(g => g.ToString()).ToArray();
			Assert.Empty(run.Errors);
		}
		using (Run run = Chosen(prefs))
		{
			Assert.Equal(Competition.Phase.Knockout, Cup.phase);
			// The third run must resume in the knockouts with both saved rounds unchanged.
			Assert.Equal(games, Cup.knockoutPhase.GetGames(2).Concat(Cup.knockoutPhase.GetGames(4)).Select(g => g.ToString()));
			Assert.Contains("VSOpponentName: " + Cup.GetNextMatch(Team).GetOpponent(Team).teamName, run.Do("click VSButton", "screen"));
			Assert.Empty(run.Errors);
		}
	}

	[Fact]
	public void SettingsRestartLeagueAsksToConfirmAndRestartsFromTheTitle()
	{
		using (Run run = Chosen())
		{
			Results(run, "W");
			run.Do("click SettingsButton", "click SettingsPopup OnRestartLeague");
			Assert.True(Shown(Menus.restartConfirmPopup));
			// Hide closes only the confirm popup, and the settings popup behind it stays open with
			// the played games untouched.
			run.Do("click RestartConfirmPopup Hide");
			Assert.False(Shown(Menus.restartConfirmPopup));
			Assert.True(Shown(Any<SettingsPopup>()));
			Assert.Contains(Cup.groupsPhase.groups.SelectMany(g => g.games), g => g.over);

			run.Do("click SettingsPopup OnRestartLeague", "click RestartConfirmPopup OnRestart");
			Assert.True(Shown(Menus.titleScreen));
			Assert.False(User.instance.isTeamSelected);
			// Restarting resets every group game to unplayed, clears the team choice and closes
			// every popup.
			Assert.All(Cup.groupsPhase.groups.SelectMany(g => g.games), g => Assert.False(g.over));
			Assert.Equal(0, Menus.popupsCount);
			run.Do("click TitleScreen OnPlay");
			Assert.True(Shown(Menus.teamSelect));
			Assert.Empty(run.Errors);
		}
	}
}

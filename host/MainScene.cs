// Builds the Main scene in code: what its Unity scene file would hold (objects, components and the
// field values the code reads). The menus, the user, the competition with its 32 teams, the game
// controller and the sound. Art is a blank placeholder. Objects are named after their component
// (or their part) and their names are unique, so `click <object> <method>` reaches them; buttons
// whose listener names a hidden menu are built with that listener, for `click <button>`.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build creates every object of the Main scene in one pass: sound, user, competition and teams,
/// the controller with its clash groups, then the menus. The menu manager gets its menu fields only
/// at the end.
/// </summary>
public static class MainScene
{
	public static void Build()
	{
		// One player graphics prefab serves both team creation and the three-player poses below.
		GameObject playerGraphics = Teams.GraphicsPrefab("PlayerGraphics");

		// ---- sound ----
		SoccerScene.Audio(null);

		// ---- the user and the competition with its 32 teams ----
		User user = new GameObject("User").AddComponent<User>();
		GameObject competitionObject = new GameObject("Competition");
		Competition competition = competitionObject.AddComponent<Competition>();
		// User and competition point at each other. Both phases also get the user.
		competition.user = user;
		competition.groupsPhase = SoccerScene.Child(competitionObject, "Groups").AddComponent<GroupsPhase>();
		competition.groupsPhase.user = user;
		competition.knockoutPhase = SoccerScene.Child(competitionObject, "Knockout").AddComponent<KnockoutPhase>();
		competition.knockoutPhase.user = user;
		// The 32 teams are created under the Competition object, and all share the one player
		// graphics prefab.
		List<TeamData> teams = Teams.Create(competitionObject.transform, 32, playerGraphics);
		user.competition = competition;

		// ---- the game controller; teams of one main colour clash ----
		GameObject controllerObject = new GameObject("GameController");
		controllerObject.AddComponent<GameController>();
		UniformGroups uniforms = controllerObject.AddComponent<UniformGroups>();
		// The controller is fetched again because the AddComponent result above was not kept.
		controllerObject.GetComponent<GameController>().uniformGroups = uniforms;
		// Team indices are grouped by main colour, and each distinct colour becomes one group. If
		// teams 0 and 5 share a colour, one group holds teams[0] and teams[5]. A colour used by a
		// single team gives a group of one.
		foreach (var clash in Enumerable.Range(0, teams.Count).GroupBy(Teams.MainColor))
		{
			UniformGroups.Group group = new UniformGroups.Group();
			group.teams.AddRange(clash.Select(i => teams[i]));
			uniforms.groups.Add(group);
		}

		// ---- the menus ----
		GameObject managerObject = new GameObject("MenuManager");
		MenuManager manager = managerObject.AddComponent<MenuManager>();
		manager.animator = managerObject.AddComponent<Animator>();

		// MenuObject leaves each menu inactive, so none shows until the manager shows it.
		TitleScreen title = MenuObject<TitleScreen>(managerObject, "TitleScreen");
		title.user = user;
		Label(title.gameObject, "TitleText").text = "Soccer Tactics";

		TeamSelect teamSelect = MenuObject<TeamSelect>(managerObject, "TeamSelect");
		teamSelect.competition = competition;
		teamSelect.user = user;
		// The first created team is the one preselected on team select.
		teamSelect.team = teams[0];
		GameObject teamRow = SoccerScene.Child(teamSelect.gameObject, "TeamSelectRow");
		teamSelect.layoutGroup = teamRow.AddComponent<HorizontalLayoutGroup>();
		teamSelect.teamName = Label(teamRow, "TeamSelectName");
		teamSelect.starsText = Label(teamRow, "TeamSelectStars");
		teamSelect.teamPose = Pose(teamSelect.gameObject, "TeamSelectPose", playerGraphics);

		Menu mainMenu = MenuObject<Menu>(managerObject, "MainMenu");
		Label(mainMenu.gameObject, "MainMenuText").text = "Main menu";

		PlayerSelect squad = MenuObject<PlayerSelect>(managerObject, "PlayerSelect");
		squad.user = user;
		// One selector element per entry in Teams.Roles. Names run SquadPlayer1, SquadPlayer2 and
		// on, so each click target stays unique.
		squad.selectors = new PlayerSelectorElement[Teams.Roles.Length];
		for (int i = 0; i < squad.selectors.Length; i++)
		{
			GameObject g = SoccerScene.Child(squad.gameObject, "SquadPlayer" + (i + 1));
			PlayerSelectorElement element = g.AddComponent<PlayerSelectorElement>();
			element.button = g.AddComponent<Button>();
			element.roleText = Label(g, "SquadPlayer" + (i + 1) + "Role");
			element.nameText = Label(g, "SquadPlayer" + (i + 1) + "Name");
			element.graphicsParent = SoccerScene.Child(g, "SquadPlayer" + (i + 1) + "Graphics").transform;
			squad.selectors[i] = element;
		}

		TrainMenu train = MenuObject<TrainMenu>(managerObject, "TrainMenu");
		train.user = user;
		train.nameText = Label(train.gameObject, "TrainName");
		train.roleText = Label(train.gameObject, "TrainRole");
		train.graphicsParent = SoccerScene.Child(train.gameObject, "TrainGraphics").transform;
		train.toggleSprites = new[] { new Sprite { name = "CheckOn" }, new Sprite { name = "CheckOff" } };
		// One element per field player ability, each with four level marks named like
		// Ability1Mark1 to Ability1Mark4.
		train.abilityElements = new AbilityElement[PlayerData.fieldPlayerAbilities.Count];
		for (int i = 0; i < train.abilityElements.Length; i++)
		{
			string name = "Ability" + (i + 1);
			GameObject g = SoccerScene.Child(train.gameObject, name);
			AbilityElement element = g.AddComponent<AbilityElement>();
			element.user = user;
			element.button = g.AddComponent<Button>();
			element.nameText = Label(g, name + "Name");
			element.levelText = Label(g, name + "Level");
			element.priceText = Label(g, name + "Price");
			element.levelMarks = new Image[4];
			for (int m = 0; m < element.levelMarks.Length; m++)
			{
				element.levelMarks[m] = SoccerScene.Child(g, name + "Mark" + (m + 1)).AddComponent<Image>();
			}
			train.abilityElements[i] = element;
		}

		VSMenu vs = MenuObject<VSMenu>(managerObject, "VSMenu");
		vs.user = user;
		vs.teamName = Label(vs.gameObject, "VSTeamName");
		vs.opponentTeamName = Label(vs.gameObject, "VSOpponentName");
		vs.teamIcon = SoccerScene.Child(vs.gameObject, "VSTeamIcon").AddComponent<Image>();
		vs.opponentTeamIcon = SoccerScene.Child(vs.gameObject, "VSOpponentIcon").AddComponent<Image>();

		QualifiedMenu qualified = MenuObject<QualifiedMenu>(managerObject, "QualifiedMenu");
		qualified.user = user;
		qualified.messageText = Label(qualified.gameObject, "QualifiedMessage");
		qualified.teamPose = Pose(qualified.gameObject, "QualifiedPose", playerGraphics);

		NotQualifiedMenu notQualified = MenuObject<NotQualifiedMenu>(managerObject, "NotQualifiedMenu");
		notQualified.user = user;
		Label(notQualified.gameObject, "NotQualifiedMessage").text = "You did not qualify";

		YouWonMenu youWon = MenuObject<YouWonMenu>(managerObject, "YouWonMenu");
		youWon.user = user;
		youWon.text = Label(youWon.gameObject, "YouWonMessage");
		youWon.cups = new[] { new Sprite { name = "GoldCup" }, new Sprite { name = "SilverCup" }, new Sprite { name = "BronzeCup" } };
		youWon.cupRenderer = SoccerScene.Child(youWon.gameObject, "YouWonCup").AddComponent<SpriteRenderer>();

		// the pause popup hides itself while its quit confirm shows, so the two are siblings
		PausePopup pause = MenuObject<PausePopup>(managerObject, "PausePopup");
		// The quit confirm sits under the manager, beside the pause popup, not inside it.
		GameObject quitObject = SoccerScene.Child(managerObject, "QuitConfirm");
		Label(pause.gameObject, "PauseText").text = "Paused";
		pause.quitConfirmPopup = quitObject.AddComponent<QuitConfirm>();
		Label(quitObject, "QuitConfirmText").text = "Quit the match? It counts as lost";
		// Hidden at start; the pause popup holds it through quitConfirmPopup.
		quitObject.SetActive(false);

		// The settings and restart popups are built by hand rather than through MenuObject, and
		// are hidden the same way.
		GameObject settingsObject = SoccerScene.Child(managerObject, "SettingsPopup");
		settingsObject.AddComponent<SettingsPopup>().user = user;
		Label(settingsObject, "SettingsText").text = "Settings";
		settingsObject.SetActive(false);
		GameObject restartObject = SoccerScene.Child(managerObject, "RestartConfirmPopup");
		RestartConfirmPopup restartConfirm = restartObject.AddComponent<RestartConfirmPopup>();
		Label(restartObject, "RestartConfirmText").text = "Restart the league?";
		restartObject.SetActive(false);

		// buttons whose listener opens a hidden menu: the main menu's (the VS menu, the squad and
		// the settings) and the way back from the VS menu, the squad and the train menu
		MenuButton(mainMenu.gameObject, "VSButton", () => MenuManager.instance.Show(vs));
		MenuButton(mainMenu.gameObject, "SquadButton", () => MenuManager.instance.Show(squad));
		// The SettingsPopup is looked up on each click, from the object captured here.
		MenuButton(mainMenu.gameObject, "SettingsButton", () => settingsObject.GetComponent<SettingsPopup>().Show());
		MenuButton(vs.gameObject, "VSBack", () => MenuManager.instance.Show(mainMenu));
		MenuButton(squad.gameObject, "SquadBack", () => MenuManager.instance.Show(mainMenu));
		MenuButton(train.gameObject, "TrainBack", () => MenuManager.instance.Show(squad));

		GameObject topObject = SoccerScene.Child(managerObject, "TopPanel");
		TopPanel top = topObject.AddComponent<TopPanel>();
		top.user = user;
		top.teamName = Label(topObject, "TopTeamName");
		top.coinsText = Label(topObject, "TopCoins");
		top.icon = SoccerScene.Child(topObject, "TopIcon").AddComponent<Image>();

		GameObject endPanel = SoccerScene.Child(managerObject, "EndPanel");
		// The end panel starts hidden; the manager keeps it and its result label.
		manager.endPanel = endPanel;
		manager.endPanelText = Label(endPanel, "EndPanelResult");
		endPanel.SetActive(false);

		GameObject loadingObject = SoccerScene.Child(managerObject, "Loading");
		Loading loading = loadingObject.AddComponent<Loading>();
		// Only the inner panel is hidden; the Loading object itself stays active.
		loading.panel = SoccerScene.Child(loadingObject, "LoadingPanel");
		Label(loading.panel, "LoadingText").text = "Loading...";
		loading.panel.SetActive(false);

		GameObject leagueEndObject = SoccerScene.Child(managerObject, "LeagueEndPanel");
		LeagueEndPanel leagueEnd = leagueEndObject.AddComponent<LeagueEndPanel>();
		leagueEnd.user = user;
		leagueEnd.title = Label(leagueEndObject, "LeagueEndTitle");
		leagueEnd.anim = leagueEndObject.AddComponent<Animator>();
		leagueEndObject.SetActive(false);

		// The VS menu and the squad get no manager field here; the buttons above show them.
		manager.titleScreen = title;
		manager.teamSelect = teamSelect;
		manager.mainMenu = mainMenu;
		manager.trainMenu = train;
		manager.qualifiedMenu = qualified;
		manager.notQualifiedMenu = notQualified;
		manager.youWonMenu = youWon;
		manager.pausePopup = pause;
		manager.restartConfirmPopup = restartConfirm;
	}

	/// <summary>A menu under the manager, hidden until the manager shows it.</summary>
	static T MenuObject<T>(GameObject parent, string name) where T : Menu
	{
		// The component is added while the object is still active, and the object is hidden only
		// after that.
		GameObject g = SoccerScene.Child(parent, name);
		T menu = g.AddComponent<T>();
		g.SetActive(false);
		return menu;
	}

	/// <summary>A team's pose: three players in the team's colours and its flag.</summary>
	static TeamPose Pose(GameObject parent, string name, GameObject playerGraphics)
	{
		GameObject g = SoccerScene.Child(parent, name);
		TeamPose pose = g.AddComponent<TeamPose>();
		// Three player instances, named like "TeamSelectPosePlayer1", so names stay unique across
		// poses.
		pose.playersGraphics = new Transform[3];
		for (int i = 0; i < pose.playersGraphics.Length; i++)
		{
			// Each copy is renamed at once so it keeps a unique name instead of the prefab's
			// "(Clone)" one.
			GameObject player = Object.Instantiate(playerGraphics, g.transform);
			player.name = name + "Player" + (i + 1);
			pose.playersGraphics[i] = player.transform;
		}
		pose.flagRenderer = SoccerScene.Child(g, name + "Flag").AddComponent<SpriteRenderer>();
		return pose;
	}

	static void MenuButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		// This gives a bare Button with only the listener, with no Image and no label.
		SoccerScene.Child(parent, name).AddComponent<Button>().onClick.AddListener(onClick);
	}

	static Text Label(GameObject parent, string name)
	{
		// The Text starts empty; callers set it or hand it to a component that fills it.
		return SoccerScene.Child(parent, name).AddComponent<Text>();
	}
}

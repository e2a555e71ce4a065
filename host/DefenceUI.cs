// Builds the soccer scene's defence UI in code: what its Unity scene file would hold for the
// defending side (objects, components and the field values the code reads) and its prefabs. Art is
// a blank placeholder. Each object has a plain unique name for the host's click commands:
//   DefenceDone (or DefencePanel OnDone), DefenceActionButton(Clone), TackleButton,
//   SwitchPanel Show true, BenchButton1.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class DefenceUI
{
	/// <summary>Players a team has and how many a line-up puts on the pitch.</summary>
	const int PlayersPerTeam = 8;
	const int LineUp = 7;

	public static void Build(PitchBuilder builder)
	{
		GameObject root = new GameObject("DefenceUI");
		// the pitch under the pointer and the action renderers are the attack UI's, shared
		FieldTriggers triggers = GameObject.Find("FieldTriggers").GetComponent<FieldTriggers>();

		// ---- the tactic break's marks: DefencePlayMaker and its panel ----
		GameObject playMakerObject = SoccerScene.Child(root, "DefencePlayMaker");
		DefencePlayMaker playMaker = playMakerObject.AddComponent<DefencePlayMaker>();
		playMaker.betweenMarkPrefab = BetweenMarkPrefab();
		playMaker.fieldTriggers = triggers;

		GameObject panelObject = SoccerScene.Child(root, "DefencePanel");
		DefencePanel panel = panelObject.AddComponent<DefencePanel>();
		panel.defencePlayMaker = playMaker;
		panel.buttonPrefab = AttackUI.ActionButtonPrefab("DefenceActionButton");
		panel.container = SoccerScene.Child(panelObject, "DefenceActions").transform;
		GameObject done = SoccerScene.Child(panelObject, "DefenceDone");
		done.AddComponent<Image>();
		done.AddComponent<Button>().onClick.AddListener(panel.OnDone);
		done.AddComponent<Text>().text = "Done";

		// ---- marking during play ----
		GameObject realtimeObject = SoccerScene.Child(root, "RealtimeDefence");
		RealtimeDefence realtime = realtimeObject.AddComponent<RealtimeDefence>();
		realtime.triggers = triggers;
		realtime.line = Line(realtimeObject);

		// ---- the tackle button, shown while the closest player is ready to tackle ----
		GameObject mainPanelObject = SoccerScene.Child(root, "MainPanelDefence");
		MainPanelDefence mainPanel = mainPanelObject.AddComponent<MainPanelDefence>();
		GameObject items = SoccerScene.Child(mainPanelObject, "DefenceItems");
		GameObject tackleObject = SoccerScene.Child(items, "TackleButton");
		ButtonDrawerButton tackle = tackleObject.AddComponent<ButtonDrawerButton>();
		tackle.image = tackleObject.AddComponent<Image>();
		tackle.button = tackleObject.AddComponent<Button>();
		tackle.text = tackleObject.AddComponent<Text>();
		tackle.button.onClick.AddListener(tackle.OnUp);
		ButtonDrawer drawer = items.AddComponent<ButtonDrawer>();
		drawer.buttons = new List<ButtonDrawerButton> { tackle };
		drawer.triggers = new List<ControlTriggers.Trigger> { ControlTriggers.Trigger.Tackle };
		ButtonSelector selector = items.AddComponent<ButtonSelector>();
		selector.drawer = drawer;
		selector.pitchBuilder = builder;
		selector.attackActions = new List<ControlTriggers.Trigger>();
		selector.defenceActions = new List<ControlTriggers.Trigger> { ControlTriggers.Trigger.Tackle };
		items.SetActive(false);
		mainPanel.items = items;

		// ---- substitution: pick a player on the pitch, then a bench player's button ----
		GameObject playerSelectorObject = SoccerScene.Child(root, "PlayerSelector");
		PlayerSelector playerSelector = playerSelectorObject.AddComponent<PlayerSelector>();
		playerSelector.fieldTriggers = triggers;

		GameObject switchObject = SoccerScene.Child(root, "SwitchPanel");
		SwitchPanel switchPanel = switchObject.AddComponent<SwitchPanel>();
		switchPanel.selector = playerSelector;
		for (int i = 1; i <= PlayersPerTeam - LineUp; i++)
		{
			ProfileButtonObject(switchObject, "BenchButton" + i);
		}
	}

	// ---- prefabs ----

	/// <summary>A mark between two players (or a player or the ball and a goal): its line and the sprite dragged along it.</summary>
	static GameObject BetweenMarkPrefab()
	{
		GameObject root = GameObject.CreatePrefab("BetweenMark");
		BetweenMark mark = root.AddComponent<BetweenMark>();
		mark.line = Line(root);
		mark.graphics = SoccerScene.Child(root, "Graphics").AddComponent<SpriteRenderer>();
		mark.graphics.enabled = false;
		mark.normalColor = Color.white;
		mark.ballGoalColor = Color.yellow;
		return root;
	}

	// ---- scene objects ----

	static void ProfileButtonObject(GameObject parent, string name)
	{
		GameObject g = SoccerScene.Child(parent, name);
		ProfileButton profile = g.AddComponent<ProfileButton>();
		g.AddComponent<Button>().onClick.AddListener(profile.OnClick);
		profile.image = SoccerScene.Child(g, name + "Image").AddComponent<Image>();
		profile.playerName = SoccerScene.Child(g, name + "Name").AddComponent<Text>();
		profile.role = SoccerScene.Child(g, name + "Role").AddComponent<Text>();
		profile.shortRole = SoccerScene.Child(g, name + "ShortRole").AddComponent<Text>();
		profile.traits = SoccerScene.Child(g, name + "Traits").AddComponent<Text>();
		profile.staminaSlider = SoccerScene.Child(g, name + "Stamina").AddComponent<Slider>();
	}

	// ---- helpers ----

	static LineRenderer Line(GameObject g)
	{
		LineRenderer line = g.AddComponent<LineRenderer>();
		line.positionCount = 2;
		line.startWidth = line.endWidth = 0.3f;
		line.sharedMaterial = SoccerScene.Blank();
		return line;
	}
}

// The soccer scene's match UI for attacking, built in code as its Unity scene file would hold it:
// the field's pointer triggers, the attack play maker with its path painter and pass-range marker,
// the action renderers and their prefabs, the attack panel (with the playbook editor), the main
// attack panel with its smart button, the control panel, the player marker and the HUD.
// Names are the ones the host's click commands use (see README).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class AttackUI
{
	public static void Build(PitchBuilder builder)
	{
		GameObject canvas = new GameObject("Canvas");

		// ---- the pitch under the pointer ----
		FieldTriggers fieldTriggers = SoccerScene.Child(canvas, "FieldTriggers").AddComponent<FieldTriggers>();

		// ---- the action renderers and their prefabs ----
		PlayerActionsRendererFactory renderers = new GameObject("PlayerActionsRendererFactory").AddComponent<PlayerActionsRendererFactory>();
		renderers.playerPathPrefab = PlayerPathPrefab();
		renderers.passMarkPrefab = PassMarkPrefab();
		renderers.defenceInstructionPrefab = DefenceInstructionPrefab();

		// ---- the attack play maker: path painter and the pass-range marker ----
		GameObject playMakerObject = new GameObject("AttackPlayMaker");
		AttackPlayMaker playMaker = playMakerObject.AddComponent<AttackPlayMaker>();
		PathPainter painter = playMakerObject.AddComponent<PathPainter>();
		painter.fieldTriggers = fieldTriggers;
		playMaker.fieldTriggers = fieldTriggers;
		playMaker.pathPainter = painter;
		GameObject markerObject = SoccerScene.Child(playMakerObject, "PassAreaMarker");
		PassAreaMarker marker = markerObject.AddComponent<PassAreaMarker>();
		marker.markerSprite = markerObject.AddComponent<SpriteRenderer>();
		marker.blinkCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.15f, 1f), new Keyframe(0.3f, 0f), new Keyframe(0.45f, 1f), new Keyframe(0.6f, 0f));
		marker.Clear();
		playMaker.marker = marker;

		// ---- the marker over the player in control (it follows him before each render) ----
		GameObject playerMarkerObject = new GameObject("PlayerMarker");
		PlayerMarker playerMarker = builder.cam.gameObject.AddComponent<PlayerMarker>();
		playerMarker.spriteRenderer = playerMarkerObject.AddComponent<SpriteRenderer>();
		playerMarker.target = playerMarkerObject.transform;
		playerMarker.playMaker = playMaker;

		// ---- the attack panel: the action buttons, Done, the breaks, the playbook editor ----
		GameObject panelObject = SoccerScene.Child(canvas, "AttackPanel");
		AttackPanel attackPanel = panelObject.AddComponent<AttackPanel>();
		attackPanel.attackPlayMaker = playMaker;
		attackPanel.animator = panelObject.AddComponent<Animator>();
		attackPanel.breaksAnim = SoccerScene.Child(panelObject, "Breaks").AddComponent<Animator>();
		GameObject container = SoccerScene.Child(panelObject, "Actions");
		container.AddComponent<HorizontalLayoutGroup>().spacing = 10f;
		attackPanel.container = container.transform;
		attackPanel.buttonPrefab = ActionButtonPrefab("ActionButton");
		Button(panelObject, "Done", "DONE", attackPanel.OnDone);

		GameObject editorObject = SoccerScene.Child(panelObject, "EditorActionsPanel");
		EditorActionsPanel editor = editorObject.AddComponent<EditorActionsPanel>();
		editor.attackPlayMaker = playMaker;
		editor.inputField = SoccerScene.Child(editorObject, "Sequence").AddComponent<InputField>();
		editor.inputField.text = "0";
		editor.inputField.onEndEdit.AddListener(text => editor.OnValueChanged());
		Button(editorObject, "Minus", "-", editor.OnMinus);
		Button(editorObject, "Plus", "+", editor.OnPlus);
		Button(editorObject, "Save", "SAVE", editor.OnSave);
		attackPanel.editorPanel = editorObject;

		// ---- the main attack panel: its items show while a sequence plays; the smart button ----
		GameObject mainObject = SoccerScene.Child(canvas, "MainPanelAttack");
		MainPanelAttack mainPanel = mainObject.AddComponent<MainPanelAttack>();
		GameObject items = SoccerScene.Child(mainObject, "Items");
		mainPanel.items = items;
		GameObject selectorObject = SoccerScene.Child(items, "ButtonSelector");
		ButtonSelector selector = selectorObject.AddComponent<ButtonSelector>();
		ButtonDrawer drawer = selectorObject.AddComponent<ButtonDrawer>();
		selector.drawer = drawer;
		selector.pitchBuilder = builder;
		selector.attackActions = new List<ControlTriggers.Trigger> { ControlTriggers.Trigger.Smart };
		selector.defenceActions = new List<ControlTriggers.Trigger>();
		drawer.buttons = new List<ButtonDrawerButton> { DrawerButton(selectorObject, "Smart") };
		drawer.triggers = new List<ControlTriggers.Trigger> { ControlTriggers.Trigger.Smart };
		items.SetActive(false);

		// ---- the control panel: the player in control and his action ----
		GameObject controlObject = SoccerScene.Child(canvas, "ControlPanel");
		ControlPanel controlPanel = controlObject.AddComponent<ControlPanel>();
		GameObject profileObject = SoccerScene.Child(controlObject, "Profile");
		ProfileButton profile = profileObject.AddComponent<ProfileButton>();
		profile.image = profileObject.AddComponent<Image>();
		profile.playerName = Text(profileObject, "PlayerName", "");
		profile.role = Text(profileObject, "Role", "");
		profile.shortRole = Text(profileObject, "ShortRole", "");
		controlPanel.profileButton = profile;
		controlPanel.actionButton = Button(controlObject, "Action", "", controlPanel.OnAction);
		controlPanel.actionButtonText = controlPanel.actionButton.GetComponentInChildren<Text>(true);

		// ---- the HUD: score, time, the teams, the goal and on-screen messages ----
		GameObject hudObject = SoccerScene.Child(canvas, "HUD");
		HUD hud = hudObject.AddComponent<HUD>();
		hud.controlPanel = controlPanel;
		hud.actionsPanel = attackPanel;
		hud.scoreLeftText = Text(hudObject, "ScoreLeft", "0");
		hud.scoreRightText = Text(hudObject, "ScoreRight", "0");
		hud.timeText = Text(hudObject, "Time", "");
		hud.infinity = SoccerScene.Child(hudObject, "Infinity").AddComponent<Image>();
		hud.infinity.gameObject.SetActive(false);
		hud.sequenceText = Text(hudObject, "SequenceName", "");
		hud.goalPanelAnimator = SoccerScene.Child(hudObject, "GoalPanel").AddComponent<Animator>();
		hud.OnScreenMessagesAnimator = SoccerScene.Child(hudObject, "OnScreenMessages").AddComponent<Animator>();
		hud.playerHUDTeam = HUDTeam(hudObject, "PlayerTeam", builder.cam);
		hud.opponentHUDTeam = HUDTeam(hudObject, "OpponentTeam", builder.cam);
		GameObject pauseObject = SoccerScene.Child(hudObject, "PauseButton");
		pauseObject.AddComponent<Button>().onClick.AddListener(pauseObject.AddComponent<Restarter>().OnClick);
	}

	// ---- prefabs ----

	/// <summary>A run or dribble: the line, its arrow head and its two end points.</summary>
	static GameObject PlayerPathPrefab()
	{
		GameObject root = GameObject.CreatePrefab("PlayerPath");
		PlayerPathRenderer renderer = root.AddComponent<PlayerPathRenderer>();
		renderer.line = root.AddComponent<LineRenderer>();
		renderer.line.sharedMaterial = SoccerScene.Blank();
		renderer.possessionColor = Color.yellow;
		renderer.noPossessionColor = Color.white;
		renderer.possessionColorGrad = Flat(Color.yellow);
		renderer.noPossessionColorGrad = Flat(Color.white);
		renderer.headRenderer = SoccerScene.Child(root, "Head").AddComponent<SpriteRenderer>();
		renderer.head = renderer.headRenderer.transform;
		renderer.startPointRenderer = SoccerScene.Child(root, "StartPoint").AddComponent<SpriteRenderer>();
		renderer.startPoint = renderer.startPointRenderer.transform;
		renderer.endPointRenderer = SoccerScene.Child(root, "EndPoint").AddComponent<SpriteRenderer>();
		renderer.endPoint = renderer.endPointRenderer.transform;
		return root;
	}

	/// <summary>A pass: its line (arched for a high kick, with a shadow) and the target's mark.</summary>
	static GameObject PassMarkPrefab()
	{
		GameObject root = GameObject.CreatePrefab("PassMark");
		PassMarkRenderer renderer = root.AddComponent<PassMarkRenderer>();
		renderer.sprite = root.AddComponent<SpriteRenderer>();
		renderer.line = SoccerScene.Child(root, "Line").AddComponent<LineRenderer>();
		renderer.shadowLine = SoccerScene.Child(root, "Shadow").AddComponent<LineRenderer>();
		renderer.kickhead = SoccerScene.Child(root, "KickHead").transform;
		renderer.possession = Color.yellow;
		renderer.noPossession = Color.white;
		renderer.passLineMaterial = SoccerScene.Blank();
		renderer.goalKickLineMaterial = SoccerScene.Blank();
		renderer.line.sharedMaterial = renderer.passLineMaterial;
		renderer.shadowLine.sharedMaterial = SoccerScene.Blank();
		return root;
	}

	/// <summary>A defensive mark: a line from the player to his target and the target's mark.</summary>
	static GameObject DefenceInstructionPrefab()
	{
		GameObject root = GameObject.CreatePrefab("DefenceInstruction");
		DefenceInstructionRenderer renderer = root.AddComponent<DefenceInstructionRenderer>();
		renderer.graphics = SoccerScene.Child(root, "Graphics").AddComponent<SpriteRenderer>();
		renderer.line = root.AddComponent<LineRenderer>();
		renderer.line.positionCount = 2;
		renderer.line.sharedMaterial = SoccerScene.Blank();
		return root;
	}

	/// <summary>One action in a tactic panel's list (attack or defence); a click on it undoes the last action.</summary>
	internal static GameObject ActionButtonPrefab(string name)
	{
		GameObject root = GameObject.CreatePrefab(name);
		PlayerActionButton button = root.AddComponent<PlayerActionButton>();
		button.image = root.AddComponent<Image>();
		root.AddComponent<Button>().onClick.AddListener(button.OnClick);
		button.dribbleSprite = new Sprite { name = "Dribble" };
		button.passSprite = new Sprite { name = "Pass" };
		button.kickSprite = new Sprite { name = "Kick" };
		button.runSprite = new Sprite { name = "Run" };
		button.defendSprite = new Sprite { name = "Defend" };
		return root;
	}

	// ---- parts ----

	static ButtonDrawerButton DrawerButton(GameObject parent, string name)
	{
		GameObject g = SoccerScene.Child(parent, name);
		ButtonDrawerButton button = g.AddComponent<ButtonDrawerButton>();
		button.image = g.AddComponent<Image>();
		button.button = g.AddComponent<Button>();
		button.button.onClick.AddListener(button.OnUp);
		button.text = Text(g, "Text", "");
		return button;
	}

	static HUDTeam HUDTeam(GameObject parent, string name, Camera cam)
	{
		GameObject g = SoccerScene.Child(parent, name);
		HUDTeam team = g.AddComponent<HUDTeam>();
		team.canvasGroup = g.AddComponent<CanvasGroup>();
		team.teamIcon = SoccerScene.Child(g, "Icon").AddComponent<Image>();
		team.teamName = Text(g, "Name", "");
		// seen while the camera shows the whole pitch, gone once it closes in on play
		team.startFade = 27f;
		team.endFade = 20f;
		team.cam = cam;
		return team;
	}

	static Button Button(GameObject parent, string name, string label, UnityEngine.Events.UnityAction onClick)
	{
		GameObject g = SoccerScene.Child(parent, name);
		g.AddComponent<Image>();
		Button button = g.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		Text(g, "Text", label);
		return button;
	}

	static Text Text(GameObject parent, string name, string text)
	{
		Text t = SoccerScene.Child(parent, name).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Gradient Flat(Color color)
	{
		Gradient gradient = new Gradient();
		gradient.SetKeys(
			new[] { new GradientColorKey(color, 0f), new GradientColorKey(color, 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		return gradient;
	}
}

// Builds the Soccer scene in code: what its Unity scene file would hold (objects, components and
// the field values the code reads) and its prefabs. Art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene building is one pass in Build. Each helper either makes a prefab that PitchBuilder
/// instantiates later or a live scene object. Build relies on order: a prefab field must be set
/// before any helper that reads it from the builder.
/// </summary>
public static class SoccerScene
{
	// The pitch: 45 high, a 12 x 7 hex grid of scale 4.5, so 85.7 wide.
	const float FieldHeight = 45f;
	const float FieldWidth = 85.7f;
	/// <summary>
	/// Half of the x extent, which is the pitch's length: 85.7 / 2 = 42.85. The goals sit at
	/// ±HalfLength on x.
	/// </summary>
	const float HalfLength = FieldWidth * 0.5f;
	/// <summary>
	/// Half of the z extent: 45 / 2 = 22.5. The north and south walls sit just beyond ±HalfWidth.
	/// </summary>
	const float HalfWidth = FieldHeight * 0.5f;

	// The goals: the mouth's width and height, the net's depth; the walls' thickness and height.
	const float GoalWidth = 12f;
	const float GoalHeight = 4f;
	const float GoalDepth = 3f;
	const float WallThickness = 2f;
	const float WallHeight = 30f;

	/// <summary>
	/// Becomes the radius of the ball's sphere collider.
	/// </summary>
	const float BallRadius = 0.35f;

	/// <summary>
	/// Creates every object of the scene and wires them into the returned PitchBuilder. Match
	/// parameters come first, because the grid is stored into them. The prefabs come before the
	/// goals and walls, which are instantiated from the builder's prefab fields. The UI builders
	/// run last, once the builder is filled.
	/// </summary>
	public static PitchBuilder Build()
	{
		// One graphics prefab is shared by every player of both test teams; Teams.Create hands it
		// to each PlayerData.
		GameObject teamGraphics = Teams.GraphicsPrefab("PlayerGraphics");

		// ---- match parameters ----
		GameObject parameters = new GameObject("SoccerPrm");
		SoccerPrm prm = parameters.AddComponent<SoccerPrm>();
		// All tuning is set before anything else reads prm; the grid is attached to it just below.
		SetParameters(prm);

		// ---- the hex grid (rows along z) and the bench cell off the pitch ----
		GameObject gridObject = new GameObject("HexGrid");
		// Turns the grid's local y axis onto world z, so the grid lies flat on the ground.
		gridObject.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		HexGrid grid = gridObject.AddComponent<HexGrid>();
		grid.width = 12;
		grid.height = 7;
		// Matches the bench's outerRadius of 4.5 below.
		grid.scale = 4.5f;
		grid.cellPrefab = HexCellPrefab();
		GameObject benchObject = HexCellObject("Bench");
		// Puts the bench at z = -22.5 - 5 = -27.5. That is beyond the south wall, which spans
		// -22.5 to -24.5, so the bench cell is off the pitch.
		benchObject.transform.position = new Vector3(0f, 0f, -HalfWidth - 5f);
		HexCell bench = benchObject.GetComponent<HexCell>();
		bench.outerRadius = 4.5f;
		// Scales the bench by its own radius, so it is 4.5 in every axis, matching the pitch
		// cells' scale.
		benchObject.transform.localScale = Vector3.one * bench.outerRadius;
		grid.bench = bench;
		prm.hexGrid = grid;

		// ---- the pitch builder and its prefabs ----
		GameObject builderObject = new GameObject("PitchBuilder");
		PitchBuilder builder = builderObject.AddComponent<PitchBuilder>();
		builderObject.AddComponent<PitchRenderer>();
		builder.fieldWidth = FieldWidth;
		builder.fieldHeight = FieldHeight;
		// The wall and goal prefabs must be on the builder before MakeGoal and MakeWalls run,
		// since those read them from here.
		builder.wallPrefab = WallPrefab();
		builder.ballPrefab = BallPrefab();
		builder.regionPrefab = RegionPrefab();
		builder.goalPrefab = GoalPrefab();
		builder.fieldPlayerPrefab = PlayerPrefab("FieldPlayer", "Controllers/FieldPlayer");
		builder.keeperPrefab = PlayerPrefab("GoalKeeper", "Controllers/GoalKeeper");
		builder.color = SoccerTeam.TeamColor.Blue;
		// Lets the scene start its own match on load; TutorialScene turns this off.
		builder.autostart = true;

		GameObject playArea = new GameObject("PlayArea");
		builder.playArea = playArea.transform;

		// ---- goals and walls ----
		// Blue defends the goal at +x, which faces -x; red the one at -x.
		builder.blueGoal = MakeGoal(builder.goalPrefab, "BlueGoal", HalfLength, -90f);
		// The prefab's mouth faces local +z, and a yaw of 90 turns +z to +x. The red goal at -x
		// therefore faces into the pitch, and blue's -90 mirrors it.
		builder.redGoal = MakeGoal(builder.goalPrefab, "RedGoal", -HalfLength, 90f);
		MakeWalls(builder.wallPrefab);

		// ---- decks with their preset formations ----
		builder.blueDeck = MakeDeck("BlueDeck");
		builder.redDeck = MakeDeck("RedDeck");
		GameObject formations = new GameObject("FormationsManager");
		formations.AddComponent<FormationsManager>();
		// This copy of the preset formations hangs under the FormationsManager; each deck also
		// gets its own copy as its default.
		PresetFormations(formations.transform, "Formations 2-2-2");

		new GameObject("PlayBook").AddComponent<PlayBook>();
		new GameObject("DebugPaint").AddComponent<DebugPaint>();

		// ---- the camera over the pitch ----
		GameObject cameraObject = new GameObject("Main Camera");
		// The MainCamera tag lets Camera.main find this camera.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 50f, 0f);
		cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Camera cam = cameraObject.AddComponent<Camera>();
		cam.orthographic = true;
		// An orthographic size is half the visible height, so 27 shows 54 metres of z. That covers
		// the 45 metre pitch and the bench row at -27.5.
		cam.orthographicSize = 27f;
		CameraFollowBall follow = cameraObject.AddComponent<CameraFollowBall>();
		follow.pitchBuilder = builder;
		follow.cam = cam;
		follow.follow = true;
		follow.offset = new Vector3(0f, 50f, 0f);
		// With HalfLength 42.85 and HalfWidth 22.5, this box runs from x = -7.85 to 7.85 and z =
		// -2.5 to 2.5.
		follow.bottomLeft = new Vector3(-HalfLength + 35f, 0f, -HalfWidth + 20f);
		follow.topRight = new Vector3(HalfLength - 35f, 0f, HalfWidth - 20f);
		// The same value as the camera's starting orthographicSize.
		follow.fullViewSize = 27f;
		follow.zoomViewSize = 20f;
		follow.celebrateViewSize = 12f;
		builder.cam = cam;
		// The field keeps its name as it stands.
		builder.camreaFollow = follow;

		// ---- the halfway line, drawn when a pitch is made ----
		GameObject halfway = new GameObject("HalfcourtLine");
		LineRenderer line = halfway.AddComponent<LineRenderer>();
		line.positionCount = 2;
		line.startWidth = line.endWidth = 0.3f;
		line.sharedMaterial = Blank();
		HalfcourtLine halfcourt = halfway.AddComponent<HalfcourtLine>();
		halfcourt.line = line;
		// Subscribed after halfcourt.line is set, so the line exists whenever a new pitch raises
		// the event.
		builder.onNewPitch += halfcourt.Do;

		// ---- what only a match run alone needs (PitchBuilder turns it on then): the sound ----
		GameObject testEM = new GameObject("testEM");
		Audio(testEM.transform);
		// Made inactive after the AudioManager is placed under it. Unity does not run Awake on
		// inactive objects, so AudioManager.instance is not set from this object until
		// PitchBuilder activates it.
		testEM.SetActive(false);
		builder.testEM = testEM;

		// ---- the two teams of the scene's own test match ----
		GameObject teamsObject = new GameObject("Teams");
		// Gives two teams, "Team 1" and "Team 2", each with players 1 to 8, all wearing
		// teamGraphics.
		List<TeamData> teams = Teams.Create(teamsObject.transform, 2, teamGraphics);
		// The entries for teams 0 and 1 follow the order of the teams list. Time and both scores
		// start at zero, and the match starts not over.
		builder.gameData = new GameData(new Dictionary<string, object>
		{
			{ "time", 0f },
			{ "over", false },
			{ "goal0", 0 },
			{ "goal1", 0 },
			{ "team0", teams[0].teamName },
			{ "team1", teams[1].teamName },
		}, teams);
		// Both UI builders take the finished builder, so they run after every field above is set.
		AttackUI.Build(builder);
		DefenceUI.Build(builder);
		return builder;
	}

	/// <summary>The match's tuning, as the SoccerPrm inspector holds it.</summary>
	static void SetParameters(SoccerPrm prm)
	{
		prm.variant = SoccerPitch.GameVariants.A;
		prm.startPosition = SoccerPrm.StartPosition.Center;
		// A match ends when a side reaches 10 goals.
		prm.winScore = 10;
		prm.blueTeamControl = ControlType.Human;
		prm.redTeamControl = ControlType.AI;

		// support spots: a grid over the opponents' half, scored for passing and shooting
		prm.NumSupportSpotsX = 6;
		prm.NumSupportSpotsY = 5;
		prm.Spot_PassSafeScore = 2f;
		prm.Spot_CanScoreFromPositionScore = 1f;
		prm.Spot_DistFromControllingPlayerScore = 2f;
		prm.Spot_ClosenessToSupportingPlayerScore = 0f;
		prm.Spot_AheadOfAttackerScore = 1f;
		prm.SupportSpotUpdateFreq = 1f;
		prm.ShootingSpotUpdateFreq = 1f;
		// With a value of 0.005, a pot shot is tried on about one check in 200.
		prm.ChancePlayerAttemptsPotShot = 0.005f;
		prm.ChancePlayerDribble = 0.5f;
		prm.ChanceOfUsingArriveTypeReceiveBehavior = 0.5f;

		// ranges (units are metres; the pitch is 85.7 x 45)
		prm.KeeperInBallRange = 1.5f;
		prm.PlayerInTargetRange = 1f;
		prm.PlayerKickingDistance = 1.5f;
		prm.PlayerKickFrequency = 1f;
		prm.playerRadius = 0.6f;
		prm.PlayerComfortZone = 6f;
		prm.MinChaseDistance = 10f;
		prm.KeeperMaxDistanceFromGoal = 12f;
		prm.WithinRangeOfHome = 2f;
		prm.WithinRangeOfSupportSpot = 2f;
		prm.MinPassDist = 8f;
		prm.GoalkeeperMinPassDist = 6f;
		prm.FieldPlayerMaxPassDistance = 35f;
		prm.GoalKeeperTendingDistance = 2.5f;
		prm.GoalKeeperInterceptRange = 12f;
		prm.BallWithinReceivingRange = 1.5f;
		prm.TackleDistance = 2f;
		prm.HighPassDistance = 25f;
		prm.DistanceFromGoalToPassHeader = 10f;
		prm.MinDistanceForRandomGoalKick = 15f;
		prm.MinDistanceForSafeGoalKick = 40f;
		prm.DistanceToPlayerPaint = 5f;

		// movement (speeds in m/s, forces as velocity changes, turn rate in rad/s)
		prm.PlayerMass = 3f;
		prm.PlayerMaxForce = 20f;
		prm.PlayerMaxSpeedWithBall = 5f;
		prm.PlayerMaxSpeedWithoutBall = 6.5f;
		prm.PlayerMaxSpeedWithBallSprint = 6.5f;
		prm.PlayerMaxSpeedWithoutBallSprint = 8f;
		prm.PlayerMaxTackleSpeed = 9f;
		prm.PlayerMaxTackleDuration = 0.4f;
		prm.PlayerMaxRecoverDuration = 0.6f;
		prm.PlayerMaxTurnRate = 8f;
		prm.KeeperMaxJumpSpeed = 7f;
		prm.PlayerScale = 1f;
		prm.SeparationCoefficient = 10f;
		prm.ViewDistance = 1.5f;
		prm.bNonPenetrationConstraint = false;

		// kicks (ball speeds in m/s)
		prm.MaxDribbleForce = 6f;
		prm.MaxDribbleForceSprint = 7.5f;
		prm.MaxShootingForce = 35f;
		prm.MaxPassingForce = 18f;
		prm.PlayerKickingAccuracy = 0.97f;
		prm.NumAttemptsToFindValidStrike = 5;

		// the match
		prm.timeForGame = 180f;
		prm.timeExtGame = 60f;
		prm.goldenGoal = false;
		prm.cooldownAfterSteal = 1f;
		prm.cooldownAfterDribble = 0.2f;
		prm.cooldownAfterKick = 0.5f;
		prm.cooldownAfterTackle = 0.5f;
		prm.stopsPerAttack = 3;
		prm.actionsPerStop = 5;

		// display and logging
		prm.showStates = false;
		prm.showIds = false;
		prm.showNames = false;
		prm.showSupportSpots = false;
		prm.showRegions = false;
		prm.showControllingTeam = false;
		prm.showTargets = false;
		prm.showThreadtened = false;
		prm.showSpeeds = false;
		prm.logTelegrams = false;
		prm.log_con = false;
		prm.teamToLog = SoccerTeam.TeamColor.Blue;
		// With no player named, no single player is chosen for logging.
		prm.playerToLog = null;
	}

	// ---- prefabs ----

	static GameObject HexCellPrefab()
	{
		// Made with CreatePrefab, as a template for the grid. Its radius of 1 differs from the
		// bench's 4.5.
		GameObject root = GameObject.CreatePrefab("HexCell");
		HexCell cell = AddHexCell(root);
		cell.outerRadius = 1f;
		return root;
	}

	/// <summary>
	/// A live scene object rather than a prefab; the bench is built this way.
	/// </summary>
	static GameObject HexCellObject(string name)
	{
		GameObject g = new GameObject(name);
		AddHexCell(g);
		return g;
	}

	/// <summary>
	/// Both materials are separate Blank instances, so changing one does not change the other. The
	/// mesh starts empty and the renderer starts on the normal material.
	/// </summary>
	static HexCell AddHexCell(GameObject g)
	{
		HexCell cell = g.AddComponent<HexCell>();
		cell.normalMaterial = Blank();
		cell.highlightMaterial = Blank();
		g.AddComponent<MeshFilter>().mesh = new Mesh();
		cell.graphics = g.AddComponent<MeshRenderer>();
		cell.graphics.sharedMaterial = cell.normalMaterial;
		// the coordinates label is a debugging aid, hidden
		GameObject label = Child(g, "Label");
		cell.text = label.AddComponent<TextMesh>();
		label.SetActive(false);
		return cell;
	}

	/// <summary>
	/// The box collider and mesh start at unit size, so the localScale that Wall sets is the wall's
	/// size in metres.
	/// </summary>
	static GameObject WallPrefab()
	{
		GameObject root = GameObject.CreatePrefab("Wall");
		root.AddComponent<BoxCollider>();
		root.AddComponent<MeshFilter>().mesh = new Mesh();
		root.AddComponent<MeshRenderer>().sharedMaterial = Blank();
		return root;
	}

	static GameObject BallPrefab()
	{
		GameObject root = GameObject.CreatePrefab("Ball");
		Rigidbody body = root.AddComponent<Rigidbody>();
		// Gives a 0.45 kg ball with linear drag 0.4.
		body.mass = 0.45f;
		body.drag = 0.4f;
		SphereCollider sphere = root.AddComponent<SphereCollider>();
		sphere.radius = BallRadius;
		// The physic material gives a half-strength bounce and friction of 0.5, both static and
		// dynamic.
		sphere.sharedMaterial = new PhysicMaterial { name = "Ball", dynamicFriction = 0.5f, staticFriction = 0.5f, bounciness = 0.5f };
		root.AddComponent<Ball>();
		root.AddComponent<MeshFilter>().mesh = new Mesh();
		root.AddComponent<MeshRenderer>().sharedMaterial = Blank();
		return root;
	}

	static GameObject RegionPrefab()
	{
		GameObject root = GameObject.CreatePrefab("Region");
		RegionRenderer region = root.AddComponent<RegionRenderer>();
		GameObject graphics = Child(root, "Graphics");
		graphics.AddComponent<SpriteRenderer>();
		region.graphics = graphics.transform;
		region.text = Child(root, "Text").AddComponent<TextMesh>();
		return root;
	}

	/// <summary>
	/// A goal, its mouth across local x and facing local +z: the posts, the kick triangle, the
	/// trigger box behind the line and the net around it.
	/// </summary>
	static GameObject GoalPrefab()
	{
		GameObject root = GameObject.CreatePrefab("Goal");
		Goal goal = root.AddComponent<Goal>();
		// The posts stand at x = ±6, half of GoalWidth, and the crossbar marker stands at height
		// 4.
		goal.leftPost = Child(root, "LeftPost", new Vector3(-GoalWidth * 0.5f, 0f, 0f)).transform;
		goal.rightPost = Child(root, "RightPost", new Vector3(GoalWidth * 0.5f, 0f, 0f)).transform;
		goal.topPost = Child(root, "TopPost", new Vector3(0f, GoalHeight, 0f)).transform;

		BoxCollider trigger = root.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// The centre z is -(0.8 + (3 - 0.8) * 0.5) = -1.9 and the depth is 2.2. The trigger
		// therefore spans z from -0.8 to -3, starting 0.8 behind the line and ending at the net's
		// back.
		trigger.center = new Vector3(0f, GoalHeight * 0.5f, -(0.8f + (GoalDepth - 0.8f) * 0.5f));
		trigger.size = new Vector3(GoalWidth, GoalHeight, GoalDepth - 0.8f);

		// The net's thickness. The back panel's centre is at z = -3.25 and the side panels sit at
		// x = ±6.25, just outside the posts.
		float t = 0.5f;
		NetWall(root, "NetBack", new Vector3(0f, GoalHeight * 0.5f, -GoalDepth - t * 0.5f), new Vector3(GoalWidth + 2f * t, GoalHeight, t));
		NetWall(root, "NetLeft", new Vector3(-GoalWidth * 0.5f - t * 0.5f, GoalHeight * 0.5f, -GoalDepth * 0.5f), new Vector3(t, GoalHeight, GoalDepth));
		NetWall(root, "NetRight", new Vector3(GoalWidth * 0.5f + t * 0.5f, GoalHeight * 0.5f, -GoalDepth * 0.5f), new Vector3(t, GoalHeight, GoalDepth));
		NetWall(root, "NetTop", new Vector3(0f, GoalHeight + t * 0.5f, -GoalDepth * 0.5f), new Vector3(GoalWidth + 2f * t, t, GoalDepth));

		GameObject triangleObject = Child(root, "KickTriangle");
		GoalKickTriangle triangle = triangleObject.AddComponent<GoalKickTriangle>();
		triangle.meshFilter = triangleObject.AddComponent<MeshFilter>();
		triangleObject.AddComponent<MeshRenderer>().sharedMaterial = Blank();
		triangle.goal = goal;
		// The triangle stays hidden in the prefab. Goal and triangle each hold a reference to the
		// other.
		triangleObject.SetActive(false);
		goal.triangle = triangle;
		return root;
	}

	/// <summary>
	/// Each panel is a child at the goal's origin with no scale, so the center and size given are
	/// in the goal's local metres.
	/// </summary>
	static void NetWall(GameObject goal, string name, Vector3 center, Vector3 size)
	{
		BoxCollider box = Child(goal, name).AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	/// <summary>
	/// A player: PlayerProperties and the state machine's Animator on the root; under it the
	/// renderer (PlayerRenderer with its marker, texts and stamina meter) and its graphics, which
	/// the team's look replaces.
	/// </summary>
	static GameObject PlayerPrefab(string name, string controller)
	{
		GameObject root = GameObject.CreatePrefab(name);
		PlayerProperties properties = root.AddComponent<PlayerProperties>();
		Animator animator = root.AddComponent<Animator>();
		// The state machine's controller is loaded by path from Resources.
		animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(controller);
		// AnimatePhysics makes the Animator update in step with the physics loop.
		animator.updateMode = AnimatorUpdateMode.AnimatePhysics;
		properties.animator = animator;
		properties.radius = 0.8f;
		properties.height = 1.8f;
		properties.accuracy = 1.5f;
		properties.maxPassDistance = 35f;
		properties.ballHold = 1f;
		properties.dribble = 1f;
		properties.tackleFrequncy = 1f;
		properties.maxRunDistance = 40f;
		properties.maxDribbleDistance = 20f;
		properties.stamina = 1f;
		properties.gas = 1f;
		properties.image = new Sprite();

		GameObject rendererObject = Child(root, "Renderer");
		PlayerRenderer renderer = rendererObject.AddComponent<PlayerRenderer>();
		// the look until the player's data gives his own (PlayerRenderer.SetGraphicsPrefab)
		GameObject graphics = Child(rendererObject, "Graphics");
		graphics.AddComponent<Animator>();
		renderer.graphics = graphics.transform;
		// Empty, so there are no shirt renderers for the team colour to tint here.
		renderer.shirtRenderers = new Renderer[0];
		renderer.marker = Child(rendererObject, "Marker", new Vector3(0f, 0.2f, 0f)).AddComponent<SpriteRenderer>();
		// The state text sits 2 metres towards local +z and the id text 2 towards -z, one on each
		// side of the player.
		renderer.stateText = Child(rendererObject, "StateText", new Vector3(0f, 0f, 2f)).AddComponent<TextMesh>();
		renderer.idText = Child(rendererObject, "IdText", new Vector3(0f, 0f, -2f)).AddComponent<TextMesh>();

		GameObject meter = Child(rendererObject, "StaminaMeter", new Vector3(0f, 0.5f, -1.2f));
		StaminaMeter stamina = meter.AddComponent<StaminaMeter>();
		GameObject green = Child(meter, "Green");
		green.AddComponent<SpriteRenderer>();
		green.transform.localScale = new Vector3(0.2f, 1.5f, 1f);
		stamina.greenTransform = green.transform;
		stamina.gradient = new Gradient();
		// The gradient runs red at 0, yellow at 0.5 and green at 1; the meter starts full, at 1.
		stamina.gradient.SetKeys(
			new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		stamina.value = 1f;
		renderer.staminaMeter = stamina;

		// Points at the Renderer child, not the inner Graphics object that the team's look
		// replaces.
		properties.graphics = rendererObject.transform;
		properties.playerRenderer = renderer;
		return root;
	}

	// ---- scene objects ----

	static Goal MakeGoal(GameObject prefab, string name, float x, float yaw)
	{
		// For example, BlueGoal goes to (42.85, 0, 0) with yaw -90.
		GameObject g = Object.Instantiate(prefab, new Vector3(x, 0f, 0f), Quaternion.Euler(0f, yaw, 0f));
		g.name = name;
		return g.GetComponent<Goal>();
	}

	/// <summary>Static walls around the pitch, open at the goal mouths (closed above the crossbar).</summary>
	static void MakeWalls(GameObject prefab)
	{
		GameObject walls = new GameObject("Walls");
		float t = WallThickness;
		// Gives 22.5 - 6 = 16.5: each end wall runs from a post to a corner.
		float sideLength = HalfWidth - GoalWidth * 0.5f;
		// Each long wall is centred at z = ±23.5 and is 85.7 + 4 = 89.7 long, so it also covers
		// the corners of the end walls.
		Wall(prefab, walls, "North", new Vector3(0f, WallHeight * 0.5f, HalfWidth + t * 0.5f), new Vector3(FieldWidth + 2f * t, WallHeight, t));
		Wall(prefab, walls, "South", new Vector3(0f, WallHeight * 0.5f, -HalfWidth - t * 0.5f), new Vector3(FieldWidth + 2f * t, WallHeight, t));
		foreach (float side in new[] { 1f, -1f })
		{
			string end = side > 0 ? "East" : "West";
			// Each end wall is centred at x = ±(42.85 + 1) = ±43.85, just outside the goal line.
			float x = side * (HalfLength + t * 0.5f);
			// The north segment is centred at z = 22.5 - 8.25 = 14.25, so it spans z from 6 to
			// 22.5, up to the post.
			Wall(prefab, walls, end + "North", new Vector3(x, WallHeight * 0.5f, HalfWidth - sideLength * 0.5f), new Vector3(t, WallHeight, sideLength));
			Wall(prefab, walls, end + "South", new Vector3(x, WallHeight * 0.5f, -HalfWidth + sideLength * 0.5f), new Vector3(t, WallHeight, sideLength));
			// This block spans the mouth's 12 metres of width and rises from y = 4 to 30: its
			// centre is at 17 and its height is 26.
			Wall(prefab, walls, end + "AboveGoal", new Vector3(x, (GoalHeight + WallHeight) * 0.5f, 0f), new Vector3(t, WallHeight - GoalHeight, GoalWidth));
		}
	}

	static void Wall(GameObject prefab, GameObject parent, string name, Vector3 position, Vector3 size)
	{
		// The Walls parent sits at the origin, so each local position is also a world position.
		GameObject g = Object.Instantiate(prefab, parent.transform);
		g.name = name;
		g.transform.localPosition = position;
		g.transform.localScale = size;
	}

	static Deck MakeDeck(string name)
	{
		GameObject g = new GameObject(name);
		Deck deck = g.AddComponent<Deck>();
		// A deck starts with no players; its default formations are its own copy, separate from
		// the FormationsManager's.
		deck.players = new List<PlayerProperties>();
		deck.defaultFormationGO = PresetFormations(g.transform, "Formations");
		return deck;
	}

	/// <summary>
	/// The preset line-ups, 2 defenders, 2 midfielders and 2 attackers, in blue's view (slot =
	/// region: columns of three from blue's goal at +x, rows from +z): the keeper in slot 1; at
	/// kickoff everyone in his own half, in defence back, in attack up the pitch.
	/// </summary>
	static GameObject PresetFormations(Transform parent, string name)
	{
		// Each call makes a fresh child holding three Formation components: kickoff, defence and
		// attack, in that order.
		GameObject g = Child(parent.gameObject, name);
		AddFormation(g, Formation.Type.Kickoff, new Dictionary<int, PlayerRole>
		{
			{ 1, PlayerRole.GoalKeeper }, { 3, PlayerRole.Defender }, { 5, PlayerRole.Defender },
			{ 6, PlayerRole.Midfielder }, { 8, PlayerRole.Midfielder }, { 4, PlayerRole.Attacker }, { 7, PlayerRole.Attacker },
		});
		AddFormation(g, Formation.Type.Defence, new Dictionary<int, PlayerRole>
		{
			{ 1, PlayerRole.GoalKeeper }, { 3, PlayerRole.Defender }, { 5, PlayerRole.Defender },
			{ 6, PlayerRole.Midfielder }, { 8, PlayerRole.Midfielder }, { 7, PlayerRole.Attacker }, { 10, PlayerRole.Attacker },
		});
		AddFormation(g, Formation.Type.Attack, new Dictionary<int, PlayerRole>
		{
			{ 1, PlayerRole.GoalKeeper }, { 6, PlayerRole.Defender }, { 8, PlayerRole.Defender },
			{ 9, PlayerRole.Midfielder }, { 11, PlayerRole.Midfielder }, { 12, PlayerRole.Attacker }, { 14, PlayerRole.Attacker },
		});
		return g;
	}

	static void AddFormation(GameObject g, Formation.Type type, Dictionary<int, PlayerRole> slots)
	{
		// The slot index is the array index. A key of 18 or more would throw, and a duplicate key
		// already throws in the dictionary initializer.
		Formation formation = g.AddComponent<Formation>();
		formation.type = type;
		// Slots left unassigned keep the default value of PlayerRole; each formation here assigns
		// 7 of the 18.
		formation.positions = new PlayerRole[18];
		foreach (var slot in slots)
		{
			formation.positions[slot.Key] = slot.Value;
		}
		// Starts with 18 null entries, one per slot, for players to be placed in later.
		formation.players = new PlayerBase[18];
	}

	// ---- helpers ----

	internal static GameObject Child(GameObject parent, string name)
	{
		return Child(parent, name, Vector3.zero);
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		// Passing false keeps the local transform, so the new child sits at the parent's origin
		// before localPosition is set.
		g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = localPosition;
		return g;
	}

	/// <summary>The sound: a music and an effects source, and a blank clip for each event.</summary>
	internal static AudioManager Audio(Transform parent)
	{
		GameObject audio = new GameObject("AudioManager");
		audio.transform.SetParent(parent, false);
		AudioManager audioManager = audio.AddComponent<AudioManager>();
		audioManager.musicSource = audio.AddComponent<AudioSource>();
		audioManager.effectsSource = audio.AddComponent<AudioSource>();
		// ActionAdded is the last AudioEvent, so the length is its value plus 1, which is 12. This
		// gives one slot for each event, indexed the way AudioManager.GetClip reads them.
		audioManager.clips = new AudioClip[(int)AudioManager.AudioEvent.ActionAdded + 1];
		for (int i = 0; i < audioManager.clips.Length; i++)
		{
			// Each blank clip takes its event's name, so the clips can be told apart.
			audioManager.clips[i] = new AudioClip { name = ((AudioManager.AudioEvent)i).ToString() };
		}
		return audioManager;
	}

	internal static Material Blank()
	{
		// Each call makes a new material, so no two users share one.
		return new Material(Shader.Find("Standard"));
	}
}

/*
 * Singleton that builds a match. It loads both decks from game data, sizes the hex grid to the
 * field height, derives the field width and creates the ball. It then constructs the SoccerPitch,
 * binds existing player graphics to their players and announces the pitch through onNewPitch.
 * FixedUpdate drives the pitch simulation, Update handles debug goal keys, and OnDisable clears
 * the pitch and the singleton. Other components wait until instance.pitch is non-null before using
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

public class PitchBuilder : MonoBehaviour {
	public static PitchBuilder instance;

	void Awake() {
		// A duplicate builder is only logged; the newest one still replaces the instance.
		if (instance != null) {
			Debug.LogError("PitchBuilder Singleton violation");
		}
		instance = this;
	}

	IEnumerator Start() {
		yield return new WaitForSeconds(0.3f);
		// After a short delay, when exactly one scene is loaded, a pitch is created from the
		// stored data if autostart is set, and testEM is shown; with more scenes loaded, testEM is
		// hidden.
		if (SceneManager.sceneCount == 1) {
			if (autostart) {
				CreatePitch(null, null);
			}
			testEM.SetActive(true);
		} else {
			testEM.SetActive(false);
		}
	}

	public GameObject wallPrefab;
	public GameObject ballPrefab;
	public GameObject regionPrefab;
	public GameObject goalPrefab;
	public GameObject fieldPlayerPrefab;
	public GameObject keeperPrefab;
	public Transform playArea;

	public Goal redGoal;
	public Goal blueGoal;

	public System.Action<SoccerPitch> onNewPitch;

	public float fieldWidth = 85.7f;
	public float fieldHeight = 45.0f;

	private HexGrid hexGrid {
		get {
			return SoccerPrm.instance.hexGrid;
		}
	}

	public SoccerPitch pitch;
	public List<RegionRenderer> regions = new List<RegionRenderer>();
	public List<PlayerRenderer> redTeam = new List<PlayerRenderer>();
	public List<PlayerRenderer> blueTeam = new List<PlayerRenderer>();
	public Deck redDeck;
	public Deck blueDeck;

	public Camera cam;
	public CameraFollowBall camreaFollow;


	public SoccerTeam.TeamColor color;

	public bool autostart;

	public GameData gameData;

	public GameObject testEM;

	public Tutorializer tutorializer;

	/// <summary>
	/// A null argument falls back to the stored gameData. Without a user team, teams[0] goes to the
	/// blue deck and teams[1] to the red deck; otherwise the user team is blue and its opponent
	/// red. A user team not in the game throws. Missing or empty data leaves both decks as they
	/// are.
	/// </summary>
	public void CreatePitch(GameData gameData, TeamData userTeam) {
		if (gameData == null && this.gameData != null) {
			gameData = this.gameData;
		}
		if (gameData != null && !gameData.isEmpty) {
			this.gameData = gameData;
			if (userTeam == null) {
				blueDeck.LoadTeamData(gameData.teams[0]);
				redDeck.LoadTeamData(gameData.teams[1]);
			}
			else {
				if (!gameData.HasTeam(userTeam)) {
					throw new System.Exception("No user team in game");
				}
				blueDeck.LoadTeamData(userTeam);
				redDeck.LoadTeamData(gameData.GetOpponent(userTeam));
			}
		}

		// Starting from -1, even rows add 2 and odd rows add 1. For a height of 5 this gives
		// -1+2+1+2+1+2 = 7, so a field height of 45 yields a scale of about 6.43.
		float columnsCount = -1;

		for (int h = 0; h < hexGrid.height; h ++) {
			if (h % 2 == 0) {
				columnsCount += 2;
			}
			else {
				columnsCount ++;
			}
		}
		hexGrid.scale = fieldHeight / columnsCount;
		hexGrid.Build();


		// The width follows from the grid column count and the scale just computed, so it must
		// come after Build.
		fieldWidth = HexCell.OUTER_RADIUS_MULTIPLIER * 2 * (hexGrid.width - 1) * hexGrid.scale; 


		Ball ball = CreateBall(); // created before the pitch, which needs the ball
		// A missing ball is only logged; the pitch is still constructed with it.
		if (ball == null) {
			Debug.LogError("Null Ball");
		}
		pitch = new SoccerPitch(fieldWidth, fieldHeight, redDeck, blueDeck, ball, blueGoal, redGoal, gameData);

		// Renderers come from each player's existing graphics object rather than new instances,
		// and they are appended to the team lists, which are never emptied here.
		if (pitch.RedTeam() != null) {
			foreach (PlayerProperties p in pitch.RedTeam().DeckPlayers()) {
				redTeam.Add(CreatePlayer(p.player));
			}
		}
		if (pitch.BlueTeam() != null) {
			foreach (PlayerProperties p in pitch.BlueTeam().DeckPlayers()) {
				blueTeam.Add(CreatePlayer(p.player));
			}
		}

		if (onNewPitch != null) {
			onNewPitch.Invoke(pitch);
		}
	}

	/// <summary>
	/// The simulation advances at the physics rate, and only once a pitch exists.
	/// </summary>
	void FixedUpdate() {
		if (pitch != null) {
			pitch.DoUpdate();
		}
	}

	RegionRenderer CreateRegion(Region region) {
		GameObject g = Instantiate<GameObject>(regionPrefab);
		RegionRenderer renderer = g.GetComponent<RegionRenderer>();
		renderer.region = region;
		return renderer;
	}

	Ball CreateBall() {
		// The ball is parented under playArea, unlike region objects, which are created without a
		// parent.
		GameObject g = Instantiate<GameObject>(ballPrefab, playArea);
		return g.GetComponent<Ball>();
	}

	PlayerRenderer CreatePlayer(PlayerBase player) {
		PlayerRenderer renderer = player.properties.graphics.GetComponent<PlayerRenderer>();
		renderer.player = player;
		renderer.pitchBuilder = this;
		return renderer;
	}

	/// <summary>
	/// Any color other than Blue returns the red deck.
	/// </summary>
	public Deck GetDeck(SoccerTeam.TeamColor color) {
		if (color == SoccerTeam.TeamColor.Blue) {
			return blueDeck;
		}
		return redDeck;
	}

	public Deck GetDeck() {
		return GetDeck(color);
	}

	// Update is called once per frame
	void Update () {
		if (pitch == null) {
			return;
		}
		// Debug keys: P adds a goal to the red goal and O to the blue goal.
		if (Input.GetKeyDown(KeyCode.P)){
			Debug.Log("Simulate Goal");
			pitch.RedGoal().IncGoal();
		}

		if (Input.GetKeyDown(KeyCode.O)){
			Debug.Log("Simulate Goal");
			pitch.BlueGoal().IncGoal();
		}
	}

	public void OnDisable() {
		// Without a pitch this returns early, so instance stays set in that case.
		if (pitch == null)
			return;
		pitch.Clear();
		pitch = null;
		// Resetting the singleton lets a later builder's Awake register without a violation log.
		instance = null;
	}
}

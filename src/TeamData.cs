/*
 * A team's configuration and its saved coin balance. Awake takes the team name from the
 * GameObject, collects the PlayerData components on it and its children and links them back, and
 * loads the base material. Start reads coins from PlayerPrefs, defaulting to 20, and every later
 * assignment to coins is saved. SimulateUpgrades spends coins on random ability upgrades through
 * PlayerData.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamData : MonoBehaviour {
	/// <summary>
	/// The starting balance used when nothing is saved and after a progress reset.
	/// </summary>
	static int coinsOnStart = 20;
	public string teamName;
	public Color[] mainColors;
	public Color[] secondaryColors;
	public Material[] materials;
	public Sprite frontSprite;
	public Sprite backSprite;
	public float stars;

	Material baseMaterial;

	public int coins {
		get {
			return _coins;
		}
		set {
			_coins = value;
			// Every assignment is written straight to PlayerPrefs under the team name plus
			// "_coins".
			PlayerPrefs.SetInt(teamName + "_coins", coins);
		}
	}

	public void CreateMaterials(bool primary) {
		Color[] colors = primary ?
			mainColors : secondaryColors;
		// Builds one cloned material per color from the primary or secondary set, replacing the
		// array.
		materials = new Material[colors.Length];
		int i = 0;
		foreach (Color color in colors) {
			Material mat = Instantiate<Material>(baseMaterial);
			mat.color = color;
			materials[i] = mat;
			i++;
		}
	}

	int _coins;
	public Sprite icon;
	public Sprite flag;
	public Formation formation;
	public List<PlayerData> players;

	internal bool CanUpgradePlayers() {
		// Zero coins return false before the scan; otherwise the first stored entry that is
		// affordable and not maxed returns true.
		if (coins == 0) {
			return false;
		}
		foreach (var player in players) {
			foreach (PlayerData.Ability ability in player.abilities.Values) {
				if (player.UpgradePrice(ability) <= coins &&
					!player.AbilityMaxed(ability)) {
					return true;
				}
			}
		}
		return false;
	}

	void Awake() {
		teamName = this.gameObject.name;
		// GetComponentsInChildren also includes a PlayerData on this object itself.
		players = new List<PlayerData>(GetComponentsInChildren<PlayerData>());
		foreach (var player in players) {
			player.team = this;
		}
		baseMaterial = (Material)Resources.Load("Materials/playerMat");
	}

	// Use this for initialization
	void Start () {
		_coins = PlayerPrefs.GetInt(teamName + "_coins", coinsOnStart);
	}

	internal void ClearPlayerProgress() {
		foreach (var player in players) {
			player.ClearProgress();
		}
		PlayerPrefs.DeleteKey(teamName + "_coins");
		// Setting the field directly skips the setter, so no coin value is saved until the next
		// change.
		_coins = coinsOnStart;
	}

	/// <summary>
	/// Runs 15 rounds over a shuffled copy of the players. Each round picks a random ability
	/// (Random.Range excludes 4), with attackers taking Speed instead of TacklePower and defenders
	/// TacklePower instead of KickStrength. An ability is bought when its price is at most the
	/// remaining coins and it is not maxed. For example, 20 coins buy a level-0 ability for 5,
	/// leaving 15.
	/// </summary>
	internal void SimulateUpgrades() {
		List<PlayerData> s = new List<PlayerData>(players);
		utils.Shuffle<PlayerData>(s);
		for (int k = 0; k < 15; k++) {
			foreach (var player in s) {
				int v = Random.Range(0, 4);
				var ability =
					(player.role == PlayerRole.GoalKeeper) ? PlayerData.keeperAbilities[v] : PlayerData.fieldPlayerAbilities[v];
				if (player.role == PlayerRole.Attacker &&
					ability == PlayerData.Ability.TacklePower) {
					ability = PlayerData.Ability.Speed;
				}
				if (player.role == PlayerRole.Defender &&
					ability == PlayerData.Ability.KickStrength) {
					ability = PlayerData.Ability.TacklePower;
				}
				if (player.UpgradePrice(ability) <= coins &&
					!player.AbilityMaxed(ability)) {
					coins -= player.UpgradePrice(ability);
					player.IncAbility(ability);
				}
			}



		}
		// Floors the balance at zero, saving it through the setter.
		coins = Mathf.Max(coins, 0);
	}

	/// <summary>
	/// Always returns false, whatever team is passed.
	/// </summary>
	internal bool UseSecondaryUniform(TeamData teamData) {
		return false;
	}
}

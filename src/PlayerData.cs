/*
 * Holds a player's upgrade levels and turns them into stats. Levels are kept in a dictionary,
 * loaded in Start from PlayerPrefs JSON and saved after every IncAbility, under a key built from
 * the team and player names. TeamData sets the team in its Awake, before the key is first needed.
 * Each stat property adds a fixed boost per level to a SoccerPrm base value.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class PlayerData : MonoBehaviour {
	public enum Ability {
		Speed,
		PassRadius,
		KickStrength,
		TacklePower,
		Agility,
		JumpHeight,
		Aggressiveness,
		End
	}
	public int id;
	public string playerName;
	public PlayerRole role;
	public GameObject graphicsPrefab;

	public TeamData team;

	public Dictionary<Ability, int> abilities;
	/// <summary>
	/// Both lists have four entries; TeamData.SimulateUpgrades picks from them with an index from 0
	/// to 3.
	/// </summary>
	static public List<Ability> fieldPlayerAbilities = new List<Ability>() {
		Ability.Speed, Ability.PassRadius, Ability.KickStrength, Ability.TacklePower
				};
	static public List<Ability> keeperAbilities = new List<Ability>() {
		Ability.Speed, Ability.JumpHeight, Ability.Aggressiveness, Ability.PassRadius
	};


	/// <summary>
	/// Prices are indexed by the current level; for example, a level-2 ability costs 25 to upgrade.
	/// </summary>
	private int[] upgradePrices = new int[] { 5, 15, 25, 40, 50 };

	// Use this for initialization
	void Start () {
		Load();
	}

	/// <summary>
	/// A missing dictionary or entry counts as level 0.
	/// </summary>
	public int GetAbility(Ability ability) {
		if (abilities == null) {
			return 0;
		}
		if (!abilities.ContainsKey(ability)) {
			return 0;
		}
		return abilities[ability];
	}

	public bool  AbilityMaxed(Ability ability) {
		// Level 4 is the cap.
		return GetAbility(ability) >= 4;
	}

	/// <summary>
	/// A maxed ability returns false without saving. Otherwise the level is raised by one, with a
	/// missing entry starting at 1, and the change is saved at once.
	/// </summary>
	public bool IncAbility(Ability ability) {
		if (AbilityMaxed(ability)) {
			return false;
		}
		if (abilities == null) {
			abilities = new Dictionary<Ability, int>();
		}
		if (abilities.ContainsKey(ability)) {
			abilities[ability]++;
		}
		else {
			abilities[ability] = 1;
		}
		Save();
		return true;
	}

	public int UpgradePrice(Ability ability) {
		// The index is capped at the last price, so level 4 still reads 50.
		int v = Mathf.Min( GetAbility( ability), upgradePrices.Length - 1);
		return upgradePrices[v];
	}

	public float maxSpeedWithBall {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.Speed);
			// Each speed level adds 0.6, so level 3 gives the base plus 1.8.
			boost += v * 0.6f;
			return SoccerPrm.instance.PlayerMaxSpeedWithBall + boost;
		}
	}

	public float maxSpeedWithoutBall {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.Speed);
			boost += v * 0.6f;
			return SoccerPrm.instance.PlayerMaxSpeedWithoutBall + boost;
		}
	}

	public float maxSpeedTackle {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.Speed);
			// Speed counts for less when tackling: 0.2 per level.
			boost += v * 0.2f;
			return SoccerPrm.instance.PlayerMaxTackleSpeed + boost;
		}
	}

	public float tackleDuration {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.TacklePower);
			boost += v * 0.2f;
			return SoccerPrm.instance.PlayerMaxTackleDuration + boost;
		}
	}

	public float maxPassForce {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.KickStrength);
			// Kick strength adds 2 per level to pass force but only 1 per level to shooting force.
			boost += v * 2f;
			return SoccerPrm.instance.MaxPassingForce + boost;
		}
	}

	public float maxShootingForce {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.KickStrength);
			boost += v * 1f;
			return SoccerPrm.instance.MaxShootingForce + boost;
		}
	}

	public float maxPassDistance {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.PassRadius);
			// Each pass radius level adds 3, so level 2 reaches 6 units beyond the base distance.
			boost += v * 3f;
			return SoccerPrm.instance.FieldPlayerMaxPassDistance + boost;
		}
	}

	public float maxSpeedKeeperJump {
		get {
			float boost = 0.0f;
			int v = GetAbility(Ability.JumpHeight);
			boost += v * 0.2f;
			return SoccerPrm.instance.KeeperMaxJumpSpeed + boost;
		}
	}


	string abilitiesKey {
		get {
			// Two players with the same name in one team would share this key.
			return team.teamName + "_" + playerName + "_abilities";
		}
	}

	void Save() {
		// A null dictionary erases the stored progress instead of writing anything.
		if (abilities == null) {
			ClearProgress();
			return;
		}
		string json = Json.Serialize(abilities);
		PlayerPrefs.SetString(abilitiesKey, json);
	}

	void Load() {
		abilities = new Dictionary<Ability, int>();
		if (PlayerPrefs.HasKey(abilitiesKey)) {
			// Keys are read back as enum names with Enum.Parse. Values go through their string
			// form, so whatever numeric type the parser returns becomes an int.
			var stringAbilities = Json.Deserialize(
				PlayerPrefs.GetString(abilitiesKey)) as Dictionary<string, object>;
			foreach (var pair in stringAbilities) {
				Ability ab = (Ability)System.Enum.Parse(typeof(Ability), pair.Key);
				abilities[ab] = int.Parse(pair.Value.ToString());
			}
		}
	}

	internal void ClearProgress() {
		// Resets to an empty dictionary rather than null, so later reads see level 0.
		abilities = new Dictionary<Ability, int>();
		PlayerPrefs.DeleteKey(abilitiesKey);
	}
}

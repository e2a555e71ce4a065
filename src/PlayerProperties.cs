/*
 * Describes one footballer. Its fixed settings are edited on the component, and a PlayerData
 * record given to LoadPlayerData replaces the game-wide SoccerPrm defaults in the speed, tackle,
 * pass, shot and keeper-jump getters. Size, mass, turning, recovery and dribble force work
 * differently: they add this player's own field to the matching SoccerPrm value. ToDict and
 * LoadDict turn the role and the attached PlayerBase into nested key-value data and back.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerProperties : MonoBehaviour {
	public enum DefenceStyle {
		ChaseBall,
		ManToMan,
		Zone,
		Intecept
	}

	public enum AttackStyle {
		Aggresive,
		Solid,
		Lucky,
		Passive,
		MidField
	}

	// Core - Prefab
	public int id; // 球员编号
	public Animator animator; //动画
	public StatePlayer currentState; // 角色的行为状态
	public PlayerRole role; // 球员的职责
	public string playerName; // 球员的名字
	public DefenceStyle defenceStyle; // 球员的防守风格
	public AttackStyle attackStyle; // 球员的进攻风格
	public float turnForce; // 球员的转弯力度
	public float radius; // 球员的大小 （影响碰撞）
	public float height; // 球员的高度
	public float maxDribbleForce;// 最大带球力度
	public float ballHold; // 球员的控球能力
	public float dribble; // 球员的带球能力
	public float tackleFrequncy; // 球员的防守频率
	public float recoverDuration; // 球员的恢复状态耗时
	public float maxPassDistance; // 球员的最大传球距离

	public float maxRunDistance; // 跑步最大距离
	public float maxDribbleDistance;// 带球时最大距离
	public float accuracy;// 射门或者传球的精度
	public int defenceRegion; // 防守战术
	public int attackRegion; // 进攻战术
	public int kickoffRegion; // 开球战术

	public float mass; // 球员的重量
	public float scale; //球员的缩放大小
	public Sprite image; // 球员的头像
	public Transform graphics; // 球员的样子
	public PlayerBase player; // 球员的Player
	public PlayerRenderer playerRenderer; // 显示球员名字
	public bool selected; // 是否已经被选择
	public bool inGame; // 是否在游戏中
	public float gas; // 体力

	public int preferredAttackRegion = -1;
	public int preferredDefenceRegion = -1;
	public int preferredKickoffRegion = -1;

	public float staminaMultiplier = 1.0f;
	public float staminaRecoveryRateMutilier = 1.0f;

	public float stamina = 1.0f;


	PlayerData playerData;

	/// <summary>
	/// The team's deck works this out each time it is read, and it is never stored here, so
	/// LoadDict has no need to restore it.
	/// </summary>
	public int inGameSerial {
		get {
			return player.Team ().deck.GenerateInGameSerial (this);
		}
	}

	/// <summary>
	/// The field is an offset on the global value, not a replacement: with PlayerScale 1 and scale
	/// 0.2 this returns 1.2.
	/// </summary>
	public float Scale() {
		return SoccerPrm.instance.PlayerScale + scale;
	}

	public float Mass() {
		return SoccerPrm.instance.PlayerMass + mass;
	}


	public float MaxTurnForce() {
		return SoccerPrm.instance.PlayerMaxTurnRate + turnForce;
	}

	public float RecoverDuration() {
		return SoccerPrm.instance.PlayerMaxRecoverDuration + recoverDuration;
	}

	public float MaxDribbleForce() {
		return SoccerPrm.instance.MaxDribbleForce + maxDribbleForce;
	}

	/// <summary>
	/// Takes the Animator on this same object, replacing whatever was set in the Inspector.
	/// </summary>
	void Awake() {
		animator = GetComponent<Animator> ();
	}



	public List<PlayerAction> actions;

	/// <summary>
	/// The role is saved by its enum name so that LoadDict can parse it back, and the PlayerBase is
	/// nested as its own dictionary.
	/// </summary>
	public Dictionary<string,object> ToDict () {
		return  new Dictionary<string,object>
			{ 
				{"player",player.ToDict()},
				{"role",role.ToString()},
				{"inGameSerial",inGameSerial}
			};
	}

	/// <summary>
	/// Both the "role" and "player" keys must be present, and Enum.Parse throws if the role name is
	/// not a PlayerRole member.
	/// </summary>
	public void LoadDict(Dictionary<string,object> dict) {
		role = (PlayerRole)System.Enum.Parse (typeof(PlayerRole), dict ["role"].ToString());
		player.LoadDict ((Dictionary<string,object>)dict ["player"]);
	}


	/// <summary>
	/// Storing playerData switches every getter below from the SoccerPrm defaults to this record's
	/// values, and playerRenderer must already be assigned.
	/// </summary>
	internal void LoadPlayerData(PlayerData playerData) {
		this.role = playerData.role;
		this.playerData = playerData;
		this.id = playerData.id;
		this.playerName = playerData.playerName;
		this.playerRenderer.SetGraphicsPrefab (playerData.graphicsPrefab);
	}

	/// <summary>
	/// Each getter returns the SoccerPrm default only while no PlayerData has been loaded.
	/// </summary>
	public float MaxSpeedWithBall() {
		if (playerData == null) {
			return SoccerPrm.instance.PlayerMaxSpeedWithBall;
		}
		return playerData.maxSpeedWithBall;
	}
	public float MaxSpeedWithoutBall() {
		if (playerData == null) {
			return SoccerPrm.instance.PlayerMaxSpeedWithoutBall;
		}
		return playerData.maxSpeedWithoutBall;
	}
	public float MaxSpeedTackle() {
		if (playerData == null) {
			return SoccerPrm.instance.PlayerMaxTackleSpeed;
		}
		return playerData.maxSpeedTackle;
	}
	public float TackleDuration() {
		if (playerData == null) {
			return SoccerPrm.instance.PlayerMaxTackleDuration;
		}
		return playerData.tackleDuration;
	}

	public float MaxPassForce() {
		if (playerData == null)
			return SoccerPrm.instance.MaxPassingForce;
		return playerData.maxPassForce;
	}

	public float MaxPassDistance() {
		if (playerData == null)
			return SoccerPrm.instance.FieldPlayerMaxPassDistance;
		return playerData.maxPassDistance;
	}

	public float MaxShootingForce() {
		if (playerData == null)
			return SoccerPrm.instance.MaxShootingForce;
		return playerData.maxShootingForce;
	}

	public float MaxSpeedKeeperJump() {
		if (playerData == null)
			return SoccerPrm.instance.KeeperMaxJumpSpeed;
		return playerData.maxSpeedKeeperJump;
	}
}

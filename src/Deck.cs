/*
 * Holds a team's pool of player components and its preset formations. It answers queries about
 * free and in-game players and saves or restores player state as a dictionary keyed by player ID.
 * LoadTeamData rebuilds the pool from team data: it destroys the current players and spawns a
 * keeper or field prefab for each entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class Deck : MonoBehaviour {

  public List<PlayerProperties> players;
  public TeamData teamData;
  public Animator teamStateMachine;
  public GameObject defaultFormationGO;
  Formation[] formations;

	// Use this for initialization
	void Awake () {
    // Collects the players already placed as children of this object; LoadTeamData replaces the
    // list.
    players = new List<PlayerProperties>(GetComponentsInChildren<PlayerProperties>());
    if (defaultFormationGO != null) {
      formations = defaultFormationGO.GetComponents<Formation>();
    }
	}

  public List<PlayerProperties> GetFreePlayers(){
    return players.FindAll((p) => p.inGame == false);
  }

  public List<PlayerProperties> GetFreePlayers(PlayerRole role){
    return players.FindAll((p) => p.inGame == false && p.role == role);
  }

  /// <summary>
  /// Needs at least one free player with that role, because Random.Range with count 0 returns index
  /// 0.
  /// </summary>
  public PlayerProperties GetRandomFreePlayer(PlayerRole role){
    var list = GetFreePlayers(role);
    int rand = UnityEngine.Random.Range(0, list.Count);
    return list[rand];
  }

  public Formation GetFormation(Formation.Type type){
    // Returns null when none of the formations has the requested type.
    return formations.FirstOrDefault((f) => f.type == type);
  }

  public Dictionary<string, object> ToDict(){
    Dictionary<string, object> dict = new Dictionary<string, object>();
    foreach (var playerProperties in inGamePlayers) {
      dict.Add(playerProperties.player.ID().ToString(), playerProperties.ToDict());
    }
    return dict;
  }

  public void LoadDict(Dictionary<string, object> dict){
    foreach (var playerProperties in players) {
      string id = playerProperties.player.ID().ToString();
      // Players with no saved entry are taken out of the game, so the dictionary defines who
      // plays.
      if (dict.ContainsKey(id)) {
        playerProperties.LoadDict((Dictionary<string, object>)dict[id]);
      }
      else{
        playerProperties.player.LeaveGame();
      }
    }
  }

  public List<PlayerProperties> inGamePlayers{
    get{
      return players.FindAll(p => p.inGame);
    }
  }

  public int GenerateInGameSerial(PlayerProperties playerProperties){
    // Position among in-game players in list order: with A in, B out and C in, C gets 1. A player
    // not in the game gets -1.
    return inGamePlayers.IndexOf(playerProperties);
  }

  void Clear(){
    foreach (var p in players) {
      Destroy(p.gameObject);
    }
    players = new List<PlayerProperties>();
  }

  internal void LoadTeamData(TeamData teamData) {
    this.teamData = teamData;
    Clear();
    foreach (var p in teamData.players) {
      GameObject playerGO;
      if (p.role == PlayerRole.GoalKeeper) {
        // Goalkeepers get the keeper prefab and every other role the field-player prefab, parented
        // under the deck.
        playerGO = Instantiate(PitchBuilder.instance.keeperPrefab, Vector3.zero, Quaternion.identity, transform);
      }
      else {
        playerGO = Instantiate(PitchBuilder.instance.fieldPlayerPrefab, Vector3.zero, Quaternion.identity, transform);
      }
      PlayerProperties playerProp = playerGO.GetComponent<PlayerProperties>();
      playerProp.LoadPlayerData(p);
      players.Add(playerProp);
      // A new colour component per player takes the team's colours.
      PlayerColors pc = playerGO.AddComponent<PlayerColors>();
      pc.SetColors(teamData);
    }
  }
}

/*
 * Describes a line-up as a row of role slots and assigns a team's players to those slots. Awake
 * counts defenders, midfielders and attackers so a team can be matched by its role mix.
 * SetPlayerPositions fills slots in two passes. First, players with a preferred region for this
 * formation type take that slot if it is empty. Then the rest take the first empty slot of their
 * own role. Each placed player's region for the type becomes the absolute difference between the
 * team's region modifier and the slot index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Formation : MonoBehaviour {

  public enum Type { Attack, Defence, Kickoff }
  public Type type;

  public PlayerRole[] positions;//position on the line starting at left corner
  public PlayerBase[] players;//players occupying that position

  public int x = SoccerPitch.NumRegionsHorizontal;
  public int z = SoccerPitch.NumRegionsVertical;
  private int _defenders = 0;
  public int defenders{get{return _defenders;} private set{_defenders = value;}}
  private int _midfielders = 0;
  public int midfielders{get{return _midfielders;} private set{_midfielders = value;}}
  private int _attackers = 0;
  public int attackers{get{return _attackers;} private set{_attackers = value;}}
	
  void Awake(){
    // Roles other than the three outfield ones, such as goalkeeper, are not counted.
    for (int i = 0; i < positions.Length; i++) {
      switch (positions[i]) {
      case PlayerRole.Attacker:
        attackers++;
        break;
      case PlayerRole.Midfielder:
        midfielders++;
        break;
      case PlayerRole.Defender:
        defenders++;
        break;
      }
    }
  }

  public bool IsFormation(Type type, SoccerTeam team){
    // Matches on type and exact counts of the team's defenders, midfielders and attackers.
    return this.type == type && IsFormation(team.CountRole(PlayerRole.Defender), team.CountRole(PlayerRole.Midfielder), team.CountRole(PlayerRole.Attacker));
  }

  public bool IsFormation(int d, int m, int a){
    return d == this.defenders && m == this.midfielders && a == this.attackers;
  }

  #region preferred positions

  public void SetPlayerPositions(SoccerTeam team){
    if (team.Players () == null || team.Players().Count == 0) {
      return;
    }
    // A copy, so players can be removed from it while the team's own list is iterated.
    List<PlayerBase> playersLeft = new List<PlayerBase>(team.Players().ToArray());
    // Slots are rebuilt on every call; a preferred region must be a valid index into positions.
    players = new PlayerBase[positions.Length];
    for (int i = 0; i < team.Players().Count; i++) {
      var p = team.Players()[i];
      if (type == Type.Attack && p.properties.preferredAttackRegion >= 0) {
        if (players [p.properties.preferredAttackRegion] == null) {
          players [p.properties.preferredAttackRegion] = team.Players()[i];
          playersLeft.Remove (p);
          // Example: a region modifier of 5 and slot 2 give region 3; a modifier of 0 keeps the
          // slot index.
          p.properties.attackRegion = Mathf.Abs (team.regionModifier - p.properties.preferredAttackRegion);
        }
      }
      else if (type == Type.Defence && p.properties.preferredDefenceRegion >= 0) {
        if (players [p.properties.preferredDefenceRegion] == null) {
          players [p.properties.preferredDefenceRegion] = team.Players()[i];
          playersLeft.Remove (p);
          p.properties.defenceRegion = Mathf.Abs (team.regionModifier - p.properties.preferredDefenceRegion);
        }
      }
      else if (type == Type.Kickoff && p.properties.preferredKickoffRegion >= 0) {
        if (players [p.properties.preferredKickoffRegion] == null) {
          players [p.properties.preferredKickoffRegion] = team.Players()[i];
          playersLeft.Remove (p);
          p.properties.kickoffRegion = Mathf.Abs (team.regionModifier - p.properties.preferredKickoffRegion);
        }
      }
    }
    // A player with no empty slot of the same role stays unplaced and its region is not updated.
    for (int i = 0; i < playersLeft.Count; i++) {
      for (int j = 0; j < positions.Length; j++) {
        if (players [j] == null) {
          PlayerBase player = playersLeft [i];
          if (positions [j] == playersLeft [i].Role ()) {
            players [j] = player;
            if (this.type == Type.Attack) {
              player.properties.attackRegion = Mathf.Abs (team.regionModifier - j);
            }
            else if (this.type == Type.Defence) {
              player.properties.defenceRegion = Mathf.Abs (team.regionModifier - j);
            }
            else if (this.type == Type.Kickoff) {
              player.properties.kickoffRegion = Mathf.Abs (team.regionModifier - j);
            }
            break;
          }
        }
      }
    }
  }

  #endregion
}

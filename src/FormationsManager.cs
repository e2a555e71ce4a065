/*
 * Selects a team's attack, defence and kickoff formations, then has each assign the team's players
 * to slots. SetFormations searches the child formations for ones whose type and role counts match
 * the team. SetDeckFormations uses the presets stored on the team's deck. A singleton instance is
 * set on Awake, and a second copy logs an error.
 */
using UnityEngine;

public class FormationsManager : MonoBehaviour {

  public static FormationsManager instance;
  Formation[] formations;

  void Awake(){
    if (instance != null) {
      Debug.LogError("Singleton violation");
    }
    instance = this;

    formations = gameObject.GetComponentsInChildren<Formation>();
  }

  public void SetFormations(SoccerTeam team){
    // If several formations match a type, the last one wins. A type with no match keeps the team's
    // earlier value, which must not be null for the calls below.
    foreach (var f in formations) {
      if (f.IsFormation(Formation.Type.Attack, team)) {
        team.attackFormation = f;
      }
      else if (f.IsFormation(Formation.Type.Defence, team)) {
        team.defenceFormation = f;
      }
      else if (f.IsFormation(Formation.Type.Kickoff, team)) {
        team.kickoffFormation = f;
      }
    }

    // Defence, attack and kickoff are positioned in that order, each writing its own region field.
    team.defenceFormation.SetPlayerPositions(team);
    team.attackFormation.SetPlayerPositions(team);
    team.kickoffFormation.SetPlayerPositions(team);
  }

  public void SetDeckFormations(SoccerTeam team){
    team.attackFormation = team.deck.GetFormation(Formation.Type.Attack);
    team.defenceFormation = team.deck.GetFormation(Formation.Type.Defence);
    team.kickoffFormation = team.deck.GetFormation(Formation.Type.Kickoff);

    team.defenceFormation.SetPlayerPositions(team);
    team.attackFormation.SetPlayerPositions(team);
    team.kickoffFormation.SetPlayerPositions(team);
  }
}

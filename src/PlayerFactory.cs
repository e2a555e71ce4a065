/*
 * Turns the game object held by a PlayerProperties into a playing agent: it adds a GoalKeeper or
 * FieldPlayer component, initialises it and names the object after the player.
 */
using UnityEngine;

public class PlayerFactory
{
  public static PlayerBase CreatePlayer(PlayerProperties properties, SoccerTeam team)
    {
        // Players on a non-blue team get id plus 1000 so their identities don't clash with blue's;
        // for example, id 7 becomes 1007, while a blue player keeps 7.
        int identity = team.Color() == SoccerTeam.TeamColor.Blue ? properties.id : (properties.id+1000);
        switch (properties.role)
        {
            case PlayerRole.GoalKeeper:
                GoalKeeper goalKeeper = properties.gameObject.AddComponent<GoalKeeper>();
                goalKeeper.Init(identity, team,Vector3.forward, Vector3.zero,properties);
                goalKeeper.gameObject.name = properties.playerName;
                return goalKeeper;
            // Every role other than GoalKeeper becomes a FieldPlayer.
            default:
                FieldPlayer fieldPlayer = properties.gameObject.AddComponent<FieldPlayer>();
                fieldPlayer.Init(identity, team, Vector3.forward, Vector3.zero, properties);
                fieldPlayer.gameObject.name = properties.playerName;
                return fieldPlayer;
        }
    }

}

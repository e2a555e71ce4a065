/*
 * Makes the players' actions: runs, passes and defence instructions, as the design tools and the
 * AI ask for them, and actions loaded back from a saved sequence, by the class named in "type".
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerActionsFactory
{
    public static PlayerActionsFactory instance = new PlayerActionsFactory();

    public PlayerPath CreatePlayerPath(PlayerBase player, List<Vector3> positions)
    {
        PlayerPath playerPath = new PlayerPath();
        playerPath.player = player;
        playerPath.positions = positions.ToArray();
        return playerPath;
    }

    public PassMark CreatePassMark(PlayerBase sender, PlayerBase receiver, Vector3 startPosition, Vector3 endPosition)
    {
        PassMark passMark = new PassMark();
        // The player comes first: the positions are converted through his team's side.
        passMark.player = sender;
        passMark.receiver = receiver;
        passMark.startPosition = startPosition;
        passMark.endPosition = endPosition;
        return passMark;
    }

    public DefenceInstruction CreateDefenceInstruction(PlayerBase player, BetweenMark between, float f)
    {
        DefenceInstruction defenceInstruction = new DefenceInstruction();
        defenceInstruction.Set(player, between, f);
        return defenceInstruction;
    }

    public DefenceInstruction CreateDefenceInstruction(PlayerBase player, DefenceInstruction.Mode mode, PlayerBase player1, PlayerBase player2, float f)
    {
        DefenceInstruction defenceInstruction = new DefenceInstruction();
        defenceInstruction.Set(player, mode, player1, player2, f);
        return defenceInstruction;
    }

    public PlayerAction LoadDict(SoccerTeam team, Dictionary<string, object> dict)
    {
        System.Type type = System.Type.GetType(dict["type"].ToString());
        PlayerAction action = (PlayerAction)System.Activator.CreateInstance(type);
        action.LoadDict(team, dict);
        return action;
    }
}

/*
 * Logs messages about chosen players, found by id or passed in directly, prefixed with game time,
 * player id and name.
 */
using UnityEngine;

public class debug_con
{
	public static void print(int playerId, System.Object obj)
	{
		PlayerBase player = PitchBuilder.instance.pitch.GetPlayerFromID(playerId);
		if(player == null) 
		{
			Debug.LogWarning("Null player");
			return;
		}
		print(player, obj);
	}

	public static void print(PlayerBase player, System.Object obj)
	{
		if(player == null) return;
		// When playerToLog is set, only listed players pass. Otherwise only players whose team
		// colour matches teamToLog pass.
		if(SoccerPrm.instance.playerToLog != null? !SoccerPrm.instance.playerToLog.Contains(player.properties) : player.Team().Color() != SoccerPrm.instance.teamToLog) return;

		string str = Time.time + "  "+player.ID()+"."+ player.properties.playerName +" : " +  obj;
		if(SoccerPrm.instance.log_con) Debug.Log(str);
	}
}

/*
 * Base for planned player actions such as passes, paths and defensive placements. It carries the
 * acting player, completion flags and two events that renderers subscribe to. ToDict and LoadDict
 * round-trip the player by its ID, and ConvertPoint mirrors points for any team other than Blue.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

[System.Serializable]
public class PlayerAction
{
    public System.Action<PlayerAction> onValueChanged;
    public System.Action<PlayerAction> onClear;
    public PlayerBase player;
    public bool complete;
    bool cleared;
    public bool ignoreConvert;

    public PlayerAction() { }

    /// <summary>
    /// The cleared flag makes Clear raise onClear only once until Reset.
    /// </summary>
    public virtual void Clear()
    {
        if (cleared)
        {
            return;
        }
        cleared = true;
        if (onClear != null)
        {
            onClear(this);
        }
    }

    public virtual void SetComplete()
    {
        complete = true;
        if (onValueChanged != null)
        {
            onValueChanged(this);
        }
    }

    public virtual void CompleteDesign()
    {

    }

    public virtual Dictionary<string, object> ToDict()
    {
        return new Dictionary<string, object>
        {
            { "type", GetType().ToString() },
            { "playerProperties", player.properties.ToDict() }
        };
    }

    public virtual void LoadDict(SoccerTeam team, Dictionary<string, object> dict)
    {
        Dictionary<string, object> playerProperties = dict["playerProperties"] as Dictionary<string, object>;
        Dictionary<string, object> tempPlayerDict = playerProperties["player"] as Dictionary<string, object>;

        // The player is resolved by the ID nested under playerProperties.player.
        int playerID = int.Parse(tempPlayerDict["ID"].ToString());
        player = team.GetPlayerFromID(playerID);

        if (onValueChanged != null)
        {
            onValueChanged(this);
        }
    }

    public Vector3 ConvertPoint(Vector3 p)
    {
        // Other teams get x and z negated, a half turn about the vertical axis; for example,
        // (10,0,-4) becomes (-10,0,4).
        if (ignoreConvert || player.Team().Color() == SoccerTeam.TeamColor.Blue)
        {
            return p;
        }
        else
        {
            return new Vector3(-p.x, p.y, -p.z);
        }
    }

    public virtual void Reset()
    {
        complete = false;
        cleared = false;
    }
}

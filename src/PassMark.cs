/*
 * Records a pass: kicker, optional receiver, start and end points and an order index, serialised
 * to and from dictionaries. Points are kept in a stored frame and passed through ConvertPoint on
 * each read and write, so the same data serves either team. GetKick builds a fresh Kick from the
 * current receiver and end point. The receiver setter and LoadDict raise onValueChanged so
 * renderers redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using MiniJSON;

[System.Serializable]
public class PassMark : PlayerAction
{
    PlayerBase _receiver;
    public int order;

    private Vector3 _startPosition;
    private Vector3 _endPosition;

    public PassMark() : base()
    {
    }

    /// <summary>
    /// Takes the kick's points as they are, without ConvertPoint; FindBestSequence then sets
    /// ignoreConvert so reads return them unchanged.
    /// </summary>
    public PassMark(Kick kick, PlayerBase player)
    {
        _startPosition = kick.from;
        _endPosition = kick.target;
        this.player = player;
    }

    public PlayerBase receiver
    {
        get
        {
            return _receiver;
        }

        set
        {
            _receiver = value;
            if (onValueChanged != null)
            {
                onValueChanged(this);
            }
        }
    }

    public bool goalKick
    {
        get
        {
            return GetKick().goalKick;
        }
    }

    public Vector3 startPosition
    {
        get
        {
            return ConvertPoint(_startPosition);
        }

        // ConvertPoint negates x and z and is its own inverse, so the same call turns a world
        // point into the stored frame.
        set
        {
            _startPosition = ConvertPoint(value);
        }
    }

    public Vector3 endPosition
    {
        get
        {
            return ConvertPoint(_endPosition);
        }

        set
        {
            _endPosition = ConvertPoint(value);
        }
    }

    public Kick GetKick()
    {
        // Built anew on each call, so goalKick and the renderer's highKick reflect the current
        // receiver and end point.
        return new Kick(player, receiver, endPosition, player.properties.MaxPassForce());
    }

    public override Dictionary<string, object> ToDict()
    {
        Dictionary<string, object> dict = base.ToDict();
        if (receiver != null)
        {
            dict["receiverProperties"] = receiver.properties.ToDict();
        }
        // The getters are used, so the written positions have passed through ConvertPoint.
        dict["startPosition"] = startPosition;
        dict["endPosition"] = endPosition;
        dict["order"] = order;
        return dict;
    }

    public override void LoadDict(SoccerTeam team, Dictionary<string, object> dict)
    {
        base.LoadDict(team, dict);
        order = int.Parse(dict["order"].ToString());
        // The receiver is found by the ID nested under receiverProperties.player; with no such key
        // it is cleared.
        if (dict.ContainsKey("receiverProperties"))
        {
            Dictionary<string, object> receiverDict = dict["receiverProperties"] as Dictionary<string, object>;
            Dictionary<string, object> playerDict = receiverDict["player"] as Dictionary<string, object>;
            receiver = team.GetPlayerFromID( int.Parse(playerDict["ID"].ToString()));
        }
        else
        {
            receiver = null;
        }
        // Parsed values go straight into the backing fields, skipping ConvertPoint.
        _startPosition = V3.Parse(dict["startPosition"]);
        _endPosition = V3.Parse(dict["endPosition"]);
        if (onValueChanged != null)
        {
            onValueChanged(this);
        }
    }

    public float distance
    {
        get
        {
            return Vector3.Distance(startPosition, endPosition);
        }
    }

    public override string ToString()
    {
        return string.Format("[PassMark: from={0} position={1} to = {2} position={3}]", player.id, startPosition, receiver != null ? receiver.id : -1, endPosition);
    }
}

/*
 * Groups of teams whose main colours clash. Two teams of one group cannot both wear their main
 * colours, so the opponent switches to its secondary ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniformGroups : MonoBehaviour {

    [System.Serializable]
    public class Group {
        public List<TeamData> teams = new List<TeamData>();
    }

    public List<Group> groups = new List<Group>();

    public bool UseSecondaryColors(TeamData team1, TeamData team2) {
        foreach(Group group in groups) {
            if(group.teams.Contains(team1) && group.teams.Contains(team2)) {
                return true;
            }
        }
        return false;
    }
}

/*
 * The player of the game: the chosen team, kept in PlayerPrefs by name so it outlives a run, and
 * the competition it plays in. Restart forgets the team, so the title screen asks for one again.
 */
using UnityEngine;

public class User : MonoBehaviour {

    public static User instance;

    const string TEAM_KEY = "UserTeam";

    public Competition competition;
    public TeamData team;

    public bool isTeamSelected {
        get { return team != null; }
    }

    void Awake() {
        instance = this;
        Load();
    }

    public void SetTeam(TeamData team) {
        this.team = team;
        PlayerPrefs.SetString(TEAM_KEY, team.name);
    }

    public void Restart() {
        team = null;
        PlayerPrefs.DeleteKey(TEAM_KEY);
    }

    void Load() {
        if(!PlayerPrefs.HasKey(TEAM_KEY)) {
            return;
        }
        string teamName = PlayerPrefs.GetString(TEAM_KEY);
        foreach(TeamData t in competition.GetComponentsInChildren<TeamData>()) {
            if(t.name == teamName) {
                team = t;
            }
        }
    }
}

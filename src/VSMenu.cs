/*
 * Match preview. Show looks up the user's next match and fills in both teams' names and icons, and
 * OnPlayGame hands that match to GameController and hides the menu. CreateGame waits for
 * PitchBuilder to exist and builds the pitch with autostart off; at game over it records the
 * result in the competition and shows the end panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VSMenu : Menu {
   
    public Text teamName;
    public Text opponentTeamName;
    public Image teamIcon;
    public Image opponentTeamIcon;
    static readonly int VS = Animator.StringToHash("VS");

    public User user;

    GameData gameData;

    Competition competition
    {
        get
        {
            return user.competition;
        }
    }


    public override void Show() {
        base.Show();
        gameData = competition.GetNextMatch(user.team);

        teamIcon.sprite = user.team.icon;
        teamName.text = user.team.teamName;

        // With no next match, the opponent fields keep their previous values and gameData stays
        // null, so OnPlayGame does nothing.
        if(gameData == null) {
            Debug.Log("Null gamedata");
            return;
        }
        TeamData opponent = gameData.GetOpponent(user.team);
        Debug.Log(gameData.ToString());
        opponentTeamIcon.sprite = opponent.icon;
        opponentTeamName.text = opponent.teamName;
    }

    public void OnPlayGame() {
        if (gameData == null) {
            return;
        }
        GameController.instance.PlayGame(gameData, user);
        MenuManager.instance.HideLast();
    }

    public override int GetHash() {
        return VS;
    }

    IEnumerator CreateGame() {
        yield return new WaitUntil(()=> {
            return PitchBuilder.instance != null;
        });
        PitchBuilder.instance.autostart = false;
        PitchBuilder.instance.CreatePitch(gameData, user.team);
        PitchBuilder.instance.pitch.onGameOver += OnGameOver;
        MenuManager.instance.HideLast();
    }

    void OnGameOver(GameData gameData) {
        competition.GameOver(gameData);
        MenuManager.instance.ShowEndPanel(gameData, null);
    }
}

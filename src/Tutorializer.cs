/*
 * Runs the tutorial scene, which is loaded over the menus. While it is enabled the pitch is in a
 * tutorial: only the allowed triggers pass, and the AI team plays the playbook's tutorial
 * sequence. It starts its own practice match (the user's team, or the first team when none is
 * chosen, against the next one), hides the loading screen when the match is up, and the first goal
 * ends it: the title screen comes back and the scene unloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorializer : MonoBehaviour {

    public static bool active;

    public List<ControlTriggers.Trigger> allowedTriggers;
    public int sequence;

    void OnEnable() {
        active = true;
    }

    void OnDisable() {
        active = false;
    }

    public bool AllowTrigger(ControlTriggers.Trigger trigger) {
        return allowedTriggers.Contains(trigger);
    }

    public ActionSequence GetTutorialSequence(SoccerTeam team) {
        ActionSequence s = PlayBook.instance.LoadSequence(team, sequence);
        if (s == null) {
            return null;
        }
        // The playbook plays it as it is, so, as the playbook does with its own sequences, the
        // player who holds the ball first passes it to the one the sequence starts with.
        PlayerBase possessor = team.Pitch().Ball().PlayerPossession();
        PlayerBase startPossessionPlayer = team.GetPlayerFromID(s.StartPossessionId());
        if (possessor != null && possessor != startPossessionPlayer) {
            s.Insert(0, PlayerActionsFactory.instance.CreatePassMark(possessor, startPossessionPlayer, possessor.Pos(), startPossessionPlayer.Pos()));
        }
        return s;
    }

    IEnumerator Start() {
        yield return new WaitUntil(() => PitchBuilder.instance != null);
        PitchBuilder.instance.autostart = false;

        User user = User.instance;
        TeamData team = user.isTeamSelected ? user.team : user.competition.teams[0];
        TeamData opponent = user.competition.teams.Find(t => t != team);
        team.CreateMaterials(true);
        opponent.CreateMaterials(!GameController.instance.uniformGroups.UseSecondaryColors(team, opponent));

        PitchBuilder.instance.CreatePitch(new GameData(team, opponent), team);
        PitchBuilder.instance.pitch.onGoal += OnGoal;

        yield return new WaitForSeconds(0.3f);
        Loading.instance.Hide();
    }

    void OnGoal(SoccerTeam team) {
        PitchBuilder.instance.pitch.onGoal -= OnGoal;
        StartCoroutine(EndTutorial());
    }

    IEnumerator EndTutorial() {
        // The scorers celebrate before the tutorial closes. The wait is in real time, since the
        // keeper's restart may open a tactic break, which stops the game's time; closing the
        // tutorial lifts that pause.
        yield return new WaitForSecondsRealtime(3f);
        PitchBuilder.instance.pitch.SetPause(false);
        MenuManager.instance.Show(MenuManager.instance.titleScreen);
        SceneManager.UnloadSceneAsync("Tutorial");
    }
}

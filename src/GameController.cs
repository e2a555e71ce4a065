/*
 * Runs one tournament match from start to finish. PlayGame shows the loading screen and starts a
 * coroutine that loads the soccer scene additively. That coroutine waits for the pitch builder,
 * picks uniforms, raises onGameStart and builds the pitch. When the pitch reports game over, the
 * result goes to the user's competition and is saved. After a delay the end panel appears, and
 * AfterEndPanel unloads the scene and chooses the next menu from the user's rank and the
 * competition phase.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

public class GameController : MonoBehaviour {

  public static GameController instance;

  public static Action<GameData> onGameStart;

  User user;

  public UniformGroups uniformGroups;

  void Awake(){
    if (instance != null) {
      // Keeps the first controller; later copies destroy their own game object.
      Destroy(this.gameObject);
      return;
    }
    instance = this;
  }

  public void PlayGame(GameData gameData, User user){
    Loading.instance.Show();
    this.user = user;
    StartCoroutine(CreateGame(gameData));
  }

  IEnumerator CreateGame(GameData gameData){

    yield return new WaitForSeconds(1f);

    SceneManager.LoadScene("soccer", LoadSceneMode.Additive);
    // The additive load finishes on a later frame, so this waits for the scene's PitchBuilder to
    // register.
    yield return new WaitUntil(() => PitchBuilder.instance != null);

    // Autostart is turned off so the pitch is built only with this match's data below.
    PitchBuilder.instance.autostart = false;

    bool useSecondaryUniform = uniformGroups.UseSecondaryColors(gameData.teams[0], gameData.teams[1]);

    // The user's team always uses primary colours; the opponent switches to secondary when the
    // uniform groups say the two clash.
    user.team.CreateMaterials(true);
    gameData.GetOpponent(user.team).CreateMaterials(!useSecondaryUniform);

    if (onGameStart != null) {
      onGameStart(gameData);
    }

    PitchBuilder.instance.CreatePitch(gameData, user.team);

    // Subscribed after CreatePitch, since the pitch exists only from then on.
    PitchBuilder.instance.pitch.onGameOver += OnGameOver;

    yield return new WaitForSeconds(0.3f);

    Loading.instance.Hide();
  }

  void OnGameOver(GameData gameData){
    user.competition.GameOver(gameData);
    user.competition.Save();
    StartCoroutine(ShowEndGamePanelAfterDelay(gameData));
  }

  IEnumerator ShowEndGamePanelAfterDelay(GameData gameData){
    // A game that ended on time waits 3 seconds before the end panel; any other ending waits 1
    // second.
    if (gameData.gameOverTime) {
      yield return new WaitForSeconds(3f);
    }
    else{
      yield return new WaitForSeconds(1f);
    }

    MenuManager.instance.ShowEndPanel(gameData, AfterEndPanel);
  }

  public void AfterEndPanel(GameData gameData){
    SceneManager.UnloadSceneAsync("soccer");
    Competition.Rank rank = user.competition.GetRank(user.team);
    // Before the competition ends, group stage returns to the main menu and later stages go to the
    // qualified menu.
    if (rank == Competition.Rank.CompetitionNotOver) {
      if (user.competition.phase == Competition.Phase.Groups) {
        MenuManager.instance.Show(MenuManager.instance.mainMenu);
      }
      else {
        MenuManager.instance.Show(MenuManager.instance.qualifiedMenu);
      }
    }
    else {
      switch (user.competition.phase) {
      case Competition.Phase.Groups:
        MenuManager.instance.Show(MenuManager.instance.notQualifiedMenu);
        break;
      case Competition.Phase.Over:
      // After the knockouts, ranks one to three lead to the winning menu and every other rank to
      // the not-qualified menu.
      case Competition.Phase.Knockout:
        switch (rank) {
        case Competition.Rank.First:
        case Competition.Rank.Second:
        case Competition.Rank.Third:
          MenuManager.instance.Show(MenuManager.instance.youWonMenu);
          break;
        default:
          MenuManager.instance.Show(MenuManager.instance.notQualifiedMenu);
          break;
        }
        break;
      default:
        throw new Exception("After End Panel - not a valid state");
      }
    }
  }
}

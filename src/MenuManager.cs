/*
 * Shows one menu at a time. Show hides the menu on screen, shows the new one and sets its hash on
 * the animator; Hide only forgets a menu (menus call it from their own Hide, so it never calls
 * theirs); HideLast hides the menu on screen without showing another. ShowEndPanel shows a
 * match's result until its continue button hands the game data to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

    public static MenuManager instance;

    public Animator animator;

    public TitleScreen titleScreen;
    public TeamSelect teamSelect;
    public Menu mainMenu;
    public TrainMenu trainMenu;
    public QualifiedMenu qualifiedMenu;
    public NotQualifiedMenu notQualifiedMenu;
    public YouWonMenu youWonMenu;
    public PausePopup pausePopup;
    public RestartConfirmPopup restartConfirmPopup;

    public GameObject endPanel;
    public Text endPanelText;

    public int popupsCount;

    List<Menu> menus = new List<Menu>();

    GameData endGameData;
    System.Action<GameData> onEndPanelDone;

    void Awake() {
        instance = this;
    }

    void Start() {
        Show(titleScreen);
    }

    public void Show(Menu menu) {
        HideLast();
        menus.Add(menu);
        menu.Show();
        animator.SetBool(menu.GetHash(), true);
    }

    public void Hide(Menu menu) {
        menus.Remove(menu);
        animator.SetBool(menu.GetHash(), false);
    }

    public void HideLast() {
        if(menus.Count == 0) {
            return;
        }
        Menu menu = menus[menus.Count - 1];
        Hide(menu);
        menu.Hide();
    }

    public void ShowEndPanel(GameData gameData, System.Action<GameData> onDone) {
        endGameData = gameData;
        onEndPanelDone = onDone;
        string result = gameData.winner != null ? gameData.winner.teamName + " wins" : "Draw";
        endPanelText.text = gameData.teams[0].teamName + " " + gameData.goals[0] + " - " +
            gameData.goals[1] + " " + gameData.teams[1].teamName + "\n" + result;
        endPanel.SetActive(true);
    }

    public void OnEndPanelContinue() {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        endPanel.SetActive(false);
        if(onEndPanelDone != null) {
            onEndPanelDone(endGameData);
        }
    }
}

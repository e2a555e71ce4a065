/*
 * Title menu. Play opens the main menu once a team is chosen and team selection otherwise;
 * Tutorial shows the loading screen, waits a second, hides the current menu and loads the tutorial
 * scene additively.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : Menu {
    public static readonly int HASH = Animator.StringToHash("Title");
    public User user;

    public void OnPlay() {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        if(user.isTeamSelected) {
            MenuManager.instance.Show(MenuManager.instance.mainMenu);
        } else {
            MenuManager.instance.Show(MenuManager.instance.teamSelect);
        }
    }

    public void OnTutorial() {
        StartCoroutine(StartTutorial());
    }

    IEnumerator StartTutorial() {
        Loading.instance.Show();
        yield return new WaitForSeconds(1);
        MenuManager.instance.HideLast();
        SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);

    }

    public override int GetHash() {
        return HASH;
    }

    void Start() {
        // Menu music starts once, when this object first starts.
        AudioManager.instance.Play(AudioManager.AudioEvent.MenuMusic);
    }
}

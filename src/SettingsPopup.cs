/*
 * Settings popup with a league restart, which goes through the restart confirmation, and a
 * tutorial launch; opening and closing it raise and lower MenuManager's popup count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsPopup : MonoBehaviour {
   
    public User user;

    public void OnRestartLeague() {
        // Closed first so the count drops before the confirmation raises it; PopupDone reopens
        // this popup on Cancel.
        OnClose();
        MenuManager.instance.restartConfirmPopup.Show(user, PopupDone);
    }

    public void OnPlayTutorial() {
        StartCoroutine(StartTutorial());
    }

    IEnumerator StartTutorial() {
        Loading.instance.Show();
        // One-second pause after the loading screen appears, before the tutorial scene is added to
        // the current one.
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);

        MenuManager.instance.HideLast();
        OnClose();
    }

    public void OnClose() {
        gameObject.SetActive(false);
        MenuManager.instance.popupsCount--;
    }

    public void Show() {
        MenuManager.instance.popupsCount++;
        gameObject.SetActive(true);
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            OnClose();
        }
    }

    void PopupDone(RestartConfirmPopup.Result result) {
        if(result == RestartConfirmPopup.Result.Restart) {
            user.competition.Restart();
            MenuManager.instance.Show(MenuManager.instance.titleScreen);
        } else {
            Show();
        }
    }
}

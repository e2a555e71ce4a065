/*
 * Pause dialog that reports Continue or Quit through onDone; choosing quit goes through a
 * confirmation popup, and that popup's Continue answer reopens this pause dialog.
 */
using UnityEngine;

public class PausePopup : Menu {
    
    public enum Result {
        Continue,
        Quit,
    }

    public System.Action<Result> onDone;
    public QuitConfirm quitConfirmPopup;

    public override void Show() {
        base.Show();
        gameObject.SetActive(true);
        AudioManager.instance.Play(AudioManager.AudioEvent.StopMusic);
        AudioManager.instance.Play(AudioManager.AudioEvent.AtmosBreak);
    }
    public override void Hide() {
        gameObject.SetActive(false);
        quitConfirmPopup.Hide();
    }

    public void OnContinue() {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        Hide();
        if(onDone != null) {
            onDone.Invoke(Result.Continue);
        }
    }

    public void OnQuit() {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        Hide();
        // The pause dialog is hidden while the confirmation is up; calling Show on Continue brings
        // it back and replays its stop-music and break-atmosphere audio events.
        quitConfirmPopup.Show((result) 
        => {
            if(result == QuitConfirm.Result.Continue) {
                Show();
            } else if(result == QuitConfirm.Result.Quit && onDone != null) {
                onDone.Invoke(Result.Quit);
            }
        });
    }
}

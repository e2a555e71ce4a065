/*
 * Pause button flow: OnClick pauses the pitch and opens the pause popup, and the popup's result
 * either resumes play or quits the match.
 */
using UnityEngine;

public class Restarter : MonoBehaviour
{
    public void OnClick()
    {
        Debug.Log("Pause");
        PitchBuilder.instance.pitch.SetPause(true);
        MenuManager.instance.pausePopup.onDone += AfterPauseMenu;
        MenuManager.instance.Show(MenuManager.instance.pausePopup);
    }

    private void AfterPauseMenu(PausePopup.Result result)
    {
        // Unsubscribes first, so each pause adds exactly one handler and a later popup won't run
        // this twice.
        MenuManager.instance.pausePopup.onDone -= AfterPauseMenu;
        if (result == PausePopup.Result.Continue)
        {
            OnContinue();
        }
        if (result == PausePopup.Result.Quit)
        {
            OnQuit();
        }
    }

    public void OnQuit()
    {
        // Restores normal time, then records a technical loss for the blue deck's team.
        Time.timeScale = 1;
        PitchBuilder.instance.pitch.TechnicalLose(PitchBuilder.instance.blueDeck.teamData);
    }

    public void OnContinue()
    {
        PitchBuilder.instance.pitch.SetPause(false);
    }

}

/*
 * Confirms leaving: Show stores the callback and swaps music for an atmosphere sound, and each
 * button clicks, hides the dialog, then reports the choice.
 */
using System;
using UnityEngine;

public class QuitConfirm : MonoBehaviour
{
    public enum Result { Continue, Quit }

    private Action<Result> onDone;

    public void Show(Action<Result> onDone)
    {
        gameObject.SetActive(true);
        this.onDone = onDone;
        AudioManager.instance.Play(AudioManager.AudioEvent.StopMusic);
        AudioManager.instance.Play(AudioManager.AudioEvent.AtmosBreak);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnContinue()
    {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        // Hiding before the callback lets it call Show again without the dialog being hidden
        // afterward.
        Hide();
        onDone?.Invoke(Result.Continue);
    }

    public void OnQuit()
    {
        AudioManager.instance.Play(AudioManager.AudioEvent.ButtonClick);
        Hide();
        onDone.Invoke(Result.Quit);
    }
}

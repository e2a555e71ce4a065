/*
 * Holds the global button-trigger state as a singleton shared by the UI and gameplay. Only one
 * trigger is pending at a time, because setting a trigger clears all the others. Sprint is a hold
 * trigger, set on press and cleared on release. The others are tap triggers, set on release and
 * valid for 1.5 seconds. A separate list tracks which buttons are physically held.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlTriggers {

    public static ControlTriggers instance = new ControlTriggers();

    const float triggerOnTime = 1.5f;

    public enum Trigger { None, Pass, Kick, Dribble, Tackle, Switch, Sprint, Special, Hold, Whistle, Smart }

    private Dictionary<Trigger, float> triggers = new Dictionary<Trigger, float>();
    private List<Trigger> down = new List<Trigger>();

    /// <summary>
    /// Only Sprint is set on press and cleared on release; every other trigger fires on release.
    /// </summary>
    public bool TriggerResetOnUp(Trigger trigger) {
        switch (trigger) {
            case Trigger.Sprint:
                return true;
            default:
                return false;
        }
    }

    public bool IsTapTrigger(Trigger trigger) {
        return !TriggerResetOnUp(trigger);
    }

    /// <summary>
    /// Reads and consumes the trigger, so one tap is acted on once.
    /// </summary>
    public bool GetTrigger(Trigger trigger) {
        if (!LookAtTrigger(trigger)) {
            return false;
        }
        ResetTrigger(trigger);
        return true;
    }

    public bool LookAtTrigger(Trigger trigger) {
        if (!triggers.ContainsKey(trigger)) {
            return false;
        }
        if (IsTapTrigger(trigger)) {
            // Tap triggers expire: one set at time 10 reads true until 11.5 and false afterwards,
            // though the entry stays until reset.
            if (Time.time - triggers[trigger] > triggerOnTime) {
                return false;
            }
        }
        return true;
    }

    public void SetTrigger(Trigger trigger) {
        // In a tutorial, triggers the tutorializer does not allow are dropped before anything else
        // is cleared.
        if (PitchBuilder.instance.pitch.InTutorial()) {
            if (!PitchBuilder.instance.tutorializer.AllowTrigger(trigger)) {
                return;
            }
        }
        ResetAll();
        triggers[trigger] = Time.time;
    }

    public void ResetTrigger(Trigger trigger) {
        triggers.Remove(trigger);
    }

    public void ResetAll() {
        triggers.Clear();
    }

    public void OnDown(Trigger trigger) {
        if (!down.Contains(trigger)) {
            down.Add(trigger);
        }
        if (TriggerResetOnUp(trigger)) {
            SetTrigger(trigger);
        }
    }

    public void OnUp(Trigger trigger) {
        down.Remove(trigger);
        if (TriggerResetOnUp(trigger)) {
            ResetTrigger(trigger);
        }
        else {
            SetTrigger(trigger);
        }
    }

    public bool IsDown(Trigger trigger) {
        return down.Contains(trigger);
    }

}

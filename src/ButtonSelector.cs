/*
 * Relays drawer presses and releases to the shared ControlTriggers instance, so the drawer feeds
 * the same trigger state that gameplay reads. Each frame it looks for the human-controlled team,
 * checking blue before red, and falls back to the None state when neither team is human.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelector : MonoBehaviour {

  public enum State { None, Attack, Defence }
  State state;
  public ButtonDrawer drawer;
  public PitchBuilder pitchBuilder;

  public List<ControlTriggers.Trigger> attackActions;
  public List<ControlTriggers.Trigger> defenceActions;

  void Start(){
    drawer.onDown += OnDown;
    drawer.onUp += OnUp;
  }

  void OnDown(ControlTriggers.Trigger trigger){
    ControlTriggers.instance.OnDown(trigger);
  }

  void OnUp(ControlTriggers.Trigger trigger){
    ControlTriggers.instance.OnUp(trigger);
  }

  void SetState(State state){
    // Setting the state it already has does nothing, so callers may call this every frame.
    if (this.state == state) {
      return;
    }
    this.state = state;
  }
	
  void Update() {
    SoccerTeam soccerTeam = null;
    if (pitchBuilder.pitch.BlueTeam().GetControlType() == ControlType.Human) {
      soccerTeam = pitchBuilder.pitch.BlueTeam();
    }
    else if (pitchBuilder.pitch.RedTeam().GetControlType() == ControlType.Human) {
      soccerTeam = pitchBuilder.pitch.RedTeam();
    }
    // A human team found here leaves the state as it is.
    if (soccerTeam == null) {
      SetState(State.None);
      return;
    }
  }

}

/*
 * The drawer of control buttons. Each ButtonDrawerButton is set up with the trigger listed beside
 * it, and its presses and releases are passed on as onDown and onUp with that trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonDrawer : MonoBehaviour {

  public List<ButtonDrawerButton> buttons;
  public List<ControlTriggers.Trigger> triggers;
  public Action<ControlTriggers.Trigger> onDown;
  public Action<ControlTriggers.Trigger> onUp;

  void Awake(){
    for (int i = 0; i < buttons.Count; i++) {
      buttons[i].SetButton(triggers[i], OnDown, OnUp);
    }
  }

  void OnDown(ButtonDrawerButton button){
    if (onDown != null) {
      onDown(button.trigger);
    }
  }

  void OnUp(ButtonDrawerButton button){
    if (onUp != null) {
      onUp(button.trigger);
    }
  }

}

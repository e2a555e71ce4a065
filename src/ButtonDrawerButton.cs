/*
 * A UI button tied to one control trigger. SetButton stores the trigger and the down and up
 * callbacks. OnDown and OnUp pass the button itself to those callbacks. Each frame the image turns
 * yellow while ControlTriggers reports the trigger as active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonDrawerButton : MonoBehaviour {

  public Button button;
  public Text text;
  public Image image;
  public Action<ButtonDrawerButton> onDown;
  public Action<ButtonDrawerButton> onUp;
  public ControlTriggers.Trigger trigger;

  public void SetButton(ControlTriggers.Trigger trigger, Action<ButtonDrawerButton> onDown, Action<ButtonDrawerButton> onUp){
    this.trigger = trigger;
    this.onDown = onDown;
    this.onUp = onUp;

    if(text != null){
      if (trigger != ControlTriggers.Trigger.None) {
        text.text = trigger.ToString().ToUpper();
      }
      else{
        // A None trigger shows an empty label rather than the word "NONE".
        text.text = string.Empty;
      }
    }
  }

  public void OnDown(){
    if (onDown != null) {
      onDown(this);
    }
  }

  public void OnUp(){
    if (onUp != null) {
      onUp(this);
    }
  }

  void Update(){
    image.color = ControlTriggers.instance.LookAtTrigger(trigger) ? Color.yellow : Color.white;
  }

}

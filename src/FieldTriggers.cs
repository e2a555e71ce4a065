/*
 * Turns pointer events on a UI layer into points on the pitch and passes them to optional
 * callbacks for down, click, drag and release. Each screen position is cast as a camera ray onto a
 * horizontal plane through the playing area's centre. A miss returns a max-value vector, and those
 * events are dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class FieldTriggers : EventTrigger {

  public Action<Vector3> onDown;
  public Action<Vector3> onClick;
  public Action<Vector3> onDrag;
  public Action<Vector3> onRelease;

  Plane plane;

  public override void OnPointerDown (PointerEventData eventData){
    // Down and click use the press position; drag and release use the pointer's current position.
    Vector3 point = ScreenToWorld(eventData.pressPosition);
    // A max-value x marks a ray that missed the pitch plane.
    if (point.x == float.MaxValue) {
      return;
    }

    if (onDown != null) {
      onDown(point);
    }
  }
	
  public override void OnPointerClick (PointerEventData data){
    Vector3 point = ScreenToWorld(data.pressPosition);
    if (point.x == float.MaxValue) {
      return;
    }

    if (onClick != null) {
      onClick(point);
    }
  }
	
  public override void OnDrag (PointerEventData eventData){
    Vector3 point = ScreenToWorld(eventData.position);
    if (point.x == float.MaxValue) {
      return;
    }

    if (onDrag != null) {
      onDrag(point);
    }
  }
	
  public override void OnPointerUp (PointerEventData eventData){
    Vector3 point = ScreenToWorld(eventData.position);
    if (point.x == float.MaxValue) {
      return;
    }

    if (onRelease != null) {
      onRelease(point);
    }
  }

  Vector3 ScreenToWorld(Vector3 position){
    // Rebuilt on every call so the plane follows the current playing area centre.
    plane = new Plane(Vector3.up, PitchBuilder.instance.pitch.PlayingArea().Center ());
    Debug.DrawLine(plane.normal, PitchBuilder.instance.pitch.PlayingArea().Center ());
    Ray ray = PitchBuilder.instance.cam.ScreenPointToRay(position);
    float dist;
    if (plane.Raycast(ray, out dist)) {
      return ray.GetPoint(dist);
    }
    return Vector3.one * float.MaxValue;
  }
}

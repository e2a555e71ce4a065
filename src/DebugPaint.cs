/*
 * Keeps a named set of world points, exposed through a static instance set on Awake, and draws
 * each as a radius-10 sphere gizmo in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugPaint : MonoBehaviour {

  public static DebugPaint instance;
  public Dictionary<string, Vector3> points;

	// Use this for initialization
	void Awake () {
    instance = this;
    points = new Dictionary<string, Vector3>();	
  }

  void OnDrawGizmos(){
    if (points == null) {
      return;
    }
    foreach (var point in points.Values) {
      Gizmos.DrawSphere(point, 10f);
    }
  }
}

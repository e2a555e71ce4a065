/*
 * Provides editor gizmos for curve control points and a helper that turns a polyline into a denser
 * smooth one. SmoothLine builds one animation curve per axis, keyed by point index, and flattens
 * the tangents at each key. It then samples extra points between neighbours in proportion to their
 * distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurvedLinePoint : MonoBehaviour {

  [HideInInspector] public bool showGizmo = true;
  [HideInInspector] public float gizmoSize = .1f;
  [HideInInspector] public Color gizmoColor = new Color(1, 0, 0, .5f);

  void OnDrawGizmos () {
    if (showGizmo) {
      Gizmos.color = gizmoColor;
      Gizmos.DrawSphere(transform.position, gizmoSize);
    }
  }

  void OnDrawGizmosSelected(){
    // Expects a parent; selecting a point refreshes the parent's curve renderer if it has one.
    CurvedLineRenderer clr = transform.parent.GetComponent<CurvedLineRenderer>();
    if (clr != null) {
      clr.Update();
    }
  }
}

public class LineSmoother : MonoBehaviour {

  public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize){
    AnimationCurve curveX = new AnimationCurve();
    AnimationCurve curveY = new AnimationCurve();
    AnimationCurve curveZ = new AnimationCurve();
    Keyframe[] keysX = new Keyframe[inputPoints.Length];
    Keyframe[] keysY = new Keyframe[inputPoints.Length];
    Keyframe[] keysZ = new Keyframe[inputPoints.Length];
    for (int i = 0; i < inputPoints.Length; i++) {
      // Keyframe time is the point index, so time i+0.5 lies halfway between points i and i+1.
      keysX[i] = new Keyframe(i, inputPoints[i].x);
      keysY[i] = new Keyframe(i, inputPoints[i].y);
      keysZ[i] = new Keyframe(i, inputPoints[i].z);
    }
    curveX.keys = keysX;
    curveY.keys = keysY;
    curveZ.keys = keysZ;
    //Smooth all points
    for (int i = 0; i < inputPoints.Length; i++) {
      // A weight of 0 gives each key a tangent averaged from its neighbours, smoothing the curve
      // through the points.
      curveX.SmoothTangents(i, 0);
      curveY.SmoothTangents(i, 0);
      curveZ.SmoothTangents(i, 0);
    }

    List<Vector3> outputPoints = new List<Vector3>();
    for(int i = 0; i < inputPoints.Length; i++){
      outputPoints.Add(inputPoints[i]);
      if (i + 1 < inputPoints.Length) {
        float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);
        // Example: a distance of 1 and a segment size of 0.25 give segCount 4, adding points at
        // times i+0.25, i+0.5 and i+0.75. Gaps shorter than two segments add nothing.
        int segCount = (int)(distance/segmentSize);
        for (int j = 1; j < segCount; j++) {
          float curveTimeInBetween = (float)j / segCount + i;
          Vector3 curvePos = new Vector3(curveX.Evaluate(curveTimeInBetween), curveY.Evaluate(curveTimeInBetween), curveZ.Evaluate(curveTimeInBetween));
          outputPoints.Add(curvePos);
        }
      }
    }

    return outputPoints.ToArray();
  }
}

/*
 * Moves an orthographic camera toward the ball and eases its size between a zoomed play view, a
 * full-pitch view and a close celebration view. The start coroutine subscribes to both teams'
 * celebration events, which switch the target to the scorer. OnPreRender computes the target each
 * frame and lerps position and size toward it using real time. OnDestroy removes the same
 * subscriptions.
 */
using UnityEngine;
using System.Collections;

public class CameraFollowBall : MonoBehaviour {

  public PitchBuilder pitchBuilder;
  private SoccerPitch pitch{
    get{
      if (pitchBuilder == null) {
        return null;
      }
      else{
        return pitchBuilder.pitch;
      }
    }
  }
  public bool follow;
  public Camera cam;
  public Vector3 bottomLeft;
  public Vector3 topRight;
  public Vector3 offset;

  public bool atTarget = false;
  public bool tutorial = false;

  public float fullViewSize = 40f;
  public float zoomViewSize = 27f;
  public float celebrateViewSize = 15f;

  float springiness = 3f;

  SoccerTeam celebrateTeam;

  /// <summary>
  /// Start runs as a coroutine so it can wait for the pitch and its teams to exist before
  /// subscribing.
  /// </summary>
  IEnumerator Start(){
    yield return new WaitUntil(() => pitch != null);
    yield return new WaitUntil(() => pitch.BlueTeam() != null);
    if (pitch.BlueTeam () != null) {
      pitch.BlueTeam ().onCelebrate += OnCelebrate;
      pitch.BlueTeam ().onCelebrateOver += OnCelebrateOver;
    }
    if (pitch.RedTeam () != null) {
      pitch.RedTeam ().onCelebrate += OnCelebrate;
      pitch.RedTeam ().onCelebrateOver += OnCelebrateOver;
    }
  }

  /// <summary>
  /// Unscaled time of the previous render, so easing keeps running when the time scale is zero.
  /// </summary>
  float last = 0f;

  void OnPreRender(){

    if (pitch == null) {
      return;
    }

    // Measured before the follow check so the first step after follow turns on uses one frame's
    // delta, not the whole time it was off.
    float deltaTime = Time.unscaledTime - last;
    last = Time.unscaledTime;
    if (!follow) {
      return;
    }

    if (pitchBuilder.pitch.Ball () == null) {
      return;
    }
    Vector3 target = pitchBuilder.pitch.Ball().position;

    float viewSize = zoomViewSize;
    // While a team celebrates, the camera closes in on its last kicker; with no kicker it stays on
    // the ball at zoom size.
    if (celebrateTeam != null) {
      if (celebrateTeam.LastPlayerToKick () != null) {
        target = celebrateTeam.LastPlayerToKick().Pos();
        viewSize = celebrateViewSize;
      }
    }

    // Design mode, the keeper holding the ball, the first second of normal time, pause and game
    // over all show the whole pitch at the offset.
    if(pitch.inDesignMode() || pitch.GoalKeeperHasBall () || (!pitch.extraTime && !pitch.inGoldenGoalMode && pitch.timer.secsElapsed < 1f) || pitch.Paused () || pitch.isGameOver){
      target = offset;
      // The blend factor is springiness times delta; at 3 and 0.016 s each frame covers about 4.8%
      // of the remaining gap, so motion slows as it nears the target.
      cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, fullViewSize, springiness * deltaTime);
    }
    else{
      cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, viewSize, springiness * deltaTime);
      target.y = 0f;
      target += offset;
      // Clamped to the bottomLeft–topRight box on x and z, so the view never drifts past the pitch
      // edges.
      target = new Vector3(Mathf.Clamp(target.x, bottomLeft.x, topRight.x), target.y, Mathf.Clamp(target.z, bottomLeft.z, topRight.z));
    }
    if (!tutorial) {
      // In tutorial mode only the size eases, and position stays under other control.
      transform.position = Vector3.Lerp(transform.position, target, springiness * deltaTime);
    }
    // True within 0.1 units of the target, which is computed even when tutorial mode blocks the
    // move.
    atTarget = (transform.position - target).magnitude < 0.1f;

  }

  void OnCelebrate(SoccerTeam team){
    celebrateTeam = team;
  }

  void OnCelebrateOver(SoccerTeam team){
    celebrateTeam = null;
  }

  void OnDestroy(){
    if (pitch == null) {
      return;
    }
    if (pitch.BlueTeam () != null) {
      pitch.BlueTeam ().onCelebrate -= OnCelebrate;
      pitch.BlueTeam ().onCelebrateOver -= OnCelebrateOver;
    }
    if (pitch.RedTeam () != null) {
      pitch.RedTeam ().onCelebrate -= OnCelebrate;
      pitch.RedTeam ().onCelebrateOver -= OnCelebrateOver;
    }
  }
}

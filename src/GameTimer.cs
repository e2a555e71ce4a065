/*
 * Counts down match time in seconds for a pitch, using scaled frame time only while the game is on
 * and not paused. It fires onTimeUp once, on the frame the count reaches zero.
 */
using System;
using UnityEngine;

public class GameTimer {

	public Action onTimeUp;
	SoccerPitch pitch;
	public float secsLeft;
	float secsTotal;

	public GameTimer(SoccerPitch pitch, float secs){
    this.pitch = pitch;
    secsTotal = secsLeft = secs;
	}

  public float secsElapsed{
    get{
      return secsTotal - secsLeft;
    }
  }

  public TimeSpan span{
    get{
      // A tick is 100 ns, 10,000,000 per second, so 90.5 s left gives 905,000,000 ticks.
      return new TimeSpan((long)(10000000f * secsLeft));
    }
  }

	public bool timesUp{
		get{
			return secsLeft <= 0f;
		}
	}

  public void TechnicalStop(){
    // Ends the clock without firing onTimeUp.
    secsLeft = 0f;
  }

	public void DoUpdate(){
		if (secsLeft > 0f && pitch.GameOn() && !pitch.Paused()) {
			secsLeft -= Time.deltaTime;
			// Clamping to zero stops the remaining time going negative and makes the equality
			// check below exact.
			secsLeft = Mathf.Max (secsLeft, 0f);
			if (secsLeft == 0f && onTimeUp != null) {
				onTimeUp ();
			}
		}
	}
}

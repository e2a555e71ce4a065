/*
 * Moves a bobbing marker over one blue-team player just before the camera renders. While the play
 * maker is active, the marker follows the player in possession. Otherwise it follows blue's ball
 * holder when blue is in control, or else the blue player closest to the ball. It is hidden when
 * there is no pitch, when the game is off, or when no suitable player exists.
 */
using UnityEngine;

public class PlayerMarker : MonoBehaviour {

    public SpriteRenderer spriteRenderer;

    public Transform target;

    public AttackPlayMaker playMaker;

    Vector3 offset
    {
        get
        {
            // The marker bobs at 7.5 units plus a sine of unscaled time, so it ranges from 6.5 to
            // 8.5. It keeps moving even when Time.timeScale is zero.
            return new Vector3(0, 7.5f+Mathf.Sin(Time.unscaledTime*5), 0);
        }
    }

    SoccerTeam team
    {
        get
        {
            if (PitchBuilder.instance.pitch == null)
            {
                return null;
            }
            return PitchBuilder.instance.pitch.BlueTeam();
        }
    }
    
    Ball ball
    {
        get
        {
            if (PitchBuilder.instance.pitch == null)
            {
                return null;
            }
            return PitchBuilder.instance.pitch.Ball();
        }
    }
	
	/// <summary>
	/// Unity calls OnPreRender only on components attached to a camera, so this script must sit on
	/// one.
	/// </summary>
	void OnPreRender () {
        if (ball == null)
        {
            Hide();
            return;
        }
        if (!PitchBuilder.instance.pitch.GameOn())
        {
            Hide();
            return;
        }
        Show();
        // While the play maker is active, a missing possessor hides the marker instead of falling
        // back to the ball-based rules below.
        if (playMaker.state != AttackPlayMaker.State.Off)
        {
            if (playMaker.playerInPossession != null)
            {
                target.position = playMaker.playerInPossession.Pos() + offset;
            }
            else
            {
                Hide();
            }
        } else if (team.InControl())
        {
            target.position = ball.PlayerPossession().Pos() + offset;
        }
        else if (team.PlayerClosestToBall() == null)
        {
            Hide();
        }
        else
        {
            target.position = team.PlayerClosestToBall().Pos() + offset;
        }
    }

    void Hide()
    {
        spriteRenderer.enabled = false;
    }

    void Show()
    {
        spriteRenderer.enabled = true;
    }
}

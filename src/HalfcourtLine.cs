/*
 * Draws the halfway line from the bottom centre to the top centre of the playing area, shifted 1
 * along z.
 */
using UnityEngine;

public class HalfcourtLine : MonoBehaviour
{
    public LineRenderer line;

    public void Do(SoccerPitch pitch)
    {
        line.SetPosition(0, pitch.PlayingArea().BottomCenter() + new Vector3(0, 0, 1));
        line.SetPosition(1, pitch.PlayingArea().TopCenter() + new Vector3(0, 0, 1));
    }
}

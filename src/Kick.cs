/*
 * Describes one kick: sender, intended receiver, start point, aimed target, power, and flags for
 * dribble, loft, safety and pursuit. The four-argument constructor clamps the target to the pitch
 * and decides from distance whether the kick is lofted. PlayerBase.Kick checks dribble, then
 * goalKick, then highKick to pick the kick type. It may move target to add inaccuracy. Because
 * distance and direction are computed from target on each read, they follow that change.
 */
using UnityEngine;

public class Kick
{
    public PlayerBase sender;

    public PlayerBase receiver;

    public Vector3 from;
    /// <summary>
    /// Posición hacia la que el jugador cree que va la bola.
    /// NO siempre es donde la bola va a terminar en realidad.
    /// </summary>
    public Vector3 target;

    /// <summary>
    /// Intensidad con la que se le da un pase.
    /// </summary>
    public float power;

    public float time;

    /// <summary>
    /// Esto se usa en aquellos casos en los que está defendiendo pero el rival está lejos,
    /// así que no trata de ganar la bola, sólo la patea lejos de ser posible.
    /// Pase de zona
    /// </summary>
    public bool safe;

    public bool forcePursuit;

    public bool dribble;

    public bool highKick;

    public Kick()
    {
        // Creation time; estOverTime adds estTime to it.
        time = Time.time;
    }

    public Kick(PlayerBase sender, PlayerBase receiver, Vector3 target, float power)
    {
        this.sender = sender;
        this.receiver = receiver;
        // The stored target is kept inside the playing area.
        this.target = sender.Pitch().PlayingArea().Clamp(target, 0f);
        this.power = power;
        // Loft is decided from the target argument as passed, before the clamp above. Kicks whose
        // distance reaches SoccerPrm.HighPassDistance are lofted.
        highKick = Vector3.Distance(sender.Pos(), target) >= SoccerPrm.instance.HighPassDistance;
        from = sender.Pos();
        time = Time.time;
    }

    public bool goalKick
    {
        get
        {
            // A kick counts as a shot only when all of these hold: no receiver, target z between
            // the opponent's posts, target within 10 of the opponent goal center, and target x
            // within 3 of the left or right edge. Example: posts at z ±3, goal center (50,0,0),
            // Right() 50, target (49,0,1) gives true.
            if(receiver != null)
            {
                return false;
            }

            if (target.z < sender.Team().OpponentsGoal().MinPost().z)
            {
                return false;
            }

            if (target.z > sender.Team().OpponentsGoal().MaxPost().z)
            {
                return false;
            }

            if (sender.DistToOppGoal(target) > 10)
            {
                return false;
            }

            if(Mathf.Abs(sender.Pitch().PlayingArea().Left() - target.x) < 3 ||
                Mathf.Abs(sender.Pitch().PlayingArea().Right() - target.x) < 3)
            {
                return true;
            }
            
            return false;
        }
    }

    public bool toHead
    {
        get
        {
            return false;
        }
    }

    public float distance
    {
        get
        {
            return Vector3.Distance(from, target);
        }
    }

    public float estTime
    {
        get
        {
            // A fixed 3-second estimate, whatever the distance or power.
            return 3;
        }
    }

    public float estOverTime
    {
        get
        {
            return time + estTime;
        }
    }

    public Vector3 direction
    {
        get
        {
            return (target - from).normalized;
        }
    }

    public override string ToString()
    {
        return string.Format("[Kick: distance={0}, direction={1}, dribble ={2}, power ={3}]", distance, direction, dribble, power);
    }
}

/*
 * Base for entities that move with a velocity and heading, limited by speed, force and turn rate.
 * Init sets the id through BaseGameEntity plus position, radius, velocity, heading and mass. Speed
 * and force limits are set later through their setters. RotateHeadingToFacePosition turns heading
 * and velocity together by at most maxTurnRate per call. ToDict and LoadDict carry velocity and
 * limits alongside the base entity data.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MovingEntity : BaseGameEntity
{
    protected Vector3 velocity = Vector3.zero;
    protected Vector3 heading = Vector3.forward;

    /// <summary>
    /// Es el vector perpendicular al heading y la fuerza de gravedad.
    /// </summary>
    protected Vector3 side
    {
        get
        {
            return V3.Perp(heading);
        }
    }

    /// <summary>
    /// GoalKeeper divides the steering force by this value, so it must be nonzero before steering
    /// runs.
    /// </summary>
    protected float mass;
    protected float maxSpeed;
    protected float maxForce;
    /// <summary>
    /// Largest angle in radians turned per RotateHeadingToFacePosition call. It has no setter here,
    /// so only subclasses assign it.
    /// </summary>
    protected float maxTurnRate;

    // Constructor protegido para no poder crearlo directamente
    protected MovingEntity()
    {

    }

    /// <summary>
    /// Este método propaga el ID en la entidad base.
    /// </summary>
    public void Init(int id, Vector3 position, float radius, Vector3 velocity, Vector3 heading, float mass)
    {
        // maxSpeed, maxForce and maxTurnRate are left as they are.
        base.Init(id);
        this.heading = heading;
        this.velocity = velocity;
        this.mass = mass;
        this.position = position;
        boundingRadius = radius;
    }

    public Vector3 Velocity()
    {
        return velocity;
    }

    public void SetVelocity(Vector3 NewVel)
    {
        velocity = NewVel;
    }

    public float Mass()
    {
        return mass;
    }

    public Vector3 Side()
    {
        return side;
    }

    public float MaxSpeed()
    {
        return maxSpeed;
    }

    public void SetMaxSpeed(float new_speed)
    {
        maxSpeed = new_speed;
    }

    public float MaxForce()
    {
        return maxForce;
    }

    public void SetMaxForce(float mf)
    {
        maxForce = mf;
    }

    /// <summary>
    /// Verifica si está cerca de su velocidad máxima
    /// </summary>
    public bool IsSpeedMaxedOut()
    {
        return maxSpeed * maxSpeed <= velocity.sqrMagnitude;
    }

    public float Speed()
    {
        return velocity.magnitude;
    }

    public float SpeedSq()
    {
        return velocity.sqrMagnitude;
    }

    public Vector3 Heading()
    {
        return heading;
    }

    public bool RotateHeadingToFacePosition(Vector3 target)
    {
        Vector3 toTarget = (target - position).normalized;

        // La doble ley del coseno calcula el ángulo
        float angle = Mathf.Acos(Vector3.Dot(heading, toTarget));
        // The dot product of two unit vectors can drift just past ±1 through rounding, and then
        // Acos returns NaN. Treating that as 0 reports the entity as already facing.
        if(float.IsNaN(angle))
        {
            angle = 0;
        }

        // Esto elimina los errores de cálculo mínimos
        if (angle < 0.00001)
        {
            // Returns true only when already facing the target. Otherwise it makes a partial turn
            // and returns false, so callers repeat the call until it returns true.
            return true;
        }

        // Si el angulo es muy grande
        angle = Mathf.Min(angle, maxTurnRate);

        // Example: a gap of 1.2 rad with maxTurnRate 0.3 turns 0.3 per call, so it takes four
        // calls plus a final one that returns true.
        C2DMatrix RotationMatrix = new C2DMatrix();

        // Se usa el sentido de las manecillas del reloj
        RotationMatrix.Rotate(angle * V3.Sign(heading, toTarget));
        // Velocity goes through the same rotation, so movement stays aligned with the new heading.
        RotationMatrix.TransformVector2Ds(ref heading);
        RotationMatrix.TransformVector2Ds(ref velocity);

        return false;
    }

    public void SetHeading(Vector3 new_heading)
    {
        heading = new_heading;
    }

    public override Dictionary<string, object> ToDict()
    {
        Dictionary<string, object> dict = base.ToDict();
        dict.Add("velocity", velocity);
        dict.Add("maxSpeed", maxSpeed);
        dict.Add("maxForce", maxForce);
        return dict;
    }

    public override void LoadDict(Dictionary<string, object> dict)
    {
        base.LoadDict(dict);
        // Needs all three keys that ToDict writes; a missing key makes the dictionary indexer
        // throw.
        SetVelocity(V3.Parse(dict["velocity"]));
        SetMaxSpeed(float.Parse(dict["maxSpeed"].ToString()));
        SetMaxForce(float.Parse(dict["maxForce"].ToString()));
    }
}

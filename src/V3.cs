/*
 * Vector3 extension and static helpers that treat X and Z as the ground: side tests,
 * perpendiculars, circle tangent points, ballistic launch velocities and parsing from strings. The
 * three HitTarget methods split the start-to-target offset into a part along gravity
 * (GetVerticalVector) and a part across it (GetHorizontalVector). They solve projectile equations
 * on those two axes and recombine the results into one launch vector.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class V3
{
	public static readonly int clockwise = 1; // 시계 방향
	public static readonly int anticlockwise = -1; // 반시계 방향

	/// <summary>
	/// returns anticlockwise or clockwise depending on which side of V2 the vector V1 lies.
	/// </summary>
	public static int Sign(this Vector3 v1, Vector3 v2)
	{
		// Compares the XZ cross terms; equal terms, as with parallel vectors, give clockwise.
		return (v1.z * v2.x > v1.x * v2.z) ? anticlockwise : clockwise;
	}

	public static Vector3 Perp(this Vector3 v)
	{
		// Turns 90 degrees in XZ and drops y: (1,5,0) becomes (0,0,1).
		return new Vector3(-v.z, 0, v.x);
	}

	public static float Dot(this Vector3 v, Vector3 v2)
	{
		return Vector3.Dot(v, v2);
	}

	public static bool IsZero(this Vector3 v)
	{
		return System.Math.Abs(v.x) <= 0.001f && System.Math.Abs(v.y) <= 0.001f && System.Math.Abs(v.z) <= 0.001f;
	}

	public static bool GetTangentPoints(Vector3 C, float R, Vector3 P, out Vector3 T1, out Vector3 T2)
	{
		T1 = Vector3.zero;
		T2 = Vector3.zero;

		Vector3 s = P - C;
		s.y = 0;
		// Works only in XZ, and T1 and T2 keep y 0. When P lies on or inside the circle, both stay
		// zero and false is returned.
		float l = s.sqrMagnitude;
		float r2 = R * R;
		if (l <= r2) return false;
		float d = 1f / l;
		float sqrt = Mathf.Sqrt(Mathf.Abs(l - r2));

		// With C at the origin, R 1 and P (2,0,0): l is 4, the root is √3, T1 is (0.5,0,0.866) and
		// T2 is (0.5,0,−0.866).
		T1.x = C.x + R * (R * s.x - s.z * sqrt) * d;
		T1.z = C.z + R * (R * s.z + s.x * sqrt) * d;
		T2.x = C.x + R * (R * s.x + s.z * sqrt) * d;
		T2.z = C.z + R * (R * s.z - s.x * sqrt) * d;

		return true;
	}



	public static Vector3 HitTargetAtTime(Vector3 startPosition, Vector3 targetPosition, Vector3 gravityBase, float timeToTarget)
	{
		Vector3 AtoB = targetPosition - startPosition;
		Vector3 horizontalVector = GetHorizontalVector(AtoB, gravityBase);
		float horizontalMagnitude = horizontalVector.magnitude;
		Vector3 verticalVector = GetVerticalVector(AtoB, gravityBase);
		// Height of the target above the start, positive against gravity.
		float verticalSigned = verticalVector.magnitude * Mathf.Sign(Vector3.Dot(verticalVector, -gravityBase));
		float horizontalSpeed = horizontalMagnitude / timeToTarget;
		// Vertical speed adds ½·g·t² to the rise before dividing by t: a level target 10 away with
		// g 9.81 and t 1 gives horizontal 10 and vertical 4.905.
		float verticalSpeed = (verticalSigned + (0.5f * gravityBase.magnitude * Mathf.Pow(timeToTarget, 2))) / timeToTarget;
		return (horizontalVector.normalized * horizontalSpeed) - (gravityBase.normalized * verticalSpeed);
	}

	public static Vector3[] HitTargetBySpeed(Vector3 startPosition, Vector3 targetPosition, Vector3 gravityBase, float launchSpeed)
	{
		Vector3 AtoB = targetPosition - startPosition;
		Vector3 horizontalVector = GetHorizontalVector(AtoB, gravityBase);
		float horizontalMagnitude = horizontalVector.magnitude;
		Vector3 verticalVector = GetVerticalVector(AtoB, gravityBase);
		float verticalSigned = verticalVector.magnitude * Mathf.Sign(Vector3.Dot(verticalVector, -gravityBase));
		float horizontalSquared = Mathf.Pow(horizontalMagnitude, 2);
		float launchSpeedSquared = Mathf.Pow(launchSpeed, 2);
		float launchSpeedQuad = Mathf.Pow(launchSpeed, 4);
		float gravityMagnitude = gravityBase.magnitude;
		// Discriminant v⁴ − g(g·x² + 2·y·v²) of the launch-angle equation; a negative value means
		// this speed cannot reach the target.
		float underTheRadical = launchSpeedQuad - gravityBase.magnitude * ((gravityMagnitude * horizontalSquared) + (2 * verticalSigned * launchSpeedSquared));

		Vector3[] results = new Vector3[2];
		if (underTheRadical < 0)
		{//no solutions possible
			// Both results fall back to the same 45-degree launch at the given speed.
			results[0] = horizontalVector.normalized * launchSpeed * Mathf.Cos(45 * Mathf.Deg2Rad) - gravityBase.normalized * launchSpeed * Mathf.Sin(45 * Mathf.Deg2Rad);//just return an arc
			results[1] = horizontalVector.normalized * launchSpeed * Mathf.Cos(45 * Mathf.Deg2Rad) - gravityBase.normalized * launchSpeed * Mathf.Sin(45 * Mathf.Deg2Rad);//just return an arc
		}
		else
		{
			float[] T = new float[2];
			// T holds the tangents of the two launch angles; results[0] is always the flatter arc
			// and results[1] the steeper one.
			T[0] = (launchSpeedSquared - Mathf.Sqrt(launchSpeedQuad - gravityMagnitude * (gravityMagnitude * horizontalSquared + 2 * verticalSigned * launchSpeedSquared))) / (gravityMagnitude * horizontalMagnitude);//plus or minus version
			T[1] = (launchSpeedSquared + Mathf.Sqrt(launchSpeedQuad - gravityMagnitude * (gravityMagnitude * horizontalSquared + 2 * verticalSigned * launchSpeedSquared))) / (gravityMagnitude * horizontalMagnitude);//plus or minus version

			float[] angle = new float[2];
			angle[0] = Mathf.Atan(T[0]);
			angle[1] = Mathf.Atan(T[1]);
			results[0] = horizontalVector.normalized * launchSpeed * Mathf.Cos(angle[0]) - gravityBase.normalized * launchSpeed * Mathf.Sin(angle[0]);
			results[1] = horizontalVector.normalized * launchSpeed * Mathf.Cos(angle[1]) - gravityBase.normalized * launchSpeed * Mathf.Sin(angle[1]);
		}
		return results;
	}

	public static Vector3 HitTargetByAngle(Vector3 startPosition, Vector3 targetPosition, Vector3 gravityBase, float limitAngle)
	{
		if (limitAngle == 90 || limitAngle == -90)
		{
			return Vector3.zero;
		}
		Vector3 AtoB = targetPosition - startPosition;
		Vector3 horizontalVector = GetHorizontalVector(AtoB, gravityBase);
		float horizontalMagnitude = horizontalVector.magnitude;
		Vector3 verticalVector = GetVerticalVector(AtoB, gravityBase);
		float verticalSigned = verticalVector.magnitude * Mathf.Sign(Vector3.Dot(verticalVector, -gravityBase));
		float cosAngle = Mathf.Cos(Mathf.Deg2Rad * limitAngle);
		float sinAngle = Mathf.Sin(Mathf.Deg2Rad * limitAngle);
		float gravityMagnitude = gravityBase.magnitude;

		// If the target's slope is steeper than the launch angle, no speed at that angle reaches
		// it.
		if (verticalSigned / horizontalMagnitude > sinAngle / cosAngle)
		{
			return Vector3.zero;//no solution since even the highest arc will fall short
		}

		// With x 10, y 0, angle 45 and g 9.81: √49.05 ≈ 7.0, times 1.414 gives about 9.9.
		float v_0 = (1f / Mathf.Cos(Mathf.Deg2Rad * limitAngle)) * Mathf.Sqrt((0.5f * gravityMagnitude * Mathf.Pow(horizontalMagnitude, 2)) / (horizontalMagnitude * Mathf.Tan(Mathf.Deg2Rad * limitAngle) - verticalSigned));
		return (horizontalVector.normalized * cosAngle - gravityBase.normalized * sinAngle) * v_0;
	}

	public static Vector3 GetHorizontalVector(Vector3 AtoB, Vector3 gravityBase)
	{
		// The two cross products give a direction across gravity in the plane of AtoB; projecting
		// onto it strips the gravity part.
		Vector3 left = Vector3.Cross(AtoB, gravityBase);
		left = Vector3.Cross(gravityBase, left);
		return Vector3.Project(AtoB, left);
	}

	public static Vector3 GetVerticalVector(Vector3 AtoB, Vector3 gravityBase)
	{
		return Vector3.Project(AtoB, gravityBase);
	}

	public static Vector3 V3FromString(string str)
	{
		// Drops the first and last characters, such as the parentheses of Vector3.ToString, then
		// expects three comma-separated floats.
		string[] parts = str.Remove(str.Length - 1).Remove(0, 1).Split(',');
		return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
	}

	public static Vector3 Parse(object o)
	{
		if (o is string)
		{
			return V3FromString((string)o);
		}
		return (Vector3)o;
	}

}

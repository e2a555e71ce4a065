/*
 * Static 2D helpers on the XZ plane built on C2DMatrix: map a world point into an agent's
 * heading/side frame, or rotate a vector about the origin.
 */
using UnityEngine;

public class Transformation
{
	public static Vector3 PointToLocalSpace(Vector3 point, Vector3 AgentHeading, Vector3 AgentSide, Vector3 AgentPosition)
	{
		Vector3 TransPoint = point;

		C2DMatrix matTransform = new C2DMatrix();

		// The negated projections of the agent position put the agent itself at the local origin.
		float Tx = -V3.Dot(AgentPosition, AgentHeading);
		float Ty = -V3.Dot(AgentPosition, AgentSide);

		matTransform._11(AgentHeading.x); matTransform._12(AgentSide.x);
		matTransform._21(AgentHeading.z); matTransform._22(AgentSide.z);
		matTransform._31(Tx); matTransform._32(Ty);

		//now transform the point (in local space)
		matTransform.TransformVector2Ds(ref TransPoint);

		return TransPoint;
	}

	public static void Vec2DRotateAroundOrigin(ref Vector3 v, float ang)
	{
		//create a transformation matrix
		C2DMatrix mat = new C2DMatrix();

		//rotate
		mat.Rotate(ang);

		//now transform the object's vertices
		mat.TransformVector2Ds(ref v);
	}

}

/*
 * A 3x3 matrix for 2D affine transforms on the ground plane: a vector's x and z are its two
 * coordinates and y is left alone. The _11.._32 setters write single entries; Rotate multiplies a
 * rotation in; TransformVector2Ds applies the matrix to a vector in place.
 */
using UnityEngine;

public class C2DMatrix
{
	private float m11, m12, m13;
	private float m21, m22, m23;
	private float m31, m32, m33;

	public C2DMatrix()
	{
		Identity();
	}

	public void Identity()
	{
		m11 = 1; m12 = 0; m13 = 0;
		m21 = 0; m22 = 1; m23 = 0;
		m31 = 0; m32 = 0; m33 = 1;
	}

	public void _11(float val) { m11 = val; }
	public void _12(float val) { m12 = val; }
	public void _13(float val) { m13 = val; }
	public void _21(float val) { m21 = val; }
	public void _22(float val) { m22 = val; }
	public void _23(float val) { m23 = val; }
	public void _31(float val) { m31 = val; }
	public void _32(float val) { m32 = val; }
	public void _33(float val) { m33 = val; }

	/// <summary>
	/// this = this * m, with m given by its nine entries.
	/// </summary>
	private void MatrixMultiply(float a11, float a12, float a13,
	                            float a21, float a22, float a23,
	                            float a31, float a32, float a33)
	{
		float t11 = m11 * a11 + m12 * a21 + m13 * a31;
		float t12 = m11 * a12 + m12 * a22 + m13 * a32;
		float t13 = m11 * a13 + m12 * a23 + m13 * a33;

		float t21 = m21 * a11 + m22 * a21 + m23 * a31;
		float t22 = m21 * a12 + m22 * a22 + m23 * a32;
		float t23 = m21 * a13 + m22 * a23 + m23 * a33;

		float t31 = m31 * a11 + m32 * a21 + m33 * a31;
		float t32 = m31 * a12 + m32 * a22 + m33 * a32;
		float t33 = m31 * a13 + m32 * a23 + m33 * a33;

		m11 = t11; m12 = t12; m13 = t13;
		m21 = t21; m22 = t22; m23 = t23;
		m31 = t31; m32 = t32; m33 = t33;
	}

	public void Translate(float x, float z)
	{
		MatrixMultiply(1, 0, 0,
		               0, 1, 0,
		               x, z, 1);
	}

	public void Scale(float xScale, float zScale)
	{
		MatrixMultiply(xScale, 0, 0,
		               0, zScale, 0,
		               0, 0, 1);
	}

	/// <summary>
	/// Rotation by rot radians; a positive angle turns x toward z.
	/// </summary>
	public void Rotate(float rot)
	{
		float sin = Mathf.Sin(rot);
		float cos = Mathf.Cos(rot);

		MatrixMultiply(cos, sin, 0,
		               -sin, cos, 0,
		               0, 0, 1);
	}

	public void TransformVector2Ds(ref Vector3 point)
	{
		float tempX = (m11 * point.x) + (m21 * point.z) + m31;
		float tempZ = (m12 * point.x) + (m22 * point.z) + m32;

		point.x = tempX;
		point.z = tempZ;
	}
}

/*
 * Small helpers shared across the game: random numbers, list shuffling, line intersection and
 * projection on the ground, and splitting a CamelCase name into words for display.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class utils
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// A random float in [0,1).
	/// </summary>
	public static float RandFloat()
	{
		float f = Random.value;
		return f >= 1f ? 0f : f;
	}

	/// <summary>
	/// A random float between x and y.
	/// </summary>
	public static float RandInRange(float x, float y)
	{
		return x + RandFloat() * (y - x);
	}

	/// <summary>
	/// Where the line through A1 and A2 meets the line through B1 and B2. ok is false, and the
	/// result zero, when the lines are parallel.
	/// </summary>
	public static Vector2 GetIntersectionPointCoordinates(Vector2 A1, Vector2 A2, Vector2 B1, Vector2 B2, out bool ok)
	{
		float tmp = (B2.x - B1.x) * (A2.y - A1.y) - (B2.y - B1.y) * (A2.x - A1.x);

		if (Mathf.Abs(tmp) < 1e-6f)
		{
			ok = false;
			return Vector2.zero;
		}

		float mu = ((A1.x - B1.x) * (A2.y - A1.y) - (A1.y - B1.y) * (A2.x - A1.x)) / tmp;

		ok = true;
		return new Vector2(B1.x + (B2.x - B1.x) * mu, B1.y + (B2.y - B1.y) * mu);
	}

	/// <summary>
	/// The point of the segment from a to b nearest to point.
	/// </summary>
	public static Vector3 ProjectPointOnLineSegment(Vector3 a, Vector3 b, Vector3 point)
	{
		Vector3 ab = b - a;
		float lengthSq = ab.sqrMagnitude;
		if (lengthSq < Mathf.Epsilon)
		{
			return a;
		}
		float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSq);
		return a + ab * t;
	}

	/// <summary>
	/// Splits a name at its capitals: "GoalKeeper" gives "Goal Keeper".
	/// </summary>
	public static string CamelCase(this string text)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			if (i > 0 && char.IsUpper(text[i]) && !char.IsUpper(text[i - 1]) && text[i - 1] != ' ')
			{
				builder.Append(' ');
			}
			builder.Append(text[i]);
		}
		return builder.ToString();
	}
}

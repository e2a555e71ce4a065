// Stand-in for Unity's Gradient and its keys (the engine does not run here): keys and a linear Evaluate.
using System;

namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	public class Gradient
	{
		GradientColorKey[] m_ColorKeys;
		GradientAlphaKey[] m_AlphaKeys;

		// A new gradient is opaque white throughout, as in Unity.
		public Gradient()
		{
			m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
			m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
		}

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set { m_ColorKeys = SortedColors(value); }
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = SortedAlphas(value); }
		}

		/// <summary>
		/// Any number of keys is kept here, while Unity's Gradient supports at most eight colour
		/// keys and eight alpha keys.
		/// </summary>
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = SortedColors(colorKeys);
			m_AlphaKeys = SortedAlphas(alphaKeys);
		}

		static GradientColorKey[] SortedColors(GradientColorKey[] keys)
		{
			GradientColorKey[] copy = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
			Array.Sort(copy, (p, q) => p.time.CompareTo(q.time));
			return copy;
		}

		static GradientAlphaKey[] SortedAlphas(GradientAlphaKey[] keys)
		{
			GradientAlphaKey[] copy = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
			Array.Sort(copy, (p, q) => p.time.CompareTo(q.time));
			return copy;
		}

		// The colour at time: red, green and blue blend linearly between the colour keys around it,
		// alpha between the alpha keys; outside the keys the end key holds.
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_ColorKeys.Length;
			if (n > 0)
			{
				if (time <= m_ColorKeys[0].time) c = m_ColorKeys[0].color;
				else if (time >= m_ColorKeys[n - 1].time) c = m_ColorKeys[n - 1].color;
				else
				{
					int i = 0;
					while (time > m_ColorKeys[i + 1].time) i++;
					GradientColorKey k0 = m_ColorKeys[i], k1 = m_ColorKeys[i + 1];
					float t = k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 0f;
					c = Color.LerpUnclamped(k0.color, k1.color, t);
				}
			}
			float alpha = 1f;
			int m = m_AlphaKeys.Length;
			if (m > 0)
			{
				if (time <= m_AlphaKeys[0].time) alpha = m_AlphaKeys[0].alpha;
				else if (time >= m_AlphaKeys[m - 1].time) alpha = m_AlphaKeys[m - 1].alpha;
				else
				{
					int i = 0;
					while (time > m_AlphaKeys[i + 1].time) i++;
					GradientAlphaKey k0 = m_AlphaKeys[i], k1 = m_AlphaKeys[i + 1];
					float t = k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 0f;
					alpha = Mathf.LerpUnclamped(k0.alpha, k1.alpha, t);
				}
			}
			c.a = alpha;
			return c;
		}
	}
}

// Stand-in for Unity's AnimationCurve and Keyframe (the engine does not run here): keys, smoothing and evaluation, which the game uses to smooth player paths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		// Always sorted by time, no two keys at the same time.
		readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
		}

		// A copy of the keys; setting them sorts them by time.
		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys.Clear();
				if (value == null) return;
				foreach (Keyframe key in value) Insert(key);
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		// Puts the key in time order; a key at an existing time replaces it. Returns its index.
		int Insert(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time) m_Keys[i] = key;
			else m_Keys.Insert(i, key);
			return i;
		}

		int IndexOfTime(float time)
		{
			for (int i = 0; i < m_Keys.Count; i++) if (m_Keys[i].time == time) return i;
			return -1;
		}

		// Adds a key with smooth tangents. Returns its index, or -1 when a key is already at that time.
		public int AddKey(float time, float value)
		{
			if (IndexOfTime(time) >= 0) return -1;
			int index = Insert(new Keyframe(time, value));
			SmoothTangents(index, 0f);
			return index;
		}

		// Adds the key as given. Returns its index, or -1 when a key is already at that time.
		public int AddKey(Keyframe key)
		{
			if (IndexOfTime(key.time) >= 0) return -1;
			return Insert(key);
		}

		// Replaces the key at index with key and returns where it now lies in time order.
		public int MoveKey(int index, Keyframe key)
		{
			m_Keys.RemoveAt(index);
			return Insert(key);
		}

		public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

		// Gives the key at index one tangent for both sides. Between neighbours it is a blend of the
		// slopes to the previous and the next key: weight 0 averages them, 1 takes the previous
		// slope only, -1 the next only. An end key takes the slope to its one neighbour.
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= m_Keys.Count) return;
			Keyframe key = m_Keys[index];
			float tangent = 0f;
			bool hasPrev = index > 0, hasNext = index < m_Keys.Count - 1;
			float prevSlope = 0f, nextSlope = 0f;
			if (hasPrev) prevSlope = Slope(m_Keys[index - 1], key);
			if (hasNext) nextSlope = Slope(key, m_Keys[index + 1]);
			if (hasPrev && hasNext) tangent = (1f + weight) * 0.5f * prevSlope + (1f - weight) * 0.5f * nextSlope;
			else if (hasPrev) tangent = prevSlope;
			else if (hasNext) tangent = nextSlope;
			key.inTangent = tangent;
			key.outTangent = tangent;
			m_Keys[index] = key;
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float dt = b.time - a.time;
			return dt == 0f ? 0f : (b.value - a.value) / dt;
		}

		// Cubic Hermite between the two keys around time, using the out tangent of the first and the
		// in tangent of the second; before the first key and after the last the curve holds their
		// values. An infinite tangent makes the segment a step that holds the first key's value.
		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			if (time >= m_Keys[count - 1].time) return m_Keys[count - 1].value;
			int i = 0;
			while (i < count - 2 && time >= m_Keys[i + 1].time) i++;
			Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}

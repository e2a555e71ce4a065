// Stand-in for Unity's Rect (the engine does not run here): only the members the host and the other stand-ins call.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) { x = position.x; y = position.y; width = size.x; height = size.y; }

		public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
		/// <summary>
		/// Unlike Unity's Rect, xMin, yMin, xMax, yMax and center have only getters here; Unity
		/// also lets code assign them, which moves that edge or the whole rect.
		/// </summary>
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

		public override string ToString()
		{
			return "(x:" + x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ", y:" + y.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
				+ ", width:" + width.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ", height:" + height.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ")";
		}
	}
}

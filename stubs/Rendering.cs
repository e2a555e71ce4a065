// Stand-in for Unity's rendering and sound components (the engine does not run here): renderers,
// sprites, materials, meshes, line renderers, text meshes, audio and the camera only hold their
// values; Camera.ScreenPointToRay is a top-down orthographic camera.
using System;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new Shader, while Unity returns null for a name it does not know.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Texture mainTexture;

		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; shader = source.shader; mainTexture = source.mainTexture; }
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Sprite : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		public int sortingOrder;

		public Material material
		{
			get
			{
				// Hands back the shared material itself, so changes reach every renderer sharing
				// it, while Unity's material getter makes a copy for this renderer.
				if (sharedMaterial == null) sharedMaterial = new Material("Default");
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials : new[] { material }; }
			set { sharedMaterials = value; if (value.Length > 0) sharedMaterial = value[0]; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }

	public class LineRenderer : Renderer
	{
		public LineTextureMode textureMode;
		Vector3[] points = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public Gradient colorGradient = new Gradient();
		public AnimationCurve widthCurve = new AnimationCurve();
		public bool useWorldSpace = true;
		public bool loop;

		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, value); }
		}

		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }

		public void SetPositions(Vector3[] positions)
		{
			if (positions.Length > points.Length) Array.Resize(ref points, positions.Length);
			Array.Copy(positions, points, positions.Length);
		}

		public int GetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, points.Length);
			Array.Copy(points, positions, n);
			return n;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		public TextAnchor anchor;
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float aspect = 16f / 9f;
		public int pixelHeight = 1080;
		public int pixelWidth { get { return Mathf.RoundToInt(pixelHeight * aspect); } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.Live<Camera>())
				{
					if (c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		/// <summary>Looks straight down from above: screen x runs along world x, screen y along world z.</summary>
		public Ray ScreenPointToRay(Vector3 screen)
		{
			// The orthographic flag and fieldOfView are ignored, so this stays orthographic where
			// Unity would cast a perspective ray.
			float unitsPerPixel = 2f * orthographicSize / pixelHeight;
			Vector3 origin = transform.position
				+ transform.right * ((screen.x - pixelWidth * 0.5f) * unitsPerPixel)
				+ transform.up * ((screen.y - pixelHeight * 0.5f) * unitsPerPixel);
			return new Ray(origin, transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			float pixelsPerUnit = pixelHeight / (2f * orthographicSize);
			Vector3 d = world - transform.position;
			return new Vector3(Vector3.Dot(d, transform.right) * pixelsPerUnit + pixelWidth * 0.5f,
				Vector3.Dot(d, transform.up) * pixelsPerUnit + pixelHeight * 0.5f,
				Vector3.Dot(d, transform.forward));
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>Stand-in only: the clips played once, for a listener to read.</summary>
		public AudioClip lastOneShot { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, while in Unity it turns false once a non-looping clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
	}
}

// Stand-in for Unity's rendering components (not the real engine): nothing is drawn; the components keep what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		Material _shared;
		bool _instanced;
		public bool enabled { get; set; } = true;
		// The renderer's own material: on first use a copy of the shared one, which from then on is also the shared one.
		public Material material {
			get {
				if (!_instanced) { _shared = _shared == null ? new Material() : new Material(_shared); _instanced = true; }
				return _shared;
			}
			set { _shared = value; _instanced = true; }
		}
		public Material sharedMaterial {
			get { return _shared; }
			set { _shared = value; _instanced = false; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		public Texture mainTexture;

		public Material() { }
		public Material(Material source) {
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			matrices = new Dictionary<string, Matrix4x4>(source.matrices);
		}

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : default(Color); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
		public void SetMatrix(string name, Matrix4x4 value) { matrices[name] = value; }
		public Matrix4x4 GetMatrix(string name) { return matrices.TryGetValue(name, out Matrix4x4 m) ? m : Matrix4x4.identity; }
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture {
		readonly Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true, false) { }
		/// <summary>
		/// The format, mip chain and linear flags are ignored, unlike Unity, which sets up the
		/// texture's storage from them.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) {
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}

		static int Wrap(int i, int n) { i %= n; return i < 0 ? i + n : i; }
		// Coordinates outside the texture are ignored.
		public void SetPixel(int x, int y, Color color) {
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			pixels[y * width + x] = color;
		}
		// Coordinates outside the texture wrap round (repeat).
		public Color GetPixel(int x, int y) { return pixels[Wrap(y, height) * width + Wrap(x, width)]; }
		// u, v in texture space (1 = the full width/height), repeating; mixes the four nearest texel centres.
		public Color GetPixelBilinear(float u, float v) {
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Mix(a, b, ty);
		}
		static Color Mix(Color p, Color q, float t) {
			return new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
		}
		/// <summary>
		/// Does nothing, unlike Unity, where Apply uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		int[] _triangles = new int[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];

		// Like Unity, the arrays are copied in and out.
		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		// Setting the vertices recomputes the bounds; setting bounds overrides them until then.
		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); Bound(); } }
		/// <summary>
		/// Indices are not checked against the vertex count, unlike Unity, which rejects a triangle
		/// array that points past the vertices.
		/// </summary>
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		public Bounds bounds { get; set; }

		void Bound() {
			if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 lo = _vertices[0], hi = _vertices[0];
			foreach (Vector3 v in _vertices) {
				lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
				hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class MeshFilter : Component {
		Mesh _mesh;
		public Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } set { _mesh = value; } }
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[0];
		public int positionCount { get { return positions.Length; } }
		// Keeps the positions that still fit; new ones start at zero.
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}
}

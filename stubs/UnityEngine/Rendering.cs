// Stand-ins for Unity's rendering parts (renderers, materials, shaders, textures, meshes, lights):
// inert holders that keep the values set on them and draw nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();
		static readonly Dictionary<string, Vector4> s_Vectors = new Dictionary<string, Vector4>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				s_Shaders[name] = s;
			}
			return s;
		}

		public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { s_Vectors[propertyName] = vec; }

		public static Vector4 GetGlobalVector(string propertyName)
		{
			Vector4 v;
			s_Vectors.TryGetValue(propertyName, out v);
			return v;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string name)
		{
			object v;
			return m_Props.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get<float>(propertyName); }
		public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
	}

	public class Renderer : Component
	{
		// Renderers that made their own material copies (kept outside the fields, so a clone starts without).
		static readonly ConditionalWeakTable<Renderer, object> s_Instanced = new ConditionalWeakTable<Renderer, object>();
		Material[] m_Materials = new Material[1];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		// As in Unity, reading material(s) gives this renderer its own copies (never null).
		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				object own;
				if (!s_Instanced.TryGetValue(this, out own))
				{
					if (m_Materials.Length == 0) m_Materials = new Material[1];
					for (int i = 0; i < m_Materials.Length; i++)
					{
						m_Materials[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : new Material(Shader.Find("Diffuse"));
					}
					s_Instanced.Add(this, null);
				}
				return (Material[])m_Materials.Clone();
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }

		// Joins the meshes, each moved by its matrix, into this one.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Color> c = new List<Color>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				foreach (int i in ci.mesh.triangles) t.Add(i + v.Count);
				foreach (Vector3 p in ci.mesh.vertices) v.Add(ci.transform.MultiplyPoint3x4(p));
				Color[] cc = ci.mesh.colors;
				for (int i = 0; i < ci.mesh.vertexCount; i++) c.Add(i < cc.Length ? cc[i] : Color.white);
			}
			vertices = v.ToArray();
			colors = c.ToArray();
			triangles = t.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}
}

// Stand-ins for Unity's rendering parts (renderers, materials, shaders, textures, meshes, lights):
// inert holders that draw nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Bilinear = 1
	}

	public enum LightType
	{
		Directional = 1,
		Point = 2
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();

		/// <summary>
		/// Every name gives a shader here, and a new one is made on first use, whereas Unity
		/// returns null for a shader name it does not know.
		/// </summary>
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
		public static void SetGlobalVector(string propertyName, Vector4 vec) { }
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { set { } }

		/// <summary>
		/// These setters and SetGlobalVector discard their values here, whereas Unity stores them
		/// on the material or globally for rendering.
		/// </summary>
		public void SetColor(string propertyName, Color color) { }
		public void SetFloat(string propertyName, float value) { }
		public void SetTexture(string propertyName, Texture texture) { }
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

		/// <summary>
		/// The format and mipmap arguments are ignored, and ReadPixels and Apply do nothing,
		/// whereas Unity copies pixels from the active render target and uploads them to the GPU.
		/// </summary>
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
		public Mesh mesh { set { sharedMesh = value; } }
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}
}

// Stand-in for UnityEngine's rendering types (Renderer, Material, Shader, textures, RenderSettings, trail and line renderers): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get; set; } = true;

		// A box centred on the object with its world scale as size.
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		// First access gives this renderer its own copies of the shared materials, as the engine does.
		public Material material
		{
			get { Instance(); return m_Materials[0]; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; m_Instanced = true; }
		}

		void Instance()
		{
			if (m_Materials.Length == 0) m_Materials = new[] { new Material() };
			if (m_Instanced) return;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] == null) { m_Materials[i] = new Material(); continue; }
				Material copy = new Material(m_Materials[i]);
				copy.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = copy;
			}
			m_Instanced = true;
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			m_Materials = (Material[])m_Materials.Clone();
			m_Instanced = false;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		int m_RenderQueue = -1;
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		/// <summary>
		/// Unity has no parameterless Material constructor; this one gives a material on the shader
		/// named Diffuse.
		/// </summary>
		public Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader shader) { m_Shader = shader; name = string.Empty; }
		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		internal override Object CloneObject() => new Material(this);

		public Shader shader
		{
			get { return m_Shader ?? (m_Shader = Shader.Find("Diffuse")); }
			set { m_Shader = value; }
		}
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : shader.renderQueue; }
			set { m_RenderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		// Colours not set yet read as white, the usual shader default.
		public Color GetColor(string propertyName) => m_Colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
		public void SetColor(string propertyName, Color color) => m_Colors[propertyName] = color;
		public Texture GetTexture(string propertyName) => m_Textures.TryGetValue(propertyName, out Texture t) ? t : null;
		public void SetTexture(string propertyName, Texture texture) => m_Textures[propertyName] = texture;
		public Vector2 GetTextureOffset(string propertyName) => m_Offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
		public void SetTextureOffset(string propertyName, Vector2 offset) => m_Offsets[propertyName] = offset;
		public Vector2 GetTextureScale(string propertyName) => m_Scales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one;
		public void SetTextureScale(string propertyName, Vector2 scale) => m_Scales[propertyName] = scale;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// This value can be set here and starts at 2000 for every new shader, while in Unity
		/// Shader.renderQueue is read-only and comes from the shader's own queue tag.
		/// </summary>
		public int renderQueue { get; set; } = 2000;

		// Any name is found; the same name gives the same shader.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			// Unity's Shader.Find returns null for a name it has no shader for, while here an
			// unknown name makes and keeps a new shader.
			if (!s_Shaders.TryGetValue(name, out Shader s))
			{
				s = new Shader { name = name };
				s_Shaders[name] = s;
			}
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; } = 64;
		public int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Unity's Texture2D has no parameterless constructor; here one gives a texture sized by
		/// the Texture defaults of 64 by 64.
		/// </summary>
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Cubemap : Texture
	{
		public Cubemap() { }
		public Cubemap(int size) { width = size; height = size; }
	}

	public static class RenderSettings
	{
		// A scene's skybox exists unless set to null; the scenes here are built in code, so one is made.
		public static Material skybox { get; set; } = new Material(Shader.Find("RenderFX/Skybox")) { name = "Skybox" };
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public int positionCount => m_Positions.Length;

		public void SetVertexCount(int count) => System.Array.Resize(ref m_Positions, System.Math.Max(0, count));
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position; }
		public Vector3 GetPosition(int index) => m_Positions[index];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
}

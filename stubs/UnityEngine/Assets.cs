// Stand-in for Unity's assets and renderers (UnityEngine): Material, Texture, Texture2D, TextAsset, Mesh, MeshFilter, Renderer, Resources, QualitySettings; they only hold state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		// Not in Unity (which makes materials from shaders): how the host makes one.
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// GetColor, GetTexture, GetTextureOffset and GetTextureScale are private here, though
		/// public in Unity, as is SetTextureScale below.
		/// </summary>
		Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
		Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture t) { textures[propertyName] = t; }
		Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		public Texture2D(int width, int height) { w = width; h = height; }

		// Keeps the bytes; a PNG's size is read from its header.
		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null) return false;
			data = (byte[])bytes.Clone();
			// Other data, JPEG included, keeps the constructed size and still returns true, where
			// Unity decodes the image and returns false if it can't.
			if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G')
			{
				w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			return true;
		}

		/// <summary>
		/// Returns the bytes last loaded rather than encoding pixels as Unity does, so after a JPEG
		/// it gives JPEG bytes and a fresh texture gives an empty array.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])data.Clone(); }
	}

	public class TextAsset : Object
	{
		internal byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Net.Decode(data); } }
	}

	public class Mesh : Object
	{
		Vector2[] uvs = new Vector2[0];
		public Mesh() { }
		internal Mesh(Mesh source) { name = source.name; uvs = source.uvs; }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] bool owned;
		// Gives this filter its own copy of the mesh, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (!owned && shared != null) shared = new Mesh(shared);
				owned = true;
				return shared;
			}
			set { shared = value; owned = true; }
		}
	}

	public class Renderer : Component
	{
		bool enabledFlag = true;
		Material[] shared = new Material[0];
		[NonSerialized] bool owned;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { SetFirst(value); owned = false; } }

		// The first access gives this renderer its own copies of its materials, as Unity does.
		public Material material { get { Own(); return sharedMaterial; } set { SetFirst(value); owned = true; } }
		public Material[] materials { get { Own(); return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); owned = true; } }

		void SetFirst(Material m)
		{
			if (shared.Length == 0) shared = new Material[1];
			shared[0] = m;
		}
		void Own()
		{
			if (owned) return;
			owned = true;
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
		}
	}

	public class MeshRenderer : Renderer { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Reads Resources/<path>.txt|.xml|.bytes as a TextAsset, .png|.jpg as a Texture2D, next to the program.
		public static Object Load(string path)
		{
			Object found;
			if (loaded.TryGetValue(path, out found)) return found;
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".txt", ".xml", ".bytes", ".png", ".jpg" })
			{
				if (!File.Exists(basePath + ext)) continue;
				byte[] bytes = File.ReadAllBytes(basePath + ext);
				if (ext == ".png" || ext == ".jpg")
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(bytes);
					found = tex;
				}
				else found = new TextAsset(bytes);
				found.name = Path.GetFileName(path);
				break;
			}
			loaded[path] = found;
			return found;
		}

		/// <summary>
		/// Does nothing and returns void, whereas Unity frees assets no longer referenced and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		internal static void ResetState() { loaded.Clear(); }
	}

	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

	public static class QualitySettings
	{
		public static BlendWeights blendWeights = BlendWeights.FourBones;
	}
}

// Stand-in for the Unity engine's assets and drawn components. Nothing is drawn or heard here:
// textures, materials, sounds, renderers and particles are plain objects that keep their state so
// that a run can read it. Resources.Load and PlayerPrefs work on files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes = new byte[0];

		public TextAsset() { }

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// The engine gives a text asset's text as its string form.
		public override string ToString()
		{
			return text;
		}
	}

	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public TextureFormat format;
		public bool mipmap;
		[NonSerialized] Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			this.mipmap = mipmap;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			// Coordinates outside the texture index the pixel array directly, so they can throw;
			// Unity clamps or repeats them by the texture's wrap mode.
			return pixels[y * width + x];
		}

		// Nothing has been drawn on the screen here, so the pixels read are the cleared screen's.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			// RenderTexture.active is not read: the copied area turns black even when a render
			// texture is active, whereas Unity then copies from that render texture.
			for(int y = 0; y < (int)source.height && destY + y < height; y++)
				for(int x = 0; x < (int)source.width && destX + x < width; x++)
					pixels[(destY + y) * width + destX + x] = Color.black;
		}

		// The engine uploads the pixels to the graphics card here; this host has none, and reads
		// the pixels where they are.
		public void Apply() { }

		// An uncompressed PNG of the pixels.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for(int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for(int x = 0; x < width; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var head = new MemoryStream();
			head.Write(BigEndian(width), 0, 4);
			head.Write(BigEndian(height), 0, 4);
			head.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", head.ToArray());
			var z = new MemoryStream();
			using(var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
				raw.WriteTo(zs);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v)
		{
			return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = Encoding.ASCII.GetBytes(type);
			s.Write(BigEndian(data.Length), 0, 4);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xffffffff;
			foreach(byte b in t.Concat(data))
			{
				crc ^= b;
				for(int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		[NonSerialized] Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material() { }

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		public void SetVector(string property, Vector4 v) { properties[property] = v; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material instance;

		// Reading material gives this renderer its own copy, as the engine does.
		public Material material
		{
			get
			{
				if(instance == null && sharedMaterial != null)
					sharedMaterial = instance = new Material(sharedMaterial);
				return sharedMaterial;
			}
			set { sharedMaterial = instance = value; }
		}

		public Material[] materials
		{
			// Only one material is kept: the getter gives at most one and the setter keeps the
			// first, while Unity renderers hold one material per submesh.
			get { return sharedMaterial == null ? new Material[0] : new[] { material }; }
			set { material = value.FirstOrDefault(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public bool dynamic;

		public void MarkDynamic()
		{
			dynamic = true;
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public bool isPlaying;
		public bool isPaused;
		public int particleCount;

		/// <summary>
		/// Plays only this system; Unity's Play() with no argument also plays child systems, as
		/// Play(true) does here.
		/// </summary>
		public void Play() { isPlaying = true; isPaused = false; }

		public void Play(bool withChildren)
		{
			foreach(ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
				p.Play();
		}
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Pause() { isPaused = true; }
		public void Clear() { particleCount = 0; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true until Stop, since no time passes for the clip; in Unity it turns
		/// false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class ScriptableObject : Object { }

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// The host's objects first, then a data file of that path under the build's Resources folder.
		public static Object Load(string path, Type type)
		{
			Object o;
			if(Host.resources.TryGetValue(path, out o) && type.IsInstanceOfType(o))
				return o;
			if(!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			if(file == null)
				return null;
			return new TextAsset { bytes = File.ReadAllBytes(file), name = Path.GetFileName(path) };
		}

		public static void UnloadAsset(Object asset)
		{
			foreach(var kv in Host.resources.Where(kv => kv.Value == asset).ToList())
				Host.resources.Remove(kv.Key);
		}
	}

	// Keeps its values in a file under Application.persistentDataPath; Save writes it, as does quitting.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if(values == null)
					Reload();
				return values;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if(!File.Exists(FilePath))
				return;
			foreach(string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if(p.Length != 3)
					continue;
				string key = Unescape(p[0]);
				string v = Unescape(p[2]);
				values[key] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				if(s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					b.Append(s[i]);
			}
			return b.ToString();
		}

		public static void Save()
		{
			var lines = Values.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : "s") + "\t"
				+ Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}

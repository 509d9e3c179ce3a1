// Stand-in for Unity's built-in components and assets (Camera, Light, Renderer, Material, Mesh,
// textures, audio, legacy Animation, Animator), written for this build; not Unity's code. Nothing
// is drawn or heard: each keeps the state the scripts set and read, and Animation plays its clips
// for their length in game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Keeps, per component and asset, only the state the scripts set and read: a texture holds a
	/// plain colour array that ReadPixels fills from RenderTexture.active and EncodeToPNG writes
	/// out, Renderer copies its shared material on the first read of material, Animation times its
	/// clip and queue against Time.time in Advance, and Animator only records what it is told.
	/// </summary>
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		public static Camera main
		{
			get { return Array.Find(allCameras, c => c.CompareTag("MainCamera")); }
		}

		public static Camera[] allCameras
		{
			get { return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled); }
		}

		/// <summary>Nothing is drawn: the target is filled with the background colour.</summary>
		public void Render()
		{
			if (targetTexture != null)
			{
				targetTexture.Fill(backgroundColor);
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial = new Material();
		Material instance;

		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = new Material(sharedMaterial);
				}
				return instance;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material()
		{
		}

		public Material(Material source)
		{
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
			name = source.name;
		}

		/// <summary>
		/// True only once SetFloat has set that name on this material or on the one it was copied
		/// from, unlike Unity, where the answer comes from the shader's properties.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Reading mesh gives the shared mesh itself, unlike Unity, which hands each filter its own
		/// copy on the first read.
		/// </summary>
		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Sprite : Object
	{
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Pause or Stop, even without a clip, unlike Unity, where the
		/// end of a non-looping clip stops it.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Color[] pixels;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		internal void Fill(Color color)
		{
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = color;
			}
		}
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
		{
		}

		/// <summary>
		/// format and mipChain are ignored, and every texture keeps full Color pixels, unlike
		/// Unity, which stores the format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Copies the rectangle of RenderTexture.active to (destX, destY); rows count from the bottom.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (rt != null && sx < rt.width && sy < rt.height && dx < width && dy < height)
					{
						pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
					}
				}
			}
		}

		public void Apply()
		{
		}

		/// <summary>A PNG (8-bit RGBA, rows top first) of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream header = new MemoryStream();
			WriteInt(header, width);
			WriteInt(header, height);
			header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v)
		{
			s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return ~crc;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] typed = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, typed, 0);
			data.CopyTo(typed, 4);
			WriteInt(s, data.Length);
			s.Write(typed, 0, typed.Length);
			WriteInt(s, (int)Crc(typed));
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		internal Animation owner;
		internal string name;

		/// <summary>How much of the clip has played: 0 until it starts, then game time over its length.</summary>
		public float normalizedTime
		{
			get
			{
				owner.IsPlaying(name);
				float start;
				AnimationClip clip = owner.GetClip(name) ?? owner.clip;
				return owner.starts.TryGetValue(name, out start) ? (Time.time - start) / Math.Max(clip.length, 0.0001f) : 0f;
			}
		}
	}

	/// <summary>Legacy animation: a clip plays for its length in game time.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Queue<string> queued = new Queue<string>();
		internal readonly Dictionary<string, float> starts = new Dictionary<string, float>();
		string playing;
		float endTime;

		void OnEnable()
		{
			if (playAutomatically && clip != null)
			{
				Play();
			}
		}

		public bool isPlaying
		{
			get { return IsPlaying(playing); }
		}

		public bool IsPlaying(string name)
		{
			Advance();
			return name != null && playing == name;
		}

		void Advance()
		{
			while (playing != null && Time.time >= endTime)
			{
				playing = null;
				if (queued.Count > 0)
				{
					Begin(queued.Dequeue());
				}
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationClip found;
			return clips.TryGetValue(name, out found) ? found : null;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string name)
		{
			queued.Clear();
			return Begin(name);
		}

		bool Begin(string name)
		{
			AnimationClip found = GetClip(name) ?? (clip != null && clip.name == name ? clip : null);
			if (found == null)
			{
				return false;
			}
			playing = name;
			starts[name] = Time.time;
			endTime = Time.time + found.length;
			return true;
		}

		public AnimationState PlayQueued(string name)
		{
			Advance();
			if (playing == null)
			{
				Play(name);
			}
			else
			{
				queued.Enqueue(name);
			}
			return new AnimationState { owner = this, name = name };
		}
	}

	/// <summary>Keeps the last trigger, bools and state set; no state machine runs.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public string lastTrigger { get; private set; }
		public string currentState { get; private set; }

		public void SetTrigger(string name)
		{
			lastTrigger = name;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void Play(string stateName)
		{
			currentState = stateName;
		}
	}
}

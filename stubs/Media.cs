// Stand-in for the game engine's media and web request types (UnityEngine): sounds, sprites, text meshes, blank textures and WWW over real HTTP.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Nothing plays, and isPlaying stays true until Stop; in Unity it turns false when the
		/// clip ends.
		/// </summary>
		public void Play () => isPlaying = true;

		public void Stop () => isPlaying = false;
	}

	public class Sprite : Object
	{
		/// <summary>
		/// The rect and pivot are ignored here, unlike Unity.
		/// </summary>
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public enum TextureFormat
	{
		RGB24
	}

	/// <summary>Art is not rebuilt: every texture is blank.</summary>
	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D (int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = false)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels (Rect source, int destX, int destY, bool recalculateMipMaps = false)
		{
		}

		public void Apply ()
		{
		}

		public byte[] EncodeToPNG ()
		{
			var raw = new MemoryStream ();
			for (int y = 0; y < height; y++) {
				raw.WriteByte (0);
				raw.Write (new byte[width * 3]);
			}
			var z = new MemoryStream ();
			using (var zs = new ZLibStream (z, CompressionLevel.Fastest, true))
				zs.Write (raw.ToArray ());
			var png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new MemoryStream ();
			header.Write (BigEndian (width));
			header.Write (BigEndian (height));
			header.Write (new byte[] { 8, 2, 0, 0, 0 });
			Chunk (png, "IHDR", header.ToArray ());
			Chunk (png, "IDAT", z.ToArray ());
			Chunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		static byte[] BigEndian (int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk (Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
				body [i] = (byte)type [i];
			data.CopyTo (body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			s.Write (BigEndian (data.Length));
			s.Write (body);
			s.Write (BigEndian ((int)~crc));
		}
	}

	/// <summary>A GET, or a POST when bytes are given, over real HTTP. It completes before the constructor returns.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];

		public WWW (string url) : this (url, null)
		{
		}

		public WWW (string url, byte[] postData)
		{
			try {
				HttpResponseMessage response = postData == null ? client.GetAsync (url).Result
					: client.PostAsync (url, new ByteArrayContent (postData)).Result;
				bytes = response.Content.ReadAsByteArrayAsync ().Result;
				text = System.Text.Encoding.UTF8.GetString (bytes);
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.GetBaseException ().Message;
			}
			isDone = true;
		}

		/// <summary>
		/// A new blank texture is returned, whatever was downloaded; Unity decodes the image in the
		/// bytes.
		/// </summary>
		public Texture2D texture => new Texture2D (64, 64) { name = "icon" };
	}
}

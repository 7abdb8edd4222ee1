// Stand-in for Unity's Texture2D: a real pixel array (rows bottom to top), PNG out.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		private Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The format and mipmap flag do not change storage here: pixels are kept as full-precision
		/// Colors with no mip levels, unlike Unity, where RGBA32 rounds each channel to 8 bits.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.m_pixels = (Color[])m_pixels.Clone();
			return copy;
		}

		private void SetPixel(int x, int y, Color color)
		{
			// Coordinates outside the texture are dropped here, unlike Unity, which clamps or
			// repeats them by the wrap mode.
			if (x >= 0 && y >= 0 && x < width && y < height)
				m_pixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }

		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; ++j)
				for (int i = 0; i < blockWidth; ++i)
				{
					int k = j * blockWidth + i;
					if (k < colors.Length)
						SetPixel(x + i, y + j, colors[k]);
				}
		}

		// Copies from the active RenderTexture; the screen itself is black here.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			for (int j = 0; j < (int)source.height; ++j)
				for (int i = 0; i < (int)source.width; ++i)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					Color c = Color.black;
					if (rt != null)
						c = sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height ? rt.m_pixels[sy * rt.width + sx] : Color.clear;
					SetPixel(destX + i, destY + j, c);
				}
		}

		/// <summary>
		/// Nothing is uploaded here; Unity sends the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// An 8-bit RGBA PNG, rows top to bottom, each with filter 0.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[(width * 4 + 1) * height];
			int p = 0;
			for (int y = height - 1; y >= 0; --y)
			{
				raw[p++] = 0;
				for (int x = 0; x < width; ++x)
				{
					Color32 c = m_pixels[y * width + x];
					raw[p++] = c.r;
					raw[p++] = c.g;
					raw[p++] = c.b;
					raw[p++] = c.a;
				}
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			MemoryStream data = new MemoryStream();
			using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
				z.Write(raw, 0, raw.Length);
			WriteChunk(png, "IDAT", data.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, body.Length);
			s.Write(len, 0, 4);
			byte[] typeAndBody = new byte[4 + body.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, typeAndBody, 0);
			Array.Copy(body, 0, typeAndBody, 4, body.Length);
			s.Write(typeAndBody, 0, typeAndBody.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc32(typeAndBody));
			s.Write(crc, 0, 4);
		}

		private static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; ++k)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return crc ^ 0xFFFFFFFFu;
		}

		private static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}
	}
}

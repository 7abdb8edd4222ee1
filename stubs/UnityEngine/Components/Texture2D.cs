// Stand-in for Unity's Texture2D: a real pixel array (rows bottom to top), PNG in and out.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		private Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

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

		private Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return m_pixels[y * width + x];
		}

		private void SetPixel(int x, int y, Color color)
		{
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

		// Reads an 8-bit, non-interlaced PNG (grey, grey+alpha, RGB or RGBA); false for anything else.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80)
				return false;
			int w = 0, h = 0, colorType = -1;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int length = ReadInt(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (type == "IHDR")
				{
					w = ReadInt(data, start);
					h = ReadInt(data, start + 4);
					if (data[start + 8] != 8 || data[start + 12] != 0)
						return false;
					colorType = data[start + 9];
				}
				else if (type == "IDAT")
					idat.Write(data, start, length);
				else if (type == "IEND")
					break;
				pos = start + length + 4;
			}

			int channels = colorType == 0 ? 1 : colorType == 4 ? 2 : colorType == 2 ? 3 : colorType == 6 ? 4 : 0;
			if (channels == 0 || w <= 0 || h <= 0)
				return false;

			int stride = w * channels;
			byte[] raw = new byte[(stride + 1) * h];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int read = 0, n;
				while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
					read += n;
			}

			Color[] pixels = new Color[w * h];
			byte[] prev = new byte[stride];
			byte[] line = new byte[stride];
			for (int row = 0; row < h; ++row)
			{
				int filter = raw[row * (stride + 1)];
				Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
				Unfilter(filter, line, prev, channels);
				int y = h - 1 - row;
				for (int x = 0; x < w; ++x)
				{
					int k = x * channels;
					byte r, g, b, a = 255;
					if (channels <= 2)
					{
						r = g = b = line[k];
						if (channels == 2) a = line[k + 1];
					}
					else
					{
						r = line[k]; g = line[k + 1]; b = line[k + 2];
						if (channels == 4) a = line[k + 3];
					}
					pixels[y * w + x] = new Color32(r, g, b, a);
				}
				byte[] t = prev; prev = line; line = t;
			}

			width = w;
			height = h;
			m_pixels = pixels;
			return true;
		}

		private static void Unfilter(int filter, byte[] line, byte[] prev, int bpp)
		{
			for (int i = 0; i < line.Length; ++i)
			{
				int a = i >= bpp ? line[i - bpp] : 0;
				int b = prev[i];
				int c = i >= bpp ? prev[i - bpp] : 0;
				int add;
				switch (filter)
				{
					case 1: add = a; break;
					case 2: add = b; break;
					case 3: add = (a + b) / 2; break;
					case 4:
						int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
						add = pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
						break;
					default: add = 0; break;
				}
				line[i] = (byte)(line[i] + add);
			}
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

		private static int ReadInt(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}
}

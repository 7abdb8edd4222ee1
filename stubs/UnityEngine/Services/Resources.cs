// Stand-in for Unity's Resources and TextAsset: text assets read from the Resources folder beside the program; art and sound are blank assets.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
			{
				TextAsset asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = Path.GetFileName(path);
				return asset;
			}
			// Prefabs, components and unfound text give null. Other types get a blank asset even
			// when no file exists, whereas Unity returns null for any path it cannot find.
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset)) return null;
			return Blank(type, Path.GetFileName(path));
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string[] found = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Frees nothing here. Unity unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// A new blank asset of the type (a texture, sound, material...), built with its plainest constructor.
		internal static Object Blank(Type type, string name)
		{
			if (type.IsAbstract) return null;
			ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Array.Sort(ctors, (a, b) => a.GetParameters().Length.CompareTo(b.GetParameters().Length));
			foreach (ConstructorInfo c in ctors)
			{
				ParameterInfo[] ps = c.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					Type pt = ps[i].ParameterType;
					args[i] = pt == typeof(int) ? 1 : pt == typeof(string) ? name : pt.IsValueType ? Activator.CreateInstance(pt) : null;
				}
				try
				{
					Object asset = (Object)c.Invoke(args);
					asset.name = name;
					return asset;
				}
				catch (TargetInvocationException)
				{
				}
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}
}

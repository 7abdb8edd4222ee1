// The stand-in engine's host side: builds the scene, steps frames and feeds the player's input.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		const int FillDepth = 4;

		public static float FrameTime { get; set; } = 1f / 60f;

		// What the saved scene holds beyond the fields' own types, by "DeclaringType.field": the length of a
		// serialized array (elements are children named field0, field1...), and more components on a field's object.
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		public static readonly Dictionary<string, Type[]> ExtraComponents = new Dictionary<string, Type[]>();
		// The length in seconds of each animation clip the saved scene holds, by the clip's name (a clip not named here has none).
		public static readonly Dictionary<string, float> ClipLengths = new Dictionary<string, float>();

		// Ends the current scene and starts the clocks, input and saved settings afresh.
		public static void Reset()
		{
			Runtime.Clear();
			Time.Reset();
			Input.Clear();
			GUI.Clear();
			Screen.Reset();
			Random.ResetState();
			PlayerPrefs.Load();
		}

		// Runs build with the life cycle held, fills the null serialized references, runs filled (what the scene puts on the
		// filled objects), then wakes the scene.
		public static void BuildScene(Action build, Action filled = null)
		{
			Runtime.s_Hold++;
			try
			{
				build();
				FillReferences();
				if (filled != null) filled();
			}
			finally
			{
				Runtime.s_Hold--;
			}
			if (Runtime.s_Hold == 0) Runtime.WakeAll();
		}

		public static void Step() { Runtime.Step(FrameTime); }

		// Steps frames for that much unscaled time.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void SetTouch(bool down, Vector2 screenPos) { Input.Feed(down, screenPos); }

		public static void SetKey(KeyCode key, bool down) { Input.FeedKey(key, down); }

		public static void ClickGUI(string caption) { GUI.Click(caption); }

		#region Reference filling

		static void FillReferences()
		{
			List<Component> before = new List<Component>();
			foreach (GameObject go in Runtime.Objects()) before.AddRange(go.m_Components);
			Dictionary<Type, Object> single = new Dictionary<Type, Object>();
			Queue<KeyValuePair<MonoBehaviour, int>> work = new Queue<KeyValuePair<MonoBehaviour, int>>();
			foreach (Component c in before)
			{
				if (c is MonoBehaviour) work.Enqueue(new KeyValuePair<MonoBehaviour, int>((MonoBehaviour)c, 0));
			}
			while (work.Count > 0)
			{
				KeyValuePair<MonoBehaviour, int> item = work.Dequeue();
				MonoBehaviour mb = item.Key;
				foreach (FieldInfo f in Cloner.Fields(mb.GetType(), false))
				{
					if (f.FieldType.IsArray && f.GetValue(mb) == null)
					{
						f.SetValue(mb, MakeArray(mb.gameObject, f, item.Value, work));
						continue;
					}
					if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					Object value = f.GetValue(mb) as Object;
					if (value) continue;
					value = FindInChildren(mb.gameObject, f);
					if (value == null) value = OnlyOne(f.FieldType, before, single);
					if (value == null && item.Value < FillDepth) value = MakeChild(mb.gameObject, f.Name, f.FieldType, Key(f), item.Value, work);
					if (value != null) f.SetValue(mb, value);
				}
			}
		}

		static string Plain(string name)
		{
			if (name.StartsWith("m_")) name = name.Substring(2);
			else if (name.StartsWith("_")) name = name.Substring(1);
			return name.ToLowerInvariant();
		}

		static Object Carried(GameObject go, Type type)
		{
			if (type == typeof(GameObject)) return go;
			if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		static Object FindInChildren(GameObject root, FieldInfo f)
		{
			string wanted = Plain(f.Name);
			Queue<Transform> open = new Queue<Transform>(root.transform.m_Children);
			while (open.Count > 0)
			{
				Transform t = open.Dequeue();
				if (Plain(t.name) == wanted)
				{
					Object found = Carried(t.gameObject, f.FieldType);
					if (found != null) return found;
				}
				foreach (Transform c in t.m_Children) open.Enqueue(c);
			}
			return null;
		}

		static Object OnlyOne(Type type, List<Component> before, Dictionary<Type, Object> single)
		{
			if (!typeof(Component).IsAssignableFrom(type)) return null;
			Object found;
			if (single.TryGetValue(type, out found)) return found;
			foreach (Component c in before)
			{
				if (!type.IsInstanceOfType(c)) continue;
				if (found != null)
				{
					found = null;
					break;
				}
				found = c;
			}
			single[type] = found;
			return found;
		}

		static string Key(FieldInfo f) { return f.DeclaringType.Name + "." + f.Name; }

		// A serialized array that no scene set loads empty, or with the length the host gave it.
		static Array MakeArray(GameObject owner, FieldInfo f, int depth, Queue<KeyValuePair<MonoBehaviour, int>> work)
		{
			Type element = f.FieldType.GetElementType();
			int length;
			ArrayLengths.TryGetValue(Key(f), out length);
			Array array = Array.CreateInstance(element, length);
			if (!typeof(Object).IsAssignableFrom(element) || depth >= FillDepth) return array;
			for (int i = 0; i < length; i++) array.SetValue(MakeChild(owner, f.Name + i, element, Key(f), depth, work), i);
			return array;
		}

		static Object MakeChild(GameObject owner, string name, Type type, string key, int depth, Queue<KeyValuePair<MonoBehaviour, int>> work)
		{
			bool component = typeof(Component).IsAssignableFrom(type);
			if (type == typeof(Object)) return null;
			if (type != typeof(GameObject) && !component) return Resources.Blank(type, name);
			if (type.IsAbstract) return null;
			GameObject child = new GameObject(name);
			child.transform.m_Parent = owner.transform;
			owner.transform.m_Children.Add(child.transform);
			Type[] extra;
			if (ExtraComponents.TryGetValue(key, out extra))
			{
				foreach (Type t in extra) child.AddComponent(t);
			}
			Object c = child;
			if (type == typeof(Transform)) c = child.transform;
			else if (type != typeof(GameObject)) c = child.GetComponent(type) ?? child.AddComponent(type);
			foreach (Component added in child.m_Components)
			{
				if (added is MonoBehaviour) work.Enqueue(new KeyValuePair<MonoBehaviour, int>((MonoBehaviour)added, depth + 1));
			}
			return c;
		}

		#endregion
	}
}

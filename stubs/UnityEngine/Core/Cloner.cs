// Part of the stand-in engine: Instantiate's copy of an object's hierarchy, components and serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object s_Skip = new object();

		public static Object Clone(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Runtime.s_Hold++;
			GameObject clone;
			try
			{
				clone = Build(source, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					Component from = pair.Key as Component;
					if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				}
			}
			finally
			{
				Runtime.s_Hold--;
			}
			if (Runtime.s_Hold == 0 && clone.activeInHierarchy) Runtime.Activate(clone);
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		static GameObject Build(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				Runtime.ComponentAdded(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cc = Build(child.gameObject, map);
				cc.transform.m_Parent = t;
				t.m_Children.Add(cc.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			foreach (FieldInfo f in Fields(from.GetType(), engine))
			{
				object value = Copy(f.GetValue(from), map, engine, 0);
				if (value != s_Skip) f.SetValue(to, value);
			}
		}

		// The fields a copy carries: every field of an engine component, the serialized ones of a script.
		public static List<FieldInfo> Fields(Type type, bool all)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (all || IsSerialized(f)) list.Add(f);
				}
			}
			return list;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static object Copy(object value, Dictionary<Object, Object> map, bool shallow, int depth)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			// Any struct is copied whole here, non-serialized fields included; Unity copies a
			// script's custom struct only when it is marked Serializable, and then only its
			// serialized fields.
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string) return value;
			// Values nested deeper than this keep whatever the new object was built with, a
			// shallower cut than Unity's serialization depth limit of 10.
			if (depth > 6) return s_Skip;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item = Copy(array.GetValue(i), map, shallow, depth + 1);
					if (item != s_Skip) copy.SetValue(item, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object c = Copy(item, map, shallow, depth + 1);
					copy.Add(c == s_Skip ? null : c);
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!IsSerialized(f)) continue;
						object v = Copy(f.GetValue(value), map, shallow, depth + 1);
						if (v != s_Skip) f.SetValue(copy, v);
					}
				}
				return copy;
			}
			return shallow ? value : s_Skip;
		}
	}
}

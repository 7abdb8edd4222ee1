// Stand-in for Unity's Object: names, ids, Unity's null rules, Instantiate, Destroy and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Gives each object an id from a static counter and a destroyed flag; equality, the bool
	/// conversion and Destroy treat a destroyed object as null, and the actual destroying, cloning
	/// and scene searches are handed to Runtime and Cloner.
	/// </summary>
	public class Object
	{
		static int s_NextId = 1;

		string m_Name = "";
		int m_InstanceId = s_NextId++;
		internal bool m_Destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		public int GetInstanceID() { return m_InstanceId; }

		public override int GetHashCode() { return m_InstanceId; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null) return false;
			return this == o;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// An asset clone: a copy with its own id and its own arrays, lists and tables.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = s_NextId++;
			copy.m_Destroyed = false;
			for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(this);
					if (value is Array) f.SetValue(copy, ((Array)value).Clone());
					else if (value is ICollection && f.FieldType.GetConstructor(new Type[] { value.GetType() }) != null) f.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
				}
			}
			return copy;
		}

		#region Instantiate

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		#endregion

		#region Destroy

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Runtime.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			Runtime.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// One scene lives at a time here; the object simply stays.
		}

		#endregion

		#region Find

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Runtime.FindActive(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Runtime.FindActive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		#endregion
	}

}

// Part of the stand-in engine: finds and calls the script methods the engine sends by name (Awake, Update, SendMessage...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

		// A method by name on the type or its bases, private or public; with one parameter or none.
		public static MethodInfo Find(Type type, string name, bool oneArg)
		{
			(Type, string, bool) key = (type, name, oneArg);
			MethodInfo found;
			if (s_Cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0) && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			s_Cache[key] = found;
			return found;
		}

		// Calls a message without arguments; a coroutine-shaped one (IEnumerator Start) is started.
		public static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, false);
			if (m != null) Invoke(mb, m, null);
		}

		public static bool CallWith(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name, true);
			if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
			{
				object arg = value;
				Type pt = m.GetParameters()[0].ParameterType;
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				Invoke(mb, m, new object[] { arg });
				return true;
			}
			m = Find(mb.GetType(), name, false);
			if (m == null) return false;
			Invoke(mb, m, null);
			return true;
		}

		public static bool SendToObject(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				any |= CallWith(mb, name, value);
			}
			return any;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}
}

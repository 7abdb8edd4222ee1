// Stand-in for Unity's GameObject: its components, activation, tag, layer, searches and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a component list, an active flag and a Transform made with the object and registered
	/// with Runtime; SetActive, the component lookups (which walk the Transform tree), the name
	/// searches over Runtime's registered objects and the messages all work on that shared state.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		Transform m_Transform;

		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Runtime.Register(this);
			if (components != null)
			{
				foreach (Type t in components) AddComponent(t);
			}
		}

		public Transform transform { get { return m_Transform; } }

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		/// <summary>
		/// Any tag string is simply compared here, even one never defined, whereas Unity reports an
		/// error for a tag missing from its tag list.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		#region Active

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.gameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			if (value)
			{
				m_ActiveSelf = true;
				if (activeInHierarchy) Runtime.Activate(this);
			}
			else
			{
				bool was = activeInHierarchy;
				m_ActiveSelf = false;
				if (was) Runtime.Deactivate(this);
			}
		}

		#endregion

		#region Components

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type a RequireComponent names is added here; Unity also adds the
				// second and third types it names.
				Type need = ((RequireComponent)a).m_Type0;
				if (need != null && GetComponent(need) == null) AddComponent(need);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Runtime.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(false, true, false); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = Collect<T>(true, includeInactive, false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false); }

		public T GetComponentInParent<T>()
		{
			T[] all = Collect<T>(false, false, true);
			return all.Length > 0 ? all[0] : default(T);
		}

		T[] Collect<T>(bool children, bool includeInactive, bool parents)
		{
			List<Component> found = Collect(typeof(T), children, includeInactive, parents);
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++) result[i] = (T)(object)found[i];
			return result;
		}

		List<Component> Collect(Type type, bool children, bool includeInactive, bool parents)
		{
			List<Component> found = new List<Component>();
			if (children) CollectDown(this, type, includeInactive, found);
			else if (parents)
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (includeInactive || t.gameObject.activeInHierarchy) AddOwn(t.gameObject, type, found);
				}
			}
			else AddOwn(this, type, found);
			return found;
		}

		static void CollectDown(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			AddOwn(go, type, found);
			foreach (Transform child in go.m_Transform.m_Children) CollectDown(child.gameObject, type, includeInactive, found);
		}

		static void AddOwn(GameObject go, Type type, List<Component> found)
		{
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
		}

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string first = path.Substring(0, cut);
				foreach (GameObject go in Runtime.Objects())
				{
					if (go.m_Transform.m_Parent == null && go.name == first && go.activeInHierarchy)
					{
						Transform t = go.m_Transform.Find(path.Substring(cut + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				return null;
			}
			foreach (GameObject go in Runtime.Objects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = Messages.SendToObject(this, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = Broadcast(this, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			bool any = Messages.SendToObject(go, methodName, parameter);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) any |= Broadcast(child.gameObject, methodName, parameter);
			return any;
		}

		#endregion
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}

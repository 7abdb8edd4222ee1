// Part of the stand-in engine: the scene's objects, the life cycle, pending destroys, coroutines, animations and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the scene's objects, behaviours, pending destroys, coroutines and played animations in
	/// static lists that Step works through once per frame: Start, the fixed steps with
	/// FixedUpdate, physics and their coroutines, then Update, frame coroutines, animations,
	/// LateUpdate, the rendering callbacks, end-of-frame coroutines and due destroys. Activation,
	/// enabling and destruction keep each behaviour's awoken and enabled flags in step, so Awake,
	/// OnEnable, OnDisable and OnDestroy fire only when those flags show they are due, and s_Hold
	/// above zero delays waking until WakeAll.
	/// </summary>
	internal static class Runtime
	{
		class PendingDestroy
		{
			public Object target;
			public float time;
		}

		static List<GameObject> s_Objects = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<Behaviour> s_Animated = new List<Behaviour>();

		// While above zero, new objects wait with Awake/OnEnable until the hold ends (scene building, cloning).
		public static int s_Hold;

		#region Registry

		public static void Register(GameObject go) { s_Objects.Add(go); }

		public static List<GameObject> Objects() { return new List<GameObject>(s_Objects); }

		public static IEnumerable<Object> FindActive(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		// Ends the scene as Unity unloads one: each enabled behaviour gets OnDisable, then each awoken one OnDestroy.
		public static void Clear()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_OnEnableCalled) continue;
				mb.m_OnEnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
			}
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Destroys.Clear();
			s_Coroutines.Clear();
			s_Animated.Clear();
			s_Hold = 0;
		}

		#endregion

		#region Life cycle

		public static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			if (s_Hold == 0 && c.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		static List<MonoBehaviour> BehavioursIn(GameObject root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Gather(root, list);
			return list;
		}

		static void Gather(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.m_Components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed) list.Add(mb);
			}
			foreach (Transform child in go.transform.m_Children) Gather(child.gameObject, list);
		}

		public static void Activate(GameObject go)
		{
			if (s_Hold > 0) return;
			foreach (MonoBehaviour mb in BehavioursIn(go)) Wake(mb);
			foreach (Animation a in go.GetComponentsInChildren<Animation>()) a.PlayAutomatically();
		}

		public static void Deactivate(GameObject go)
		{
			foreach (MonoBehaviour mb in BehavioursIn(go))
			{
				StopCoroutines(mb, null, null);
				if (mb.m_OnEnableCalled && !mb.gameObject.activeInHierarchy)
				{
					mb.m_OnEnableCalled = false;
					Messages.Call(mb, "OnDisable");
				}
			}
		}

		public static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		// Awake/OnEnable for everything active that has not had them yet (the end of a held stretch).
		public static void WakeAll()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) Wake(mb);
			foreach (Animation a in Object.FindObjectsOfType<Animation>()) a.PlayAutomatically();
		}

		#endregion

		#region Destroy

		public static void QueueDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new PendingDestroy { target = obj, time = Time.time + delay });
		}

		public static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
			if (go != null)
			{
				DestroyObject(go);
				return;
			}
			MonoBehaviour mb = obj as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null, null);
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Messages.Call(mb, "OnDisable");
				}
				if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
				s_Behaviours.Remove(mb);
			}
			Component c = obj as Component;
			if (c != null && c.gameObject != null) c.gameObject.m_Components.Remove(c);
			obj.m_Destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				go.m_ActiveSelf = false;
				Deactivate(go);
				go.m_ActiveSelf = true;
			}
			List<MonoBehaviour> all = BehavioursIn(go);
			foreach (MonoBehaviour mb in all)
			{
				StopCoroutines(mb, null, null);
				if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
			}
			Transform parent = go.transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(go.transform);
			go.transform.m_Parent = null;
			Forget(go);
		}

		static void Forget(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray()) Forget(child.gameObject);
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) s_Behaviours.Remove(mb);
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy d in s_Destroys.ToArray())
			{
				if (d.time > Time.time) continue;
				s_Destroys.Remove(d);
				DestroyNow(d.target);
			}
		}

		#endregion

		#region Coroutines

		public static void StartCoroutine(Coroutine c)
		{
			s_Coroutines.Add(c);
			c.Advance();
		}

		public static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, string method)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!ReferenceEquals(c.m_Owner, owner)) continue;
				if (routine != null && c.m_Routine != routine) continue;
				if (method != null && c.m_MethodName != method) continue;
				c.Stop();
			}
		}

		// Resumes every coroutine waiting for the given point of the frame.
		static void Resume(Coroutine.WaitKind kind)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && c.Ready(kind)) c.Advance();
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		#endregion

		#region Animation

		// The animations and animators that have played; the engine moves them on after Update.
		public static void Animated(Behaviour b)
		{
			if (!s_Animated.Contains(b)) s_Animated.Add(b);
		}

		static void Animate()
		{
			s_Animated.RemoveAll(b => b.m_Destroyed);
			foreach (Behaviour b in s_Animated.ToArray())
			{
				if (!b.isActiveAndEnabled) continue;
				Animation animation = b as Animation;
				if (animation != null) animation.Advance(Time.deltaTime);
				else ((Animator)b).Update(Time.deltaTime);
			}
		}

		#endregion

		#region Frame

		static void Each(string message, bool startFirst)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.isActiveAndEnabled || !mb.m_Awoken) continue;
				if (!mb.m_Started)
				{
					if (!startFirst) continue;
					mb.m_Started = true;
					Messages.Call(mb, "Start");
					if (!mb.isActiveAndEnabled) continue;
				}
				if (message != null) Messages.Call(mb, message);
			}
		}

		public static void Step(float frameTime)
		{
			Time.BeginFrame(frameTime);
			Input.BeginFrame();
			Each(null, true);
			while (Time.NextFixedStep())
			{
				Each("FixedUpdate", true);
				Physics2D.Step(Time.fixedDeltaTime);
				Resume(Coroutine.WaitKind.FixedUpdate);
			}
			Each("Update", true);
			Resume(Coroutine.WaitKind.Frame);
			Animate();
			Each("LateUpdate", false);
			Each("OnRenderObject", false);
			// OnGUI runs once per step here, while Unity sends it several times a frame, once for
			// each GUI event such as layout and repaint.
			Each("OnGUI", false);
			Resume(Coroutine.WaitKind.EndOfFrame);
			RunDestroys();
			PlayerPrefs.Flush();
		}

		#endregion
	}
}

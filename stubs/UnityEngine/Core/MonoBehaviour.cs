// Stand-in for Unity's MonoBehaviour: the game's scripts and their coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_OnEnableCalled;
		internal bool m_Started;

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A null routine gives null here, where Unity throws a NullReferenceException.
			if (routine == null) return null;
			if (m_Destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Runtime.StartCoroutine(c);
			return c;
		}

		// Starts the named coroutine method of this script.
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, false);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
			if (c != null) c.m_MethodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.Stop();
		}

		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, null, methodName); }

		public void StopAllCoroutines() { Runtime.StopCoroutines(this, null, null); }

		#endregion
	}
}

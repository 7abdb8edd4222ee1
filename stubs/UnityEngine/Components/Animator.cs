// Stand-in for Unity's Animator: keeps the state played and its parameters; a state finishes at once.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
		private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		private readonly HashSet<string> m_triggers = new HashSet<string>();
		private string m_stateName = "";

		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime) { m_stateName = stateName ?? ""; }

		// The stand-in has no states to run: stopping leaves the values as they are.
		public void Stop() { }

		public void Update(float deltaTime) { }

		public void Rebind() { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_name = m_stateName;
			info.normalizedTime = 1f;
			return info;
		}

		public void SetTrigger(string name) { m_triggers.Add(name); }
		public void ResetTrigger(string name) { m_triggers.Remove(name); }
		public void SetBool(string name, bool value) { m_bools[name] = value; }
		public bool GetBool(string name) { bool v; return m_bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { m_ints[name] = value; }
		public int GetInteger(string name) { int v; return m_ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
		public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}
}

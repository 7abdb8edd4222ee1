// Stand-in for Unity's Animation: states by name that the engine moves on in game time; nothing is sampled, and a
// clip of a placeholder (length 0) finishes at once.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		private AnimationClip m_clip;

		// The default clip (a blank placeholder when the scene gave none).
		public AnimationClip clip
		{
			get
			{
				if (m_clip == null)
					m_clip = new AnimationClip();
				return m_clip;
			}
			set { m_clip = value; }
		}

		public AnimationState this[string name] { get { return Find(name); } }

		private AnimationState Find(string name)
		{
			AnimationState state;
			return name != null && m_states.TryGetValue(name, out state) ? state : null;
		}

		// A state for a name never added is made with a blank clip of that name.
		private AnimationState GetOrAdd(string name)
		{
			AnimationState state = Find(name);
			if (state == null)
			{
				AnimationClip c = m_clip != null && m_clip.name == name ? m_clip : new AnimationClip();
				c.name = name;
				state = new AnimationState(c, name);
				m_states[name] = state;
			}
			return state;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states.Values)
					if (s.IsRunning)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = Find(name);
			return state != null && state.IsRunning;
		}

		public bool Play() { return Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState state = GetOrAdd(animation ?? "");
			foreach (AnimationState s in m_states.Values)
				if (s != state)
					s.enabled = false;
			state.enabled = true;
			state.time = state.speed >= 0f ? 0f : state.length;
			Runtime.Animated(this);
			return true;
		}

		// As its object becomes active, a default clip that the scene gave plays.
		internal void PlayAutomatically()
		{
			if (m_clip != null)
				Play(m_clip.name);
		}

		// The engine's step: each playing state moves on.
		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in m_states.Values)
				if (s.enabled)
					s.time += s.speed * deltaTime;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState state = Find(name);
			if (state != null)
				state.time = 0f;
		}

		// Nothing to pose: the states' times stay as they are.
		public void Sample() { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }
	}

}

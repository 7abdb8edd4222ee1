// Stand-in for NGUI's ActiveAnimation: plays a clip of an Animation or Animator in real time (so it plays while
// the game is paused) and reports when it ends, at the first Update that finds it over (the next Update for a
// placeholder clip): then the event receiver gets the 'callWhenFinished' message, and the object is disabled
// when the disable condition matches the direction played.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	private Animation m_animation;
	private Animator m_animator;
	private string m_clipName;
	private Direction m_lastDirection = Direction.Toggle;
	private DisableCondition m_disableCondition = DisableCondition.DoNotDisable;
	private bool m_isPlaying = false;
	private GameObject m_eventReceiver;
	private string m_callWhenFinished;

	public GameObject eventReceiver
	{
		get { return m_eventReceiver; }
		set { m_eventReceiver = value; }
	}

	public string callWhenFinished
	{
		get { return m_callWhenFinished; }
		set { m_callWhenFinished = value; }
	}

	public bool isPlaying
	{
		get { return m_isPlaying; }
	}

	// Rewinds the clip to its start
	public void Reset()
	{
		if (m_animation != null) m_animation.Rewind(m_clipName);
	}

	void Update()
	{
		if (!m_isPlaying)
		{
			enabled = false;
			return;
		}

		if (IsClipPlaying())
		{
			// The engine moves the clip on in game time; what the time scale held back is added here.
			float held = Time.unscaledDeltaTime - Time.deltaTime;
			if (m_animation != null) m_animation[m_clipName].time += m_animation[m_clipName].speed * held;
			if (m_animator != null) m_animator.Update(held);
			return;
		}

		m_isPlaying = false;
		enabled = false;

		if (m_eventReceiver != null && !string.IsNullOrEmpty(m_callWhenFinished))
		{
			m_eventReceiver.SendMessage(m_callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}

		if (m_disableCondition != DisableCondition.DoNotDisable && (int)m_lastDirection == (int)m_disableCondition)
		{
			gameObject.SetActive(false);
		}
	}

	private bool IsClipPlaying()
	{
		if (m_animation != null) return m_animation.IsPlaying(m_clipName);
		return m_animator != null && m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
	}

	private void Play(Direction direction, DisableCondition disableCondition)
	{
		if (direction == Direction.Toggle)
		{
			direction = (m_lastDirection == Direction.Forward) ? Direction.Reverse : Direction.Forward;
		}
		m_lastDirection = direction;
		m_disableCondition = disableCondition;
		m_isPlaying = true;
		enabled = true;

		if (m_animation != null) m_animation.Play(m_clipName);
		if (m_animator != null) m_animator.Play(m_clipName);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		return Play(anim, clipName, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		return Play(anim.gameObject, anim, null, clipName, playDirection, enableBeforePlay, disableCondition);
	}

	public static ActiveAnimation Play(Animator anim, string clipName, Direction playDirection)
	{
		return Play(anim, clipName, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
	}

	public static ActiveAnimation Play(Animator anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		return Play(anim.gameObject, null, anim, clipName, playDirection, enableBeforePlay, disableCondition);
	}

	// Null when the object is inactive and may not be enabled first
	private static ActiveAnimation Play(GameObject go, Animation animation, Animator animator, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (!go.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
			go.SetActive(true);
		}

		ActiveAnimation aa = go.GetComponent<ActiveAnimation>();
		if (aa == null) aa = go.AddComponent<ActiveAnimation>();

		aa.m_animation = animation;
		aa.m_animator = animator;
		aa.m_clipName = clipName;
		aa.Play(playDirection, disableCondition);
		return aa;
	}
}

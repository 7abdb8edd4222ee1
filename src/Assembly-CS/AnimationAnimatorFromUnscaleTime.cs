/*
 * Plays any Animation and Animator on this object with unscaled frame time, so they keep moving
 * while Time.timeScale is zero or slowed. Each Update advances the playing states by hand and
 * samples them. It disables the component once no state is still running and nothing loops.
 */
using UnityEngine;

public class AnimationAnimatorFromUnscaleTime : MonoBehaviour
{
	private Animation m_animation;
	private Animator m_animator;

	private void Awake()
	{
		m_animation = GetComponent< Animation >();
		m_animator = GetComponent< Animator >();
	}

	private void Update()
	{
		bool isAnimating = false;

		if( m_animation != null )
		{
			foreach( AnimationState state in m_animation )
			{
				if( m_animation.IsPlaying( state.name ) == false )
					continue;

				float deltaTime = state.speed * Time.unscaledDeltaTime;
				state.time += deltaTime;
				
				if( state.time < state.length )
				{
					isAnimating = true;
				}
				else if( m_animation.clip == null || m_animation.clip.isLooping == false )
				{
					state.time = state.length;
				}
			}
			
			m_animation.Sample();

			isAnimating = isAnimating || ( m_animation.clip != null && m_animation.clip.isLooping );
		}
		
		if( m_animator != null )
		{
			m_animator.Update( Time.unscaledDeltaTime );
			
			AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo( 0 );
			// Clamp01 of normalizedTime reaching exactly 1 means a non-looping Animator state has
			// finished. A looping state keeps the component enabled.
			isAnimating = isAnimating || stateInfo.loop || ( Mathf.Clamp01( stateInfo.normalizedTime ) != 1.0f );
		}
		
		if( isAnimating == false )
		{
			this.enabled = false;
		}
	}
}

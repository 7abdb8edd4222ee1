/*
 * Keeps one component instance per type: Instance searches the scene for a T but never creates
 * one, so it returns null if none exists. Awake destroys the GameObject of any later duplicate and
 * runs OnAwake only for the kept instance.
 */
using UnityEngine;

///
/// Mono Singleton
///
public abstract class MonoSingletonNoCreate<T> : MonoBehaviour where T : MonoSingletonNoCreate<T>
{
	// Singleton
	private static T _instance;
	public static T Instance
	{
		get
		{
			// Search
			if (_instance == null)
				_instance = FindObjectOfType(typeof(T)) as T;

			return _instance;
		}
	}

	private void Awake()
	{
		// Assigned Instance
		if (_instance == null || _instance == this)
		{
			_instance = this as T;
			OnAwake();
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
			return;
		}
	}

	protected virtual void OnAwake() { }
}

using UnityEngine;

///
/// Mono Singleton (creates its object when the scene has none)
///
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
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

			// Create
			if (_instance == null)
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();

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

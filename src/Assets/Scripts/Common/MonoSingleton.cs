using UnityEngine;

///
/// Mono Singleton (creates its object when the scene has none)
///
public abstract class MonoSingleton<T> : MonoSingletonNoCreate<T> where T : MonoSingleton<T>
{
	// Singleton
	public static new T Instance
	{
		get
		{
			// Create
			if (MonoSingletonNoCreate<T>.Instance == null)
				new GameObject(typeof(T).Name).AddComponent<T>();

			return MonoSingletonNoCreate<T>.Instance;
		}
	}
}

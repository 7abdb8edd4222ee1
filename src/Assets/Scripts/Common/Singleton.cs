///
/// Singleton
///
public class Singleton<T> where T : new()
{
	// Singleton
	private static T _instance;
	/// <summary>
	/// Made with new T() on first access, then the same object every time.
	/// </summary>
	public static T Instance
	{
		get
		{
			// Create
			if (_instance == null)
				_instance = new T();

			return _instance;
		}
	}
}

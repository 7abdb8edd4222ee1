// Stand-in for Unity's SceneManager: one scene lives here, so loading prints the scene's name.
using System;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Console.WriteLine("SceneManager.LoadScene: " + sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			// Synchronous here, unlike Unity.
			LoadScene(sceneName);
			return new AsyncOperation();
		}
	}
}

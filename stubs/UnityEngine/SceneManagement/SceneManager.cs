// Stand-in for Unity's SceneManager: one scene lives here, so loading prints and keeps the scene's name.
using System;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static string s_ActiveName = "";

		public static Scene GetActiveScene() { return new Scene(s_ActiveName); }

		public static void LoadScene(string sceneName)
		{
			s_ActiveName = sceneName;
			Console.WriteLine("SceneManager.LoadScene: " + sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			LoadScene(sceneName);
			return new AsyncOperation();
		}
	}

	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name; } }
	}
}

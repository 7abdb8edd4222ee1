/*
 * Maps the Scene enum to scene names and loads them through Unity's scene manager, tracking the
 * current and previous scene. Instance finds an existing component or creates a persistent one
 * named _SceneManager. Awake registers the three scenes once and marks Initialize as current.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// シーンを管理するシングルトンクラス
/// </summary>
public class SceneManager : MonoBehaviour
{
	public enum Scene
	{
		Invalid = -1,
		Initialize = 0,
		Mainmenu = 1,
		Game,
	};
	
	private bool m_isAwake = false;
	private static SceneManager m_instance = null;
	private Scene m_prevScene = Scene.Invalid;
	private Scene m_currentScene = Scene.Invalid;
	private Dictionary<Scene, string> m_dictScenes = new Dictionary<Scene, string>();

	public static SceneManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// シーンの検索
				m_instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
				
				if (m_instance == null)
				{
					//シーンがなければ生成
					GameObject go = new GameObject("_SceneManager");
					// Only the created object is kept across loads; an instance found in the scene
					// is not marked.
					DontDestroyOnLoad(go);
					m_instance = go.AddComponent<SceneManager>();
				}
			}
			
			return m_instance;
		}
	}
	
	void Awake()
	{
		if (m_isAwake == false)
		{
			// サーチされたSceneを保持
			m_instance = this;

			// 管理するSceneの登録
			RegisterScene(Scene.Initialize, "Initialize");
			RegisterScene(Scene.Mainmenu, "Mainmenu");
			RegisterScene(Scene.Game, "Game");
			m_isAwake = true;

			// ロードしたシーンを保持
			m_currentScene = Scene.Initialize;
		}
	}
	
	public void ChangeScene(Scene scene)
	{
		ChangeScene(scene, false);
	}

	public void ChangeSceneAsync(Scene scene)
	{
		ChangeScene(scene, true);
	}

	private void ChangeScene(Scene scene, bool isAsync)
	{
		// Sceneの切り替え
		if (m_dictScenes.ContainsKey(scene))
		{
			// Unregistered scenes are ignored with no state change. Otherwise the current and
			// previous scenes update before loading starts, even for the asynchronous load.
			m_prevScene = m_currentScene;
			m_currentScene = scene;
			
			if (isAsync)
			{
				// Fully qualified because this class's own name hides Unity's SceneManager.
				UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_dictScenes[scene]);
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene(m_dictScenes[scene]);
			}
		}
	}
	
	private void RegisterScene(Scene scene, string name)
	{
		m_dictScenes.Add(scene, name);
	}

	public Scene CurrentScene
	{
		get { return m_currentScene; }
	}

	public string CurrentSceneName
	{
		// Awake sets a registered scene, so this lookup holds from then on.
		get { return m_dictScenes[CurrentScene]; }
	}

	public Scene PrevScene
	{
		get { return m_prevScene; }
	}
}

/*
 * A debug component that calls Init on the PlatformManager singleton in Awake. It draws two
 * 100-pixel buttons at the screen's top left, which rerun Init or call Login with true.
 */
using UnityEngine;

//////////////////////////////
public class TestPlatformManager : MonoBehaviour
{
	//////////////////////////////
	public TestPlatformManager()
	{
		
	}

	//////////////////////////////
	void Awake()
	{
        MonoSingletonNoCreate<PlatformManager>.Instance.Init();
	}

	//////////////////////////////
	void OnGUI()
	{
		if ( GUI.Button( new Rect( 0, 0, 100, 100 ), "Init" ) )
		{
            MonoSingletonNoCreate<PlatformManager>.Instance.Init();
		}
		
		if ( GUI.Button( new Rect( 0, 100, 100, 100 ), "Login" ) )
		{
			MonoSingletonNoCreate<PlatformManager>.Instance.Login( true );
		}
	}
}

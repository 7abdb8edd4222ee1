using UnityEngine;

///
/// Effect put on a wall (WallEffectManager plays it)
///
public class WallEffectObjectBase : MonoBehaviourObject
{
	#region Variables
	private WallObject m_wallObject;
	#endregion

	#region Public methods
	public void Play(WallObject wallObject)
	{
		m_wallObject = wallObject;

		Utility.SetParentSaveChildLocalTranform(wallObject._transform, _transform);

		SetActive(true);
	}

	public void Stop()
	{
		m_wallObject = null;

		SetActive(false);
	}
	#endregion

	#region Extended methods
	// Works on a ball going up to its wall (not a boost ball)
	protected bool IsPlayEffect(BallObject ballObject)
	{
		return m_wallObject != null && m_wallObject._activeSelf && ballObject.IsUpDirection && !ballObject.IsBoost;
	}
	#endregion
}

/*
 * Base class for scene objects that looks up its Transform, GameObject and Rigidbody2D once, on
 * first access, and keeps them. Position, local position, active state and SetActive all go
 * through those kept references.
 */
using UnityEngine;

///
/// MonoBehaviour with cached components
///
public class MonoBehaviourObject : MonoBehaviour
{
	// Cache (subclasses keep their own Awake, so filled on first use)
	private Transform m_transform;
	private GameObject m_gameObject;
	private Rigidbody2D m_rigidbody2D;

	public void SetActive(bool isActive)
	{
		_gameObject.SetActive(isActive);
	}

	public Transform _transform
	{
		get
		{
			if (m_transform == null)
				m_transform = transform;

			return m_transform;
		}
	}

	public GameObject _gameObject
	{
		get
		{
			if (m_gameObject == null)
				m_gameObject = gameObject;

			return m_gameObject;
		}
	}

	public Rigidbody2D _rigidbody2D
	{
		get
		{
			// When the object has no Rigidbody2D, the field stays null, so the lookup runs again
			// on every access.
			if (m_rigidbody2D == null)
				m_rigidbody2D = GetComponent<Rigidbody2D>();

			return m_rigidbody2D;
		}
	}

	public Vector3 _position
	{
		get { return _transform.position; }
		set { _transform.position = value; }
	}

	public Vector3 _localPosition
	{
		get { return _transform.localPosition; }
		set { _transform.localPosition = value; }
	}

	public bool _activeSelf
	{
		get { return _gameObject.activeSelf; }
	}
}

/*
 * Pool of poolCount clones of a template component, all made in Awake under this object. GetObject
 * hands them out in turn, so once every clone has been handed out, the oldest one is taken back
 * and reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class TObjectPool<T> : MonoBehaviourObject where T : Component
{
	public T originalObject; // 原型となるObject
	public int poolCount = 100;

	private Queue<T> m_qObject = new Queue<T>();

	// Object生成
	void Awake()
	{
		// 原型をInactiveにする
		originalObject.gameObject.SetActive(false);

		for (int i = 0; i < poolCount; i++)
		{
			T obj = Instantiate(originalObject) as T;
			m_qObject.Enqueue(obj);
			Utility.SetParentSaveChildLocalTranform(_transform, obj.transform);
		}
	}

	// 一番古いObjectをInactiveにして返す
	public T GetObject()
	{
		// Taking from the front and putting back at the end rotates the queue, so the object stays
		// in the pool. It comes back inactive for the caller to set up. With poolCount 0 the queue
		// is empty, and Dequeue throws.
		T obj = m_qObject.Dequeue();
		obj.gameObject.SetActive(false);
		m_qObject.Enqueue(obj);

		return obj;
	}

	// 全てのObject返す
	public List<T> GetAllObject()
	{
		return new List<T>(m_qObject.ToArray());
	}
}

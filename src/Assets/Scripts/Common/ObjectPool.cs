/*
 * Creates poolCount inactive copies of the template under this transform at Awake and hands them
 * out in a fixed rotation; GetAllObject returns a new list of every copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviourObject {
	public GameObject originalObject; // 原型となるGameObject
	public int poolCount = 100;
	
	public Queue<GameObject> m_qObject = new Queue<GameObject>();
	// Object生成
	void Awake() {
		// 原型をInactiveにする
		originalObject.SetActive(false);

		for (int i = 0; i < poolCount; i++) {
			GameObject obj = GameObject.Instantiate(originalObject) as GameObject;
			m_qObject.Enqueue(obj);
			Utility.SetParentSaveChildLocalTranform(_transform, obj.transform);
		}

	}

	// ActiveになっていないObject返す
	public GameObject GetObject() {
		// Takes the front object, deactivates it and puts it at the back, whether or not it was
		// still active.
		GameObject obj = m_qObject.Dequeue();
		obj.SetActive(false);
		m_qObject.Enqueue(obj);

		return obj;
	}

	// 全てのObject返す
	public List<GameObject> GetAllObject()
	{
		return new List<GameObject>(m_qObject.ToArray());
	}
}

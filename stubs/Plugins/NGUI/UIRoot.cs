// Stand-in for NGUI's UIRoot: the top of an interface hierarchy. Every enabled root is listed
// (destroyed ones drop out), and Broadcast sends a message to everything below every root.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	private static List<UIRoot> s_list = new List<UIRoot>();

	public static List<UIRoot> list
	{
		get
		{
			s_list.RemoveAll(root => root == null);
			return s_list;
		}
	}

	void Awake()
	{
		if (!s_list.Contains(this)) s_list.Add(this);
	}

	void OnEnable()
	{
		if (!s_list.Contains(this)) s_list.Add(this);
	}

	void OnDisable()
	{
		s_list.Remove(this);
	}

	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in list.ToArray())
		{
			root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

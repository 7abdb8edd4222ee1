/*
 * Each request is kept in a list as a WWWObject, its url passed through GameServerManager.MakeUrl,
 * and run by a coroutine that polls a new WWW every frame until it is done, replacing a failed one
 * while retries remain. The finished object leaves the list before its callback gets it, and the
 * callback judges the outcome with IsSuccess. ClearAll stops those coroutines and disposes their
 * pending WWWs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///
/// Web requests: loads a url (a page of the game server when relative) and calls back when done
///
public class WWWManager : MonoSingleton<WWWManager>
{
	public class WWWObject
	{
		public WWW www;
		public string url;
		public byte[] postData;
		public Dictionary<string, string> headers;
		public Action<WWWObject> eventComplete;
		public int retryCount;
	}

	private List<WWWObject> m_vWWWObject = new List<WWWObject>();

	#region Public Function
	// GET, tried again up to retryCount times when it fails
	public void LoadWWWAsync(string url, Action<WWWObject> eventComplete, int retryCount)
	{
		Load(new WWWObject() { url = url, eventComplete = eventComplete, retryCount = retryCount });
	}

	// POST
	public void LoadWWWAsync(string url, byte[] postData, Dictionary<string, string> headers, Action<WWWObject> eventComplete)
	{
		Load(new WWWObject() { url = url, postData = postData, headers = headers, eventComplete = eventComplete });
	}

	public bool IsSuccess(WWWObject wwwObject)
	{
		return wwwObject != null && wwwObject.www != null && wwwObject.www.isDone && string.IsNullOrEmpty(wwwObject.www.error);
	}

	// Drops every request still loading; their callbacks are not called
	public void ClearAll()
	{
		StopAllCoroutines();
		foreach (WWWObject wwwObject in m_vWWWObject)
		{
			if (wwwObject.www != null)
				wwwObject.www.Dispose();
		}
		m_vWWWObject.Clear();
	}
	#endregion

	#region Private Function
	private void Load(WWWObject wwwObject)
	{
		wwwObject.url = Singleton<GameServerManager>.Instance.MakeUrl(wwwObject.url);
		m_vWWWObject.Add(wwwObject);
		StartCoroutine(WaitAndComplete(wwwObject));
	}

	private IEnumerator WaitAndComplete(WWWObject wwwObject)
	{
		while (true)
		{
			if (wwwObject.postData == null)
				wwwObject.www = new WWW(wwwObject.url);
			else
				wwwObject.www = new WWW(wwwObject.url, wwwObject.postData, wwwObject.headers ?? new Dictionary<string, string>());

			while (!wwwObject.www.isDone)
				yield return null;

			// A POST never retries, since its retryCount stays 0. With retryCount 2, a failing GET
			// is sent up to three times, and the callback gets the last failed WWW without it
			// being disposed.
			if (IsSuccess(wwwObject) || wwwObject.retryCount <= 0)
				break;

			wwwObject.www.Dispose();
			--wwwObject.retryCount;
		}

		m_vWWWObject.Remove(wwwObject);
		Utility.SafeInvoke(wwwObject.eventComplete, wwwObject);
	}
	#endregion
}

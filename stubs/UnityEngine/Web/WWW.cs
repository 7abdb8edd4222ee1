// Stand-in for Unity's WWW: requests to http(s) addresses are answered by servers registered in-process; the answer is ready on the next frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWRequest
	{
		public string url;
		public byte[] postData;
		public Dictionary<string, string> headers;
	}

	public class WWWResponse
	{
		public int status = 200;
		public byte[] body;
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly Dictionary<string, Func<WWWRequest, WWWResponse>> s_Servers = new Dictionary<string, Func<WWWRequest, WWWResponse>>();

		readonly string m_Url;
		readonly int m_Frame;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;

		// Answers requests whose address starts with urlPrefix (the longest prefix wins).
		public static void RegisterServer(string urlPrefix, Func<WWWRequest, WWWResponse> handler) { s_Servers[urlPrefix] = handler; }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_Frame = Time.frameCount;
			Answer(new WWWRequest { url = url, postData = postData, headers = headers ?? new Dictionary<string, string>() });
		}

		void Answer(WWWRequest request)
		{
			Func<WWWRequest, WWWResponse> handler = null;
			string best = null;
			foreach (KeyValuePair<string, Func<WWWRequest, WWWResponse>> pair in s_Servers)
			{
				if (m_Url.StartsWith(pair.Key, StringComparison.Ordinal) && (best == null || pair.Key.Length > best.Length))
				{
					best = pair.Key;
					handler = pair.Value;
				}
			}
			bool web = m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
			// Without a matching registered server, or when offline, the request fails with a
			// connect error. Unity sends it over the network.
			if (!web || handler == null || Application.internetReachability == NetworkReachability.NotReachable)
			{
				m_Error = "Cannot connect to destination host";
				return;
			}
			WWWResponse response;
			try
			{
				response = handler(request);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				return;
			}
			m_Bytes = response.body ?? new byte[0];
			if (response.status >= 400) m_Error = response.status + " " + (System.Net.HttpStatusCode)response.status;
		}

		/// <summary>
		/// Done on the first frame after the request, whatever its size. Unity is done only once
		/// the download finishes.
		/// </summary>
		public bool isDone { get { return Time.frameCount > m_Frame; } }

		public override bool keepWaiting { get { return !isDone; } }

		public string error { get { return isDone ? m_Error : null; } }

		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// A blank texture stands for the picture the answer holds.
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) m_Texture = new Texture2D(2, 2);
				return m_Texture;
			}
		}

		/// <summary>
		/// Does nothing here. Unity's Dispose aborts an unfinished request.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<string> m_Fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields)); } }
	}
}

// Stand-in for Unity's AndroidJavaObject: the one Java class the game asks about, java.io.File, answered from the file system.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		readonly object[] m_Args;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			m_Args = args;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (m_ClassName == "java.io.File" && methodName == "exists") return (T)(object)File.Exists((string)m_Args[0]);
			Console.WriteLine("AndroidJavaObject " + m_ClassName + "." + methodName + ": not available");
			return default(T);
		}

		public void Dispose() { }
	}
}

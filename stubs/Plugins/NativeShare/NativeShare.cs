// Stand-in for the device's share sheet: prints what it would share.
using UnityEngine;

public static class NativeShare
{
	public static void Share(string path, string subject, string title, string text)
	{
		Debug.Log(string.Format("[Share] would share {0}: {1}", path, text));
	}
}

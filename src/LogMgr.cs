using UnityEngine;

/// <summary>
/// Writes log lines under a channel name.
/// </summary>
public class LogMgr
{
	public static void log(string channel, string msg)
	{
		Debug.Log("[" + channel + "] " + msg);
	}
}

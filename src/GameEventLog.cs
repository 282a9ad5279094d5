using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the game event lines shown to the player, newest last.
/// </summary>
public class GameEventLog : MonoBehaviour
{
	public static GameEventLog instance;

	public List<string> listEvents = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void onGameEvent(string text)
	{
		listEvents.Add(text);
		Debug.Log("event: " + text);
	}
}

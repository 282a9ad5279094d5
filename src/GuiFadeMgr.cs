using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the screen out in real time, so a fade also ends while the game runs slowed or paused.
/// The listener gets onFadeOutStart at once and onFadeOutComplete once alpha reaches 1.
/// </summary>
public class GuiFadeMgr : MonoBehaviour
{
	public static GuiFadeMgr instance;

	public float alpha;

	void Awake()
	{
		instance = this;
	}

	public void fadeOut(float from, float time, GameObject listener)
	{
		alpha = from;
		listener.SendMessage("onFadeOutStart", SendMessageOptions.DontRequireReceiver);
		StartCoroutine(doFadeOut(from, time, listener));
	}

	private IEnumerator doFadeOut(float from, float time, GameObject listener)
	{
		float timeStart = Time.realtimeSinceStartup;
		while (alpha < 1)
		{
			yield return null;
			float t = (Time.realtimeSinceStartup - timeStart) / time;
			alpha = t >= 1 ? 1 : from + (1 - from) * t;
		}
		listener.SendMessage("onFadeOutComplete", SendMessageOptions.DontRequireReceiver);
	}
}

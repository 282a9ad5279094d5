using UnityEngine;

/// <summary>
/// Marks the pause position; warmUp moves the main camera there.
/// </summary>
public class WarmupCam : MonoBehaviour
{
	public static WarmupCam instance;

	void Awake()
	{
		instance = this;
	}

	public void warmUp()
	{
		Camera.main.transform.position = transform.position;
		Camera.main.transform.rotation = transform.rotation;
	}
}

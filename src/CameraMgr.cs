using UnityEngine;

/// <summary>
/// Holds the current camera mode.
/// </summary>
public class CameraMgr : MonoBehaviour
{
	public enum Mode
	{
		Third,
		First,
		Inventory,
		Ride,
	}

	public static CameraMgr instance;

	public Mode cameraModeId = Mode.Third;

	void Awake()
	{
		instance = this;
	}
}

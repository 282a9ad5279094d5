using UnityEngine;

/// <summary>
/// A cutscene; cutSceneIsRunning is set while one plays.
/// </summary>
public class CutScene : MonoBehaviour
{
	public static bool cutSceneIsRunning = false;
}

using UnityEngine;

/// <summary>
/// An actor's model; RESOURCE_BASE is the resource folder of the global prefabs.
/// </summary>
public class GameModel : MonoBehaviour
{
	public static string RESOURCE_BASE = "Prefabs/";
}

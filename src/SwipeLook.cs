using UnityEngine;

/// <summary>
/// Look control; sensitivity scales the swipe.
/// </summary>
public class SwipeLook : MonoBehaviour
{
	public float sensitivity;
}

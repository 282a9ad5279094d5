using UnityEngine;

/// <summary>
/// Marks an item lying in the world with its definition's id.
/// </summary>
public class WorldItem : MonoBehaviour
{
	public int itemId;
}

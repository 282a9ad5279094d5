using UnityEngine;

/// <summary>
/// A placed vehicle; initGlobalPrefab puts it at its record's position and rotation.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public GlobalPrefab globalPrefab;

	public void initGlobalPrefab(GlobalPrefab gp)
	{
		globalPrefab = gp;
		transform.position = gp.pos;
		transform.rotation = Quaternion.Euler(gp.rot);
	}
}

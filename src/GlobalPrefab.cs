using UnityEngine;

/// <summary>
/// A prefab placed in the world under a global id, with its scene, pose and two data values; it
/// holds the object made from it while that scene is loaded.
/// </summary>
public class GlobalPrefab
{
	public string globalId;
	public string prefabName;
	public string scene;
	public Vector3 pos;
	public Vector3 rot;
	public int data1;
	public float data2;

	protected GameObject gameObject;

	public GlobalPrefab(string id, string prefab, string scene, Vector3 pos, Vector3 rot)
	{
		this.globalId = id;
		this.prefabName = prefab;
		this.scene = scene;
		this.pos = pos;
		this.rot = rot;
	}

	public GameObject getGameObject()
	{
		return gameObject;
	}

	public void setGameObject(GameObject o)
	{
		gameObject = o;
	}

	/// <summary>
	/// Destroys the object and forgets it.
	/// </summary>
	public void clearGameObject()
	{
		if (gameObject != null)
		{
			Object.Destroy(gameObject);
		}
		gameObject = null;
	}
}

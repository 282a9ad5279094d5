using UnityEngine;

/// <summary>
/// Helpers over object hierarchies.
/// </summary>
public class GameUtil
{
	public static void setActiveState(GameObject obj, bool state)
	{
		obj.SetActive(state);
	}

	public static void setLayerRecursively(GameObject obj, int layer)
	{
		obj.layer = layer;
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			setLayerRecursively(obj.transform.GetChild(i).gameObject, layer);
		}
	}

	public static void hideAllTrailRenderers(GameObject obj)
	{
		TrailRenderer trail = obj.GetComponent<TrailRenderer>();
		if (trail != null)
		{
			trail.enabled = false;
		}
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			hideAllTrailRenderers(obj.transform.GetChild(i).gameObject);
		}
	}

	public static bool convertIntToBool(int value)
	{
		return value != 0;
	}

	/// <summary>
	/// The first object named name anywhere below obj, active or not; null if there is none.
	/// </summary>
	public static GameObject FindFromBase(GameObject obj, string name)
	{
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			GameObject child = obj.transform.GetChild(i).gameObject;
			if (child.name == name)
			{
				return child;
			}
			GameObject found = FindFromBase(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}

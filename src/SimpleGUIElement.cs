using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A GUI element placed in GUI-relative coordinates (0..1 of the screen) through its transform's
/// x and y. Every element is in listAll from its Awake until it is destroyed.
/// </summary>
public class SimpleGUIElement : MonoBehaviour
{
	public static List<SimpleGUIElement> listAll = new List<SimpleGUIElement>();

	public bool isEnabled = true;

	protected virtual void Awake()
	{
		listAll.Add(this);
	}

	void OnDestroy()
	{
		listAll.Remove(this);
	}

	public void setPositionGuiRelative(Vector2 pos)
	{
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	public void show(bool immediate)
	{
		isEnabled = true;
		GameUtil.setActiveState(gameObject, true);
	}

	public void hide(bool immediate)
	{
		isEnabled = false;
		GameUtil.setActiveState(gameObject, false);
	}
}

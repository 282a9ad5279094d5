using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled objects: those handed out wait in listPending until returnAllPending deactivates them
/// and takes them back into listPool.
/// </summary>
public class ObjectPoolMgr : MonoBehaviour
{
	public static ObjectPoolMgr instance;

	public List<GameObject> listPending = new List<GameObject>();
	public List<GameObject> listPool = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	public void returnAllPending()
	{
		foreach (GameObject o in listPending)
		{
			GameUtil.setActiveState(o, false);
			listPool.Add(o);
		}
		listPending.Clear();
	}
}

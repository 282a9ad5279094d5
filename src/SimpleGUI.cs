using UnityEngine;

/// <summary>
/// The GUI root. It initializes on its first frame and then calls the callback given to
/// setGuiInitCallback (at once, if it is given later). timeDeltaReal is the unscaled frame time.
/// </summary>
public class SimpleGUI : MonoBehaviour
{
	public static SimpleGUI instance;

	static System.Action guiInitCallback;
	static bool guiInitialized = false;

	public float timeDeltaReal;
	protected float timeLastFrame;

	public static void setGuiInitCallback(System.Action callback)
	{
		guiInitCallback = callback;
		if (guiInitialized)
		{
			callback();
		}
	}

	void Awake()
	{
		instance = this;
		guiInitialized = false;
		timeLastFrame = Time.realtimeSinceStartup;
	}

	void Update()
	{
		timeDeltaReal = Time.realtimeSinceStartup - timeLastFrame;
		timeLastFrame = Time.realtimeSinceStartup;
		if (!guiInitialized)
		{
			guiInitialized = true;
			if (guiInitCallback != null)
			{
				guiInitCallback();
			}
		}
	}

	public void hideAllElements()
	{
		foreach (SimpleGUIElement e in SimpleGUIElement.listAll.ToArray())
		{
			e.hide(true);
		}
	}
}

using UnityEngine;

/// <summary>
/// Base of the game's central manager. Update calls onFrame every frame and, while the game is not
/// paused, onGameTick once every TICK_SECONDS of game time; the other hooks run on pause, unpause,
/// save, load and scene change.
/// </summary>
public class GameMgr : MonoBehaviour
{
	public static int DEVICE_GEN1 = 1;
	public static int DEVICE_GEN2 = 2;
	public static int DEVICE_GEN3 = 3;
	/// <summary>
	/// Set by detectDeviceGen; a device above DEVICE_GEN3 gets DEVICE_GEN3 + 1.
	/// </summary>
	public static int DEVICE_GEN = DEVICE_GEN3 + 1;
	/// <summary>
	/// 0 when the GPU is not a Tegra; otherwise 3, 4, 5 (K1) or 6 (X1).
	/// </summary>
	public static int TEGRA_LEVEL = 0;

	public static int STANDARD_QUALITY = 0;
	public static int HIGH_QUALITY = 1;
	public static int SUPERIOR_QUALITY = 2;

	/// <summary>
	/// 30 ticks make a real minute, so a tick comes every 2 seconds.
	/// </summary>
	protected static float TICK_SECONDS = 2.0f;
	/// <summary>
	/// Time.time of the last tick.
	/// </summary>
	public static float timeLastTick;

	protected bool gamePaused = false;

	/// <summary>
	/// Below 1 GB of memory is DEVICE_GEN1, below 2 GB DEVICE_GEN2, below 3 GB DEVICE_GEN3.
	/// </summary>
	public static void detectDeviceGen()
	{
		int mem = SystemInfo.systemMemorySize;
		if (mem < 1024)
		{
			DEVICE_GEN = DEVICE_GEN1;
		}
		else if (mem < 2048)
		{
			DEVICE_GEN = DEVICE_GEN2;
		}
		else if (mem < 3072)
		{
			DEVICE_GEN = DEVICE_GEN3;
		}
		else
		{
			DEVICE_GEN = DEVICE_GEN3 + 1;
		}

		string gpu = SystemInfo.graphicsDeviceName;
		TEGRA_LEVEL = 0;
		if (gpu.Contains("Tegra"))
		{
			if (gpu.Contains("X1")) TEGRA_LEVEL = 6;
			else if (gpu.Contains("K1")) TEGRA_LEVEL = 5;
			else if (gpu.Contains("4")) TEGRA_LEVEL = 4;
			else TEGRA_LEVEL = 3;
		}
	}

	public static int getDefaultGraphicsQuality()
	{
		if (DEVICE_GEN == DEVICE_GEN1 || DEVICE_GEN == DEVICE_GEN2)
		{
			return STANDARD_QUALITY;
		}
		if (DEVICE_GEN == DEVICE_GEN3)
		{
			return HIGH_QUALITY;
		}
		return SUPERIOR_QUALITY;
	}

	/// <summary>
	/// Starts the tick clock unpaused.
	/// </summary>
	protected void initAwake()
	{
		gamePaused = false;
		timeLastTick = Time.time;
	}

	/// <summary>
	/// A platform sign-in service would start here; that service is not rebuilt, so the game runs
	/// signed out.
	/// </summary>
	protected void initSocial()
	{
		Debug.Log("social sign-in not available: playing signed out");
	}

	void Update()
	{
		onFrame();
		if (!gamePaused && Time.time - timeLastTick >= TICK_SECONDS)
		{
			timeLastTick = Time.time;
			onGameTick();
		}
	}

	public void pauseGame()
	{
		if (gamePaused)
		{
			return;
		}
		gamePaused = true;
		onPause();
	}

	public void unpauseGame()
	{
		if (!gamePaused)
		{
			return;
		}
		gamePaused = false;
		onUnpause();
	}

	public bool isGamePaused()
	{
		return gamePaused;
	}

	public void notifyChangeScene()
	{
		onSceneChange();
	}

	public virtual void onFrame() { }
	public virtual void onGameTick() { }
	public virtual void onPause() { }
	public virtual void onUnpause() { }
	public virtual void onGameSave() { }
	public virtual void onGameSaveLate() { }
	public virtual void onGameLoad() { }
	public virtual void onSceneChange() { }
}

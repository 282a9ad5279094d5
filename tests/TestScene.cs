/*
 * Resets the engine and shared static game state to fixed values, then builds a scene; tests run
 * one at a time because they all share these statics.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and game state, then the example's scene with MyGameMgr awake.
/// </summary>
public static class TestScene
{
	public static void resetEngine()
	{
		Engine.reset();
		SystemInfo.systemMemorySize = 8192;
		SystemInfo.graphicsDeviceName = "Null Device";
		MyGameMgr.isVR = false;
		MyGameMgr.gameTick = 0;
		MyGameMgr.maxNpcRange = MyGameMgr.DEFAULT_NPC_RANGE;
		MyGameMgr.globalState = MyGameMgr.GlobalState.MAIN_MENU;
		MyGameMgr.setTicksPerHour(20);
		CutScene.cutSceneIsRunning = false;
		GameConfig.activeSlotIndex = 0;
	}

	public static GameScene build()
	{
		// Reset first so the new scene starts from these defaults.
		resetEngine();
		return new GameScene();
	}

	public static bool saved()
	{
		// With a null default, this is true only once slot 0 holds a saved string.
		return PlayerPrefs.GetString("SaveSlot0", null) != null;
	}
}

public class EffectsProbe : MonoBehaviour
{
	public int configured;

	void onConfigureEffects()
	{
		configured++;
	}
}

using UnityEngine;

/// <summary>
/// Saves and loads the game into numbered slots: the manager writes its data into GameDataMgr's
/// tables, which are kept in PlayerPrefs under the slot.
/// </summary>
public class GameState
{
	static string getSlotKey(int slot)
	{
		return "SaveSlot" + slot;
	}

	public static void saveGame(int slot)
	{
		GameMgr mgr = (GameMgr)Object.FindObjectOfType(typeof(GameMgr));
		mgr.onGameSave();
		mgr.onGameSaveLate();
		GameDataMgr.dataMgr.saveTables(getSlotKey(slot));
	}

	public static void loadGame(int slot)
	{
		GameDataMgr.dataMgr.loadTables(getSlotKey(slot));
		GameMgr mgr = (GameMgr)Object.FindObjectOfType(typeof(GameMgr));
		mgr.onGameLoad();
	}
}

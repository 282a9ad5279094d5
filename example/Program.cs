// Plays the Unity engine's part for MyGameMgr: builds the scene, steps frames and sends the
// engine's messages, printing what the game logs.
using UnityEngine;

public class Program
{
	public static void Main()
	{
		// These preferences are set before the scene is built, so they are already present when
		// its objects start up.
		PlayerPrefs.SetFloat(MyGameMgr.OPTION_MUSIC_VOLUME, 0.8f);
		PlayerPrefs.SetFloat("AttackButtonX", 0.7f);
		PlayerPrefs.SetFloat("AttackButtonY", 0.3f);
		GameScene scene = new GameScene();
		MyGameMgr mgr = scene.mgr;
		System.Console.WriteLine("options: sensitivity " + GameObject.Find("SwipeLook").GetComponent<SwipeLook>().sensitivity
			+ ", VIEW_FACTOR " + MyGameMgr.VIEW_FACTOR + ", volume " + mgr.GetComponent<AudioSource>().volume
			+ ", graphics quality " + MyGameMgr.optionGraphicsQuality);

		MyGameMgr.globalState = MyGameMgr.GlobalState.PLAY;
		mgr.showMessage("Welcome to town");
		// Eighty frames of 0.125 s make 10 s. At timeScale 1, GameMgr.Update calls onGameTick at
		// 2, 4, 6, 8 and 10 s of game time.
		GameScene.run(80, 0.125f);
		System.Console.WriteLine("after 10 s: " + MyGameMgr.gameTick + " ticks, " + MyGameMgr.getTimeDesc(MyGameMgr.gameTick)
			+ ", message shown: " + mgr.txtGameMessage.isEnabled + ", attack button at " + scene.player.attackButton.transform.position);
		foreach (GameActorNpc npc in scene.npcs)
		{
			System.Console.WriteLine(npc.name + " active: " + npc.gameObject.activeSelf);
		}

		mgr.pauseGame();
		// While paused, Update still calls onFrame but skips onGameTick.
		GameScene.run(2, 0.125f);
		System.Console.WriteLine("paused, camera mode " + CameraMgr.instance.cameraModeId + ", post-GUI camera active: " + scene.postGuiCam.activeSelf);
		mgr.unpauseGame();

		Engine.broadcast("OnApplicationPause", true);
		// GameState keeps slot 0 under "SaveSlot0" as newline-joined table names. The line prints
		// null if nothing was saved.
		System.Console.WriteLine("saved on pause: " + PlayerPrefs.GetString("SaveSlot0", null));

		mgr.travelToLocation(new LocationDef { sceneName = "Harbor", targetObjectName = "Pier" });
		// These 15 frames of 0.125 s give the travel 1.875 s.
		GameScene.run(15, 0.125f);
		System.Console.WriteLine("travelled: level " + Application.loadedLevelName + ", scene " + scene.player.currentScene + ", link " + GameConfig.linkTarget);
		Engine.broadcast("OnApplicationQuit");
	}
}

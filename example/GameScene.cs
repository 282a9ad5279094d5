// Plays the Unity engine's part: builds what the game's scene would hold (scenes are not
// written; the prefabs are blank placeholders), then activates MyGameMgr so its Awake runs.
using UnityEngine;
using System.Collections.Generic;

public class GameScene
{
	public GameObject mainCam;
	public GameObject postGuiCam;
	public GameObject worldMapAnchor;
	public GameActorPlayer player;
	public List<GameActorNpc> npcs = new List<GameActorNpc>();
	public GameObject imageEffectMgr;
	public MyGameMgr mgr;

	/// <summary>
	/// Player at the origin on the ground (top at y 0); NPCs at 5 (friendly layer), 2500 and 3200
	/// units; the pause anchor at (0, 50, 0).
	/// </summary>
	public GameScene()
	{
		// The tag, an enabled Camera and an active object are all that Camera.main checks, so this
		// object becomes the main camera that updateViewFactor and WarmupCam.warmUp move and clip.
		mainCam = create("Main Camera", 0, 2, -5);
		mainCam.tag = "MainCamera";
		mainCam.AddComponent<Camera>();
		postGuiCam = create("CameraPostGui", 0, 0, 0);
		// This camera starts with its Camera disabled.
		postGuiCam.AddComponent<Camera>().enabled = false;
		create("tPostGuiCamPlayer", 1, 2, 3);
		worldMapAnchor = create("tPostGuiCamWorldMap", 100, 200, 300);
		// MapLabel is parented under the world-map anchor, so it moves with that anchor.
		create("MapLabel", 0, 0, 0).transform.SetParent(worldMapAnchor.transform);
		create("GameIconMgr", 0, 0, 0).AddComponent<IconConfigMgr>();
		create("BackgroundFade", 0, 0, 0).AddComponent<GuiFader>();
		create("SwipeLook", 0, 0, 0).AddComponent<SwipeLook>();

		// These managers each set a static instance in Awake, and they are all created before the
		// game manager is activated below.
		create("CameraMgr", 0, 0, 0).AddComponent<CameraMgr>();
		create("WarmupCam", 0, 50, 0).AddComponent<WarmupCam>();
		create("SimpleGUI", 0, 0, 0).AddComponent<SimpleGUI>();
		create("GuiFadeMgr", 0, 0, 0).AddComponent<GuiFadeMgr>();
		create("ObjectPoolMgr", 0, 0, 0).AddComponent<ObjectPoolMgr>();
		create("GameEventLog", 0, 0, 0).AddComponent<GameEventLog>();
		create("GameDataMgr", 0, 0, 0).AddComponent<GameDataMgr>();

		// A box one unit tall centred at y -0.5 puts the ground's top at y 0. At 10000 units wide,
		// it also reaches the NPCs at x 2500 and 3200.
		GameObject ground = create("Ground", 0, -0.5f, 0);
		ground.layer = MyGameMgr.LAYER_WORLD;
		ground.AddComponent<BoxCollider>().size = new Vector3(10000, 1, 10000);

		GameObject objPlayer = create("Player", 0, 1, 0);
		objPlayer.layer = MyGameMgr.LAYER_PLAYER;
		player = objPlayer.AddComponent<GameActorPlayer>();
		player.currentScene = "Town";
		GameObject model = create("Model", 0, 1, 0);
		model.transform.SetParent(objPlayer.transform);
		model.AddComponent<GameModel>();
		model.AddComponent<TrailRenderer>();
		create("Weapon", 0, 1, 0).transform.SetParent(model.transform);
		// Button positions are GUI-relative, from 0 to 1 of the screen, so (0.9, 0.2) is near the
		// lower right.
		player.attackButton = create("AttackButton", 0.9f, 0.2f, 0).AddComponent<AnimatedButton>();
		player.specialButton = create("SpecialButton", 0.8f, 0.1f, 0).AddComponent<AnimatedButton>();
		player.jumpButton = create("JumpButton", 0.1f, 0.1f, 0).AddComponent<SimpleGUIElement>();

		addNpc("Guard", 5, MyGameMgr.LAYER_FRIENDLY);
		addNpc("Trader", 2500, MyGameMgr.LAYER_FRIENDLY);
		addNpc("Bandit", 3200, MyGameMgr.LAYER_ENEMY);

		// register removes each object and its children from the scene list, so they serve only as
		// loadable assets. For example, the boat is stored under "Prefabs/Boat" and the sword
		// under "Items/World/Sword".
		GameObject boat = create("Boat", 0, 0, 0);
		boat.AddComponent<Vehicle>();
		Resources.register(GameModel.RESOURCE_BASE + "Boat", boat);
		GameObject sword = create("Sword", 0, 0, 0);
		create("Hilight", 0, 0, 0).transform.SetParent(sword.transform);
		Resources.register(ItemDefMgr.RESOURCE_WORLD_BASE + "Sword", sword);
		Resources.register(ItemDefMgr.RESOURCE_GUI_BASE + "Potion", create("Potion", 0, 0, 0));

		imageEffectMgr = create("ImageEffectMgr", 0, 0, 0);
		GameObject objMgr = create("GameMgr", 0, 0, 0);
		// The manager stays inactive while its AudioSource and fields are attached. Activating it
		// on the last line lets it start with txtGameMessage, progress and objImageEffectMgr
		// already set.
		objMgr.SetActive(false);
		objMgr.AddComponent<AudioSource>();
		mgr = objMgr.AddComponent<MyGameMgr>();
		mgr.txtGameMessage = create("GameMessage", 0.5f, 0.5f, 0).AddComponent<SimpleText>();
		mgr.progress = create("Progress", 0.5f, 0.1f, 0).AddComponent<ProgressBarGuiTexture>();
		mgr.objImageEffectMgr = imageEffectMgr;
		objMgr.SetActive(true);
	}

	/// <summary>
	/// Each NPC stands at x = distance, y 1, with a default BoxCollider, and npcs keeps the
	/// creation order (Guard, Trader, Bandit).
	/// </summary>
	void addNpc(string name, float distance, int layer)
	{
		GameObject o = create(name, distance, 1, 0);
		o.layer = layer;
		o.AddComponent<BoxCollider>();
		npcs.Add(o.AddComponent<GameActorNpc>());
	}

	/// <summary>
	/// The object is placed in world space with no parent.
	/// </summary>
	static GameObject create(string name, float x, float y, float z)
	{
		GameObject o = new GameObject(name);
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	/// <summary>
	/// Steps the engine's frames, dt real seconds each.
	/// </summary>
	public static void run(int frames, float dt)
	{
		// The total real time is frames × dt; for example, 80 × 0.125 gives 10 s.
		for (int i = 0; i < frames; i++)
		{
			Engine.step(dt);
		}
	}
}

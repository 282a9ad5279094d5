/*
 * Acts as the game's central manager, reached through the lazily cached getInstance and through
 * static fields read across the game. Awake builds the raycast layer masks, caches the pause
 * cameras, icon manager and fader, then applies stored player options. Base-class hooks (onFrame,
 * onGameTick, onPause, onUnpause, onGameSave, onGameSaveLate, onGameLoad, onSceneChange) drive
 * message expiry, nearby-NPC activation, the pause-screen camera swap and persistence of the tick
 * counter and placed prefabs. Scene travel saves the game, records the destination and loads a
 * loader scene after a fade. Static helpers compute weapon damage, kill experience and skill
 * values, drop items into the world with physics, and turn gameTick into the days and hours of an
 * in-game clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyGameMgr : GameMgr
{
    /// <summary>
    /// Index values for ATTACK_STYLE and ATTACK_STYLE_DESC; applyOptions falls back to
    /// ATTACK_STYLE_BUTTON when no preference is stored.
    /// </summary>
    public static int ATTACK_STYLE_BUTTON = 0;
    public static int ATTACK_STYLE_SWIPE = 1;

	/// <summary>
	/// Indexed by the ATTACK_STYLE_* constants, so entry 0 labels the button style and entry 1 the
	/// swipe style; the order must follow those values.
	/// </summary>
	public static string[] ATTACK_STYLE_DESC =
	{
		"Virtual Button",
		"Tap To Attack",
	};

	/// <summary>
	/// Channel names passed to LogMgr.log; the combat formulas below write to LOG_COMBAT.
	/// </summary>
	public static string LOG_GAME = "Game";
	public static string LOG_DATA = "Data";
	public static string LOG_COMBAT = "Combat";
	public static string LOG_SYSTEM = "System";

	public static bool isVR = false;

	public enum GlobalState
	{
		MAIN_MENU,
		LOADING,
		PLAY,
	}

	/// <summary>
	/// Set to LOADING by returnToMainMenu and onFadeOutComplete; OnApplicationQuit and
	/// OnApplicationPause save only while it is PLAY.
	/// </summary>
	public static GlobalState globalState = GlobalState.MAIN_MENU;

	public static float DEFAULT_NPC_RANGE = 3000.0f;
	/// <summary>
	/// Distance in world units within which updateNearbyNpcs keeps NPC objects active; NPCs farther
	/// from the player are deactivated.
	/// </summary>
	public static float maxNpcRange = DEFAULT_NPC_RANGE;
    

    public enum ShadowMode
    {
        NONE,
        SIMPLE,
        ADVANCED,
    }
    /// <summary>
    /// Awake forces ADVANCED in the editor; otherwise it keeps its default of NONE, the first enum
    /// member, unless other code assigns it.
    /// </summary>
    public static ShadowMode shadowMode;

    /// <summary>
    /// Loaded from PlayerPrefs by applyOptions; the defaults are auto aim on, inverted Y off and
    /// difficulty 0.34.
    /// </summary>
    public static bool optionAutoAim;
    public static bool optionInvertY;
    public static float difficulty;

    public static int optionGraphicsQuality;

    /// <summary>
    /// Holds ATTACK_STYLE_BUTTON or ATTACK_STYLE_SWIPE, read from the AttackStyle preference.
    /// </summary>
    public static int ATTACK_STYLE;

    /// <summary>
    /// View distance multiplier set by applyOptions: 0.75 plus half the saved slider value, plus
    /// 0.05 or 0.1 on TEGRA_LEVEL 5 or 6.
    /// </summary>
    public static float VIEW_FACTOR = 1.0f;

    /// <summary>
    /// Name of the DataTable that onGameSave, onGameSaveLate, onGameLoad and onSceneChange read and
    /// write; the PROP_ names are keys inside it.
    /// </summary>
    static protected string GAME_MGR_TABLE = "GameMgrDataTable";
    static protected string PROP_NPC_COUNT = "NpcCount";
    static protected string PROP_TICK_COUNT = "TickCount";
    static protected string PROP_PREFAB_COUNT = "PrefabCount";

    /// <summary>
    /// PlayerPrefs keys read in applyOptions; a key with no stored value yields the default given
    /// in that call.
    /// </summary>
    public static string OPTION_SENSITIVITY = "Sensitivity";
	public static string OPTION_VIEW_DISTANCE = "ViewDistance";
	public static string OPTION_MUSIC_VOLUME = "MusicVolume";
    public static string OPTION_ATTACK_STYLE = "AttackStyle";
    public static string OPTION_AUTO_AIM = "AutoAim";
	public static string OPTION_INVERTY = "InvertY";
	public static string OPTION_DIFFICULTY = "Difficulty";
	public static string OPTION_GRAPHICS_QUALITY = "GraphicsQuality";

	// GUI lOOKUPS for lookup in level scripts
	public static string TAG_GUI_GAME = "GuiGame";
	public static string TAG_GUI_UNTAGGED = "Untagged";
	public static string TAG_GUI_MAIN_MENU = "GuiMainMenu";
	public static string TAG_GUI_MAIN_MENU_SIMPLE = "GuiMainMenuSimple";
	public static string TAG_GUI_GAME_OVER = "GuiGameOver";
	public static string TAG_GUI_DIALOG_NPC = "GuiDialogNpc";
	public static string TAG_GUI_DIALOG_OPTIONS = "GuiDialogOptions";

	public static string TAG_GUI_TRADE = "GuiTrade";
	public static string TAG_GUI_LOOT = "GuiLoot";
	public static string TAG_GUI_TRAINING = "GuiTraining";
	public static string TAG_GUI_HACKING = "GuiHacking";
	public static string TAG_GUI_HACKING2 = "GuiHacking2";

	public static string TAG_WAKE_ON_FORCE = "WakeOnForce";

	public static string TAG_GUI_TRADE_SPECIAL = "GuiTradeSpecial";
	public static string TAG_GUI_REWARD = "GuiReward";


    /// <summary>
    /// Unity layer indices (0 to 31); each is used as a bit position, 1 &lt;&lt; layer, when Awake
    /// assembles the masks below and when objects are moved between layers.
    /// </summary>
    public static int LAYER_DEFAULT = 0;
	public static int LAYER_PLAYER = 8;
	public static int LAYER_ENEMY = 9;
	public static int LAYER_FRIENDLY = 10;
	public static int LAYER_DEAD = 11;
	public static int LAYER_PLAYER_MODEL = 12;
	public static int LAYER_NPC_MODEL =	13;
	public static int LAYER_WORLD = 14;
	public static int LAYER_WORLD_OBJECT = 15;
	public static int LAYER_WORLD_DETAIL_OBJECT = 16;
	public static int LAYER_WORLD_PHYSICS =	17;
	public static int LAYER_HIDDEN = 19;
	public static int LAYER_CLIMBABLE = 20;
    public static int LAYER_ACTIVATABLE = 21;
	public static int LAYER_PROJECTILE = 22;
	public static int LAYER_SIMPLE_SHADOW = 23;
	public static int LAYER_GUI0 =	24;
	public static int LAYER_WORLD_OVERLAY = 28;
	public static int LAYER_GUI_TEXTURE = 29;
	public static int LAYER_POST_GUI = 30;
    

    /// <summary>
    /// Bit masks filled once in Awake and used for raycasts and overlap tests; until Awake runs
    /// they are zero and match nothing.
    /// </summary>
    public static int layerMaskWorldWithDefault;
    public static int layerMaskWorld;
    public static int layerMaskWorldAndActivatable;
    public static int layerMaskWorldPhysics;
    public static int layerMaskNpc;
    public static int layerMaskCancelAutoMove;
    public static int layerMaskTarget;
    public static int layerMaskNpcEnemy;

	public static int SHADER_LOD_HIGH = 250;
	public static int SHADER_LOD_LOW = 100;

	/// <summary>
	/// With 20 ticks an hour, a day is 480 ticks, and 30 ticks make one real-time minute for
	/// ticksToMinutes. TICKS_PER_DAY is derived only once, when the type initializes, so the hour
	/// length must be changed through setTicksPerHour to keep both values in step.
	/// </summary>
	private static int TICKS_PER_MINUTE_REAL_TIME = 30;
	private static int TICKS_PER_HOUR = 20;
	private static int TICKS_PER_DAY = TICKS_PER_HOUR * 24;

    /// <summary>
    /// Cached by getInstance. FindObjectOfType returns null when no instance is in the scene, and a
    /// null cache makes the next call search again.
    /// </summary>
    private static MyGameMgr myInstance = null;
    public static MyGameMgr getInstance()
    {
        if (myInstance == null)
        {
            myInstance = (MyGameMgr)GameObject.FindObjectOfType(typeof(MyGameMgr));
        }
        return myInstance;
    }

    /// <summary>
    /// Picks the first gameplay scene. The VR check comes first, so VR wins over the platform;
    /// Windows, macOS and Linux players share the desktop scene, and every other platform, the
    /// editor included, gets the default one.
    /// </summary>
    public static string getStartGameSceneName()
    {
		if( MyGameMgr.isVR ) return "StartGameVR";
        
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return "StartGame_desktop";
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            return "StartGame_desktop";
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            return "StartGame_desktop";
        }
        return "StartGame";        
    }

    /// <summary>
    /// Camera mode remembered across a pause; only Third or First person is ever stored.
    /// </summary>
    protected CameraMgr.Mode savedCamMode;

    protected GameObject objMainCam;
    protected GameObject objPostGuiCam;
    protected Transform tPostGuiCamPlayer;
    protected Transform tPostGuiCamWorldMap;

    /// <summary>
    /// Any mode other than Third or First, such as Inventory or Ride, is replaced by Third, so
    /// restoring it later lands in a normal gameplay view. This must run before onPause switches
    /// the camera to Inventory, or a first-person choice would be lost.
    /// </summary>
    public void pushCameraMode()
    {
        savedCamMode = CameraMgr.instance.cameraModeId;
        if (savedCamMode != CameraMgr.Mode.Third && savedCamMode != CameraMgr.Mode.First)
        {
            savedCamMode = CameraMgr.Mode.Third;
        }
    }
    /// <summary>
    /// Riding takes precedence: while riding, Ride is set regardless of the saved mode; otherwise
    /// the saved Third or First mode comes back.
    /// </summary>
    public void popCameraMode()
    {
        if (GameActorPlayer.instance.isRiding)
        {
            CameraMgr.instance.cameraModeId = CameraMgr.Mode.Ride;
        }
        else
        {
            CameraMgr.instance.cameraModeId = savedCamMode;
        }
    }

    public InputHandler.InputMode editorInputMode;

    public SimpleText txtGameMessage;
    /// <summary>
    /// Real-time deadline compared in onFrame. realtimeSinceStartup keeps advancing when timeScale
    /// is zero, so messages also expire while the game is paused.
    /// </summary>
    protected float timeHideMessage;

    public GUIText txtGameTip;

    public ProgressBarGuiTexture progress;

    public Material shadowBlobMaterial;

    public AudioClip clipBlock;
    public AudioClip clipParry;
    public AudioClip clipSheatheMelee;
    public AudioClip clipUnsheatheMelee;
    public AudioClip clipTake;
    public AudioClip clipShieldHit;
    public AudioClip clipShieldDestroy;

    public Material matEnhancement;

    public Light[] specialLights;

    public SimpleText txtTegraInfo;

    public GameObject objImageEffectMgr;

    /// <summary>
    /// fader is assigned in Awake from the "BackgroundFade" object and returned by getGuiFader.
    /// </summary>
    protected GuiFader fader;
    protected GameObject objFader;

    /// <summary>
    /// Static so other code can reach the icon configuration without a MyGameMgr reference; set in
    /// Awake from the "GameIconMgr" object.
    /// </summary>
    public static IconConfigMgr gameIconMgr;

    /// <summary>
    /// Placed world prefabs keyed by globalId. onGameSaveLate saves them, onGameLoad rebuilds them,
    /// and initGlobalPrefabs instantiates those belonging to the current scene.
    /// </summary>
    protected Dictionary<string, GlobalPrefab> dictGlobalPrefab = new Dictionary<string, GlobalPrefab>();
    
    public Camera getPostGuiCam()
    {
        return objPostGuiCam.GetComponent<Camera>();
    }

    /// <summary>
    /// Scratch field reused by updateNearbyNpcs for each NPC distance; it holds the last distance
    /// measured.
    /// </summary>
    protected float distNpc;

    /// <summary>
    /// Releases each prefab's scene object first, then empties the dictionary, so later saves no
    /// longer include the old entries.
    /// </summary>
    public void clearGlobalPrefabs()
    {
        Debug.Log("clear global prefabs");
        foreach (GlobalPrefab gp in dictGlobalPrefab.Values)
        {
            gp.clearGameObject();
        }

        dictGlobalPrefab.Clear();
    }
    /// <summary>
    /// The indexer assignment replaces an entry with the same globalId instead of throwing, so
    /// re-adding an id keeps only the newest prefab.
    /// </summary>
    public void addGlobalPrefab(GlobalPrefab gp)
    {
        dictGlobalPrefab[gp.globalId] = gp;
    }

	/// <summary>
	/// TryGetValue returns null for an unknown id without raising an exception.
	/// </summary>
	public GlobalPrefab getGlobalPrefab( string id )
	{
		GlobalPrefab result = null;
		if( dictGlobalPrefab.TryGetValue( id, out result ) )
		{
			return result;
		}
		return null;
	}

    /// <summary>
    /// Prefabs recorded for the player's current scene are instantiated if they have no object yet;
    /// prefabs of other scenes have their objects cleared. Because of the null check, calling this
    /// again in the same scene creates nothing twice.
    /// </summary>
    public void initGlobalPrefabs()
    {
        foreach (GlobalPrefab gp in dictGlobalPrefab.Values)
        {
            if (gp.scene == GameActorPlayer.instance.currentScene)
            {
                if (gp.getGameObject() == null)
                {                    
                    // The load path is RESOURCE_BASE plus prefabName. Renaming removes the
                    // "(Clone)" suffix that Instantiate adds, so the object is named after its
                    // prefab.
                    GameObject o = Instantiate(Resources.Load(GameModel.RESOURCE_BASE + gp.prefabName)) as GameObject;
                    o.name = gp.prefabName;
                    gp.setGameObject(o);
                    
                    // A Vehicle anywhere in the instance's hierarchy receives the GlobalPrefab
                    // record.
                    Vehicle v = o.GetComponentInChildren<Vehicle>();
                    if (v != null)
                    {
                        v.initGlobalPrefab(gp);
                    }
                }
            }
            else
            {
                gp.clearGameObject();
            }
        }
    }

    /// <summary>
    /// Order matters here. The layer masks are built before initAwake, and applyOptions comes last
    /// because it needs SwipeLook, the player instance, the image-effect object and this object's
    /// AudioSource.
    /// </summary>
    void Awake()
    {
        print("MyGameMgr Awake()");

		if (Application.isEditor) {
			maxNpcRange = 3000f;
			DEFAULT_NPC_RANGE = 3000f;
		}


        GameMgr.detectDeviceGen();

        if (Application.isEditor)
        {
            shadowMode = ShadowMode.ADVANCED;
        }

        // Registers onGuiInitialized so applyGuiOptions can run once the GUI reports it is ready;
        // before that, applyGuiOptions returns at once.
        SimpleGUI.setGuiInitCallback(this.onGuiInitialized);

        // The device screen stays on during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        initSocial();

        // Combines layers 0, 14 and 15: 1 + 16384 + 32768 = 49153.
        layerMaskWorldWithDefault = 1 << LAYER_DEFAULT;
        layerMaskWorldWithDefault |= 1 << LAYER_WORLD;
        layerMaskWorldWithDefault |= 1 << LAYER_WORLD_OBJECT;

        layerMaskWorld = 1 << LAYER_WORLD;
        layerMaskWorld |= 1 << LAYER_WORLD_OBJECT;

        layerMaskWorldAndActivatable = layerMaskWorld;
        layerMaskWorldAndActivatable |= 1 << LAYER_ACTIVATABLE;

        layerMaskNpc = 1 << LAYER_ENEMY;
        layerMaskNpc |= 1 << LAYER_FRIENDLY;

        layerMaskNpcEnemy = 1 << LAYER_ENEMY;

        layerMaskWorldPhysics = 1 << LAYER_WORLD_PHYSICS;

        // The default layer plus world, world objects, enemies, friendlies, activatables and
        // climbables.
        layerMaskCancelAutoMove = 1 << LAYER_DEFAULT;
        layerMaskCancelAutoMove |= 1 << LAYER_WORLD;
        layerMaskCancelAutoMove |= 1 << LAYER_WORLD_OBJECT;
        layerMaskCancelAutoMove |= 1 << LAYER_ENEMY;
        layerMaskCancelAutoMove |= 1 << LAYER_FRIENDLY;
        layerMaskCancelAutoMove |= 1 << LAYER_ACTIVATABLE;
        layerMaskCancelAutoMove |= 1 << LAYER_CLIMBABLE;



        // Targeting sees the default and world layers plus NPC models, but not the enemy or
        // friendly collider layers.
        layerMaskTarget = layerMaskWorldWithDefault;
        layerMaskTarget |= 1 << LAYER_NPC_MODEL;

        initAwake();

        objMainCam = Camera.main.gameObject;
        objPostGuiCam = GameObject.Find("CameraPostGui");
        // The Camera component is enabled while its object is deactivated, so activating the
        // object in capturePausedView is enough to start rendering.
        objPostGuiCam.GetComponent<Camera>().enabled = true;
        GameUtil.setActiveState(objPostGuiCam, false);

        // Both anchor transforms start inactive; configPostGuiCamPlayer and
        // configPostGuiCamWorldMap activate whichever one the pause screen needs.
        tPostGuiCamPlayer = GameObject.Find("tPostGuiCamPlayer").transform;
        GameUtil.setActiveState(tPostGuiCamPlayer.gameObject, false);

        tPostGuiCamWorldMap = GameObject.Find("tPostGuiCamWorldMap").transform;
        GameUtil.setActiveState(tPostGuiCamWorldMap.gameObject, false);

        GameObject objIconCfg = GameObject.Find("GameIconMgr");
        gameIconMgr = objIconCfg.GetComponent<IconConfigMgr>();
                
        GameObject objFader = GameObject.Find("BackgroundFade");
        fader = objFader.GetComponent<GuiFader>();

        GameUtil.setActiveState(progress.gameObject, false);

        applyOptions();
    }

	/// <summary>
	/// Destroys the main camera object when this manager is destroyed.
	/// </summary>
	void OnDestroy() {
		if(objMainCam!= null) {
			Destroy(objMainCam);
		}
	}

    /// <summary>
    /// Saves into the active slot only in the editor and only while in PLAY; the save is skipped
    /// while a cutscene runs.
    /// </summary>
    void OnApplicationQuit()
    {

        if (CutScene.cutSceneIsRunning)
        {
            return;
        }
        if(Application.isEditor && globalState == GlobalState.PLAY)
        {
            GameState.saveGame(GameConfig.activeSlotIndex);
        }
    }
    /// <summary>
    /// Outside the editor, saves only on pausing (pauseState true), not on resuming, and only
    /// during PLAY; a running cutscene skips the save.
    /// </summary>
    void OnApplicationPause(bool pauseState)
    {
        if (CutScene.cutSceneIsRunning)
        {
            return;
        }
        if (Application.isEditor == false && pauseState == true)
        {
            {
                if (globalState == GlobalState.PLAY)
                {
                    GameState.saveGame(GameConfig.activeSlotIndex);
                }
            }
        }
    }

    /// <summary>
    /// The default duration is two seconds.
    /// </summary>
    public void showMessage(string s)
    {
        showMessage(s, 2.0f);
    }
    public void showMessage(string s, float duration)
    {
        txtGameMessage.setText(s);
        txtGameMessage.show(true);
        timeHideMessage = Time.realtimeSinceStartup + duration;
    }

	/// <summary>
	/// Clears a layer's bit from the camera's culling mask. The XOR runs only when the bit is set,
	/// so repeated calls never turn the layer back on. Example: mask 0b1011 with layer 1 becomes
	/// 0b1001.
	/// </summary>
	public static void cullLayer(Camera cam, int layer) {
		if( (cam.cullingMask & (1<<layer)) !=0) {
			cam.cullingMask ^= (1<<layer);
		}
	}

	/// <summary>
	/// Hides the message once realtimeSinceStartup passes the timeHideMessage deadline set by
	/// showMessage.
	/// </summary>
	public override void onFrame () {
        if (txtGameMessage.isEnabled && Time.realtimeSinceStartup > timeHideMessage)
        {
            txtGameMessage.setText(string.Empty);
            txtGameMessage.hide(true);
        }
	}

    /// <summary>
    /// Running tick counter. It is saved as TickCount, restored by onGameLoad, and is the input of
    /// the clock methods at the end.
    /// </summary>
    public static int gameTick = 0;
    public override void onGameTick()
    {
        gameTick++;
        updateNearbyNpcs(false);
    }

    /// <summary>
    /// forceUpdate makes the pass run even during a cutscene. Distance is measured from the player
    /// in world units, and an NPC is only toggled when its state must change. Example: with
    /// maxNpcRange 3000, an NPC at 3200 is deactivated and one at 2500 is reactivated.
    /// </summary>
    public void updateNearbyNpcs(bool forceUpdate)
    {
        if(CutScene.cutSceneIsRunning == false || forceUpdate ) {
            foreach(GameActorNpc npc in GameActorNpc.listAllNpc) {
				distNpc = Vector3.Distance( GameActorPlayer.instance.myTransform.position, npc.myTransform.position );
				if(distNpc <= MyGameMgr.maxNpcRange) {
					if(!npc.gameObject.activeSelf) {
						GameUtil.setActiveState(npc.gameObject, true);
					}
				}
				else {
					if(npc.gameObject.activeSelf) {
						GameUtil.setActiveState(npc.gameObject,false);
					}
				}
            }
        }
    }

    /// <summary>
    /// Builds keys such as "Npc.3.pos" for index 3 and suffix "pos".
    /// </summary>
    protected string getNpcBaseDataId(int index, string suffix)
    {
        return "Npc." + index + "." + suffix;
    }

    /// <summary>
    /// Stores only gameTick; the prefab list is written separately by onGameSaveLate.
    /// </summary>
    public override void onGameSave()
    {
        DataTable gameMgrTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);
        gameMgrTable.setInt(PROP_TICK_COUNT, gameTick);
    }

    /// <summary>
    /// Keys look like "GP.0.scene"; onGameSaveLate and onGameLoad must build them the same way.
    /// </summary>
    protected string getPrefabBaseDataId(int index, string suffix)
    {
        return "GP." + index + "." + suffix;
    }
    /// <summary>
    /// Writes each prefab under consecutive indices 0..n-1 in dictionary enumeration order, then
    /// sets PrefabCount to n. Keys left from an earlier, longer list stay in the table but are
    /// never read back, because onGameLoad stops at PrefabCount.
    /// </summary>
    public override void onGameSaveLate()
    {
        DataTable gameMgrTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);

        int prefabIndex = 0;
        foreach (GlobalPrefab p in dictGlobalPrefab.Values)
        {
            gameMgrTable.setString(getPrefabBaseDataId(prefabIndex, "id"), p.globalId);
            gameMgrTable.setString(getPrefabBaseDataId(prefabIndex, "prefab"), p.prefabName);
            gameMgrTable.setString(getPrefabBaseDataId(prefabIndex, "scene"), p.scene);
            gameMgrTable.setVector3(getPrefabBaseDataId(prefabIndex, "pos"), p.pos);
            gameMgrTable.setVector3(getPrefabBaseDataId(prefabIndex, "rot"), p.rot);
            gameMgrTable.setInt(getPrefabBaseDataId(prefabIndex, "data1"), p.data1);
            gameMgrTable.setFloat(getPrefabBaseDataId(prefabIndex, "data2"), p.data2);

            prefabIndex++;
        }
        gameMgrTable.setInt(PROP_PREFAB_COUNT, prefabIndex);
    }

    /// <summary>
    /// Reads the tick counter and rebuilds n prefabs from indices 0..n-1. Entries are added to the
    /// existing dictionary without clearing it, so entries already present under other ids remain.
    /// Objects are not instantiated here; initGlobalPrefabs does that.
    /// </summary>
    public override void onGameLoad()
    {
        DataTable gameMgrTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);
        gameTick = gameMgrTable.getInt(PROP_TICK_COUNT);

        int prefabCount = gameMgrTable.getInt(PROP_PREFAB_COUNT);        

        for (int i = 0; i < prefabCount; i++)
        {
            GlobalPrefab p = new GlobalPrefab(
                gameMgrTable.getString(getPrefabBaseDataId(i, "id")),
                gameMgrTable.getString(getPrefabBaseDataId(i, "prefab")),
                gameMgrTable.getString(getPrefabBaseDataId(i, "scene")),
                gameMgrTable.getVector3(getPrefabBaseDataId(i, "pos")),
                gameMgrTable.getVector3(getPrefabBaseDataId(i, "rot")));

            // data1 and data2 are not constructor arguments, so they are set after construction.
            p.data1 = gameMgrTable.getInt(getPrefabBaseDataId(i, "data1"));
            p.data2 = gameMgrTable.getFloat(getPrefabBaseDataId(i, "data2"));

            addGlobalPrefab(p);
        }
    }


    /// <summary>
    /// Returns pending pooled objects and resets the stored NPC count to zero when the scene
    /// changes.
    /// </summary>
    public override void onSceneChange()
    {
        ObjectPoolMgr.instance.returnAllPending();

        DataTable gameMgrTable = GameDataMgr.dataMgr.getDataTable(GAME_MGR_TABLE, true);
        gameMgrTable.setInt(PROP_NPC_COUNT, 0);
    }
    
    
    /// <summary>
    /// Below level 3 the base is a flat 50; from level 3 up it is 100 / (3 + level/6). Example:
    /// level 3 gives 100/3.5 ≈ 28.6 and level 12 gives 100/5 = 20, so the value drops at level 3
    /// and keeps shrinking slowly.
    /// </summary>
    public static float getBaseKillXpValue(int playerLevel)
    {
        if (playerLevel < 3)
        {
            return 50;
        }
        float levelDivisor = 3 + (((float)playerLevel) / 6);
        return 100 / levelDivisor;
    }

    /// <summary>
    /// Scales baseXpValue by the level gap. A higher NPC gives 1 + 0.4 per level, capped at 2 (two
    /// levels up gives 1.8; three up gives 2.2, capped to 2). An equal or lower NPC gives 1 / (1 +
    /// gap), floored at 0.1 (a gap of 2 gives 0.333; a gap of 15 gives 0.0625, raised to 0.1).
    /// Example: base 20 with an NPC one level higher gives 28.
    /// </summary>
    public static float calcXpNpcKill(int playerLevel, int npcLevel, float baseXpValue)
    {        
        float xpFactor = 0;
        if (npcLevel > playerLevel)
        {
            xpFactor = 1.0f + ((npcLevel - playerLevel) * 0.4f);
            if (xpFactor > 2.0f)
            {
                xpFactor = 2.0f;
            }
        }
        else
        {
            xpFactor = 1.0f / (1.0f + (playerLevel - npcLevel));
            if (xpFactor < 0.1)
            {
                xpFactor = 0.1f;
            }
        }

        return xpFactor * baseXpValue;
    }

    /// <summary>
    /// Level 0 caps at 10 and level 4 at 30, with each level adding 5.
    /// </summary>
    public static int getMaxSkillLevel(int actorLevel)
    {
        return 10 + (actorLevel * 5);
    }

    /// <summary>
    /// The attribute over getMaxSkillLevel for the actor's level, e.g. a skill of 15 against a cap
    /// of 30 at level 4.
    /// </summary>
    public static float getSkillRatio(GameActor actor, Attribute.AttributeId attId)
    {
        return actor.attMgr.getAttributeValue(attId) / getMaxSkillLevel(actor.level);
    }

    /// <summary>
    /// 1 plus 0.2 per attribute point, never below 1: a value of 10 gives 3, and a negative value
    /// gives 1.
    /// </summary>
    public static float getSkillPower(GameActor actor, Attribute.AttributeId attId)
    {
        return Mathf.Max(1f + actor.attMgr.getAttributeValue(attId) * 0.2f, 1);
    }


    public static float getCoreAttributePower(GameActor actor, Attribute.AttributeId attId)
    {
        return actor.attMgr.getAttributeValue(attId) * 2;
    }

    
    /// <summary>
    /// Starts from the item definition's power ± variance, then adds the same two bonuses to both
    /// ends: 10% of power per tech level above 1, and 1% of power per point of the actor's
    /// weapon-skill attribute. Example: power 20, variance 0.25, tech level 3 and skill 30 give
    /// 15..25, plus 4, plus 6, for 25..35.
    /// </summary>
    public static Vector2 getDamageRange(GameActor actor, ItemInstance itemInstance)
    {
        Vector2 range = new Vector2();
        range.x = getMinValue(itemInstance.def.power, itemInstance.def.variance);
        range.y = getMaxValue(itemInstance.def.power, itemInstance.def.variance);

        float techBonus = (itemInstance.currentTechLevel - 1) * .1f * itemInstance.def.power;
        
        range.x += techBonus;
        range.y += techBonus;

        //add player weapon skill bonus
        float skillBonus = actor.attMgr.getAttributeValue(itemInstance.def.attId) * .01f * itemInstance.def.power;
        range.x += skillBonus;
        range.y += skillBonus;
        

        return range;
    }

    /// <summary>
    /// Without an item instance only the definition's power and variance count, so the tech and
    /// skill bonuses are skipped. Random.Range picks a float between the two ends; a sneaking
    /// attacker's damage is then multiplied by the STEALTH_ATTACK percent factor, and a self-hit is
    /// halved.
    /// </summary>
    protected float calcBaseWeaponDamage(GameActor actorHit, ActorWeapon weapon)
    {
        LogMgr.log(LOG_COMBAT, "calcWeaponDamage: " + weapon.actor.name + "(" + weapon.actor.level + ") hit " + actorHit.name + "(" + actorHit.level + ") with: " + weapon.getItemDefWeapon().name);

        Vector2 range = Vector2.zero;
        if (weapon.getItemInstanceWeapon() == null)
        {
            range.x = getMinValue(weapon.getItemDefWeapon().power, weapon.getItemDefWeapon().variance);
            range.y = getMaxValue(weapon.getItemDefWeapon().power, weapon.getItemDefWeapon().variance);
        }
        else
        {
            range = getDamageRange(weapon.actor, weapon.getItemInstanceWeapon());
        }

        float baseDamage = Random.Range(range.x, range.y);
        LogMgr.log(LOG_COMBAT, "baseDamage from weapon: " + baseDamage + " weaponPower: " + weapon.getItemDefWeapon().power + " vari: " + weapon.getItemDefWeapon().variance);

        if (weapon.actor.isSneaking)
        {
            baseDamage = baseDamage * weapon.actor.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.STEALTH_ATTACK);
        }

        // stealth
        if (weapon.actor.isPlayer() && weapon.actor.isSneaking)
        {
            // Shown only for the player; the message reports 100 plus the STEALTH_ATTACK attribute
            // as the percentage.
            int fac = 100 + weapon.actor.attMgr.getAttributeValueInt(Attribute.AttributeId.STEALTH_ATTACK);
            GameEventLog.instance.onGameEvent("Sneak attack!\n" +
                "(Damage +" + fac + "%)");
        }

        // half damage if you hit yourself
        if (weapon.actor ==  actorHit)
        {
            baseDamage *= 0.5f;
        }

        return baseDamage;
    }
    
    /// <summary>
    /// Subtracts the target's passive armor, scaled by armorFactor, from the rolled damage.
    /// Example: a roll of 30, armor 10 and factor 0.5 give 25. A negative result becomes 2, and the
    /// int cast truncates, so 24.9 returns 24.
    /// </summary>
    public int calcWeaponDamage(GameActor actorHit, ActorWeapon weapon, float armorFactor)
    {
        float baseDamage = calcBaseWeaponDamage(actorHit, weapon);

        float targetArmor = actorHit.getPassiveArmorRating();

        targetArmor *= armorFactor;

        LogMgr.log(LOG_COMBAT, "***targetArmor Rating: " + targetArmor);

        //adjust baseDamage for armor
        baseDamage -= targetArmor;
        if (baseDamage < 0)
        {
            baseDamage = 2;
        }
        LogMgr.log(LOG_COMBAT, "Final damage after defense: " + baseDamage);
        // Logs the damage as a percentage of the target's maximum health.
        LogMgr.log(LOG_COMBAT, "Final damage % health: " + (int)((baseDamage / actorHit.getMaxHealth()) * 100));
        
		return (int)baseDamage;
    }


    /// <summary>
    /// The camera mode is saved before it is overwritten with Inventory, and the camera is warmed
    /// up. The coroutine then swaps to the post-GUI camera over the next frames, while
    /// configPostGuiCamPlayer places that camera at the player anchor right away.
    /// </summary>
    public override void onPause()
    {        

        // save off cam mode
        pushCameraMode();

		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Inventory;

        // move the main cam to the pause position and render
        WarmupCam.instance.warmUp();

        StartCoroutine(capturePausedView());

        configPostGuiCamPlayer();
    }

	/// <summary>
	/// Time.time when the game last unpaused. Time.time is scaled time, so slow motion stretches
	/// the wait measured by timeElapsedSinceUnpause.
	/// </summary>
	protected float timeUnpaused;
	/// <summary>
	/// Restores the main camera and camera mode, refreshes the player's GUI icons and records the
	/// unpause time.
	/// </summary>
	public override void onUnpause() {
		enableMainCam();
        GameActorPlayer.instance.updateGuiIcons(true);
		timeUnpaused = Time.time;
	}
	/// <summary>
	/// True once at least amt scaled seconds have passed since onUnpause. Before the first unpause
	/// timeUnpaused is 0, so the wait counts from game start.
	/// </summary>
	public bool timeElapsedSinceUnpause( float amt ) {
		if( (Time.time - timeUnpaused) >= amt ) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// Turns the main camera off, waits one frame, then activates the post-GUI camera, so the two
    /// are never active in the same frame.
    /// </summary>
    private IEnumerator capturePausedView()
    {
        objMainCam.active = false;
        yield return null;
        GameUtil.setActiveState(objPostGuiCam, true);
        yield return null;
    }
    /// <summary>
    /// Reverses capturePausedView immediately and restores the saved or riding camera mode through
    /// popCameraMode.
    /// </summary>
    public void enableMainCam()
    {   
        // restore camera mode
        objMainCam.active = true;        
        GameUtil.setActiveState(objPostGuiCam, false);
        popCameraMode();
    }
	
    //*****************POST GUI CAM CONFIG START
    //********************************************

    public void configPostGuiCamPlayer()
    {
        // Copies the player anchor's pose to the post-GUI camera. The world map anchor is moved to
        // the hidden layer and deactivated, so it cannot appear in this view.
        objPostGuiCam.transform.position = tPostGuiCamPlayer.transform.position;
        objPostGuiCam.transform.rotation = tPostGuiCamPlayer.transform.rotation;

        GameUtil.setActiveState(tPostGuiCamPlayer.gameObject, true);

        // make sure world map is off
        GameUtil.setLayerRecursively(tPostGuiCamWorldMap.gameObject, LAYER_HIDDEN);        
        GameUtil.setActiveState(tPostGuiCamWorldMap.gameObject, false);
    }
    
    /// <summary>
    /// Mirror of configPostGuiCamPlayer: the world map anchor is activated and moved to the
    /// post-GUI layer, and the player anchor is deactivated.
    /// </summary>
    public void configPostGuiCamWorldMap()
    {
        objPostGuiCam.transform.position = tPostGuiCamWorldMap.transform.position;
        objPostGuiCam.transform.rotation = tPostGuiCamWorldMap.transform.rotation;

        GameUtil.setActiveState(tPostGuiCamWorldMap.gameObject, true);
        GameUtil.setLayerRecursively(tPostGuiCamWorldMap.gameObject, LAYER_POST_GUI);

        // maek sure the player cam is off
        GameUtil.setActiveState(tPostGuiCamPlayer.gameObject, false);
    }

	// used to glow the player model when the post gui cam is active
    public void showPlayerModelGui()
    {
		// The coroutine waits one frame before changing the model's layer.
		StartCoroutine( doShowPlayerModelGui() );
    }
	private IEnumerator doShowPlayerModelGui() {
		yield return null;
		Debug.Log("setting player model to post gui layer");
        // Moves the whole model hierarchy onto the post-GUI layer, rebuilds it from the inventory
        // and hides its trail renderers.
        GameUtil.setLayerRecursively(GameActorPlayer.instance.getGameModel().gameObject, LAYER_POST_GUI);
		GameActorPlayer.instance.updateModelFromInventory();
        GameUtil.hideAllTrailRenderers(GameActorPlayer.instance.getGameModel().gameObject);
	}
    /// <summary>
    /// Puts the model back on LAYER_PLAYER_MODEL at once, without the one-frame delay used when
    /// showing it.
    /// </summary>
    public void hidePlayerModelGui()
    {
        GameUtil.setLayerRecursively(GameActorPlayer.instance.getGameModel().gameObject, LAYER_PLAYER_MODEL);
    }

    //***********************END CAM CONFIG ************************

    public GuiFader getGuiFader()
    {
        return fader;
    }

    /// <summary>
    /// variance is a fraction of power, and the result is truncated toward zero: power 10 with
    /// variance 0.15 gives a min of 8 (from 8.5) and a max of 11 (from 11.5).
    /// </summary>
    public static int getMinValue(float baseVal, float variance)
    {
        return (int)(baseVal - (variance * baseVal));
    }
    public static int getMaxValue(float baseVal, float variance)
    {
        return (int)(baseVal + (variance * baseVal));
    }

    /// <summary>
    /// Keeps the GUI object across the load, unpauses, marks LOADING, hides the GUI and notifies
    /// the scene change before loading the "MainMenu" scene.
    /// </summary>
    public void returnToMainMenu()
    {

        GameObject.DontDestroyOnLoad(SimpleGUI.instance.gameObject);

        unpauseGame();
        
        globalState = GlobalState.LOADING;
        SimpleGUI.instance.hideAllElements();
        notifyChangeScene();
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Destination stored by travelToLocation and read by onFadeOutComplete.
    /// </summary>
    protected LocationDef defTravelTarget;
    public void travelToLocation(LocationDef def)
    {
        travelToLocation(def, 1.0f);
    }
    /// <summary>
    /// Only stores the target and starts a fade-out from 0 over fadeTime, passing this object to
    /// the fade manager; the scene switch itself is in onFadeOutComplete.
    /// </summary>
    public void travelToLocation(LocationDef def, float fadeTime)
    {
        print("travel to location: " + def.getText());
        defTravelTarget = def;
        
        GameObject.DontDestroyOnLoad(SimpleGUI.instance.gameObject);
        GuiFadeMgr.instance.fadeOut(0, fadeTime, gameObject);
    }

    /// <summary>
    /// Probes from 10 units above the point, against layerMaskWorld only.
    /// </summary>
    public bool getWorldHeight(Vector3 worldPos, out float h)
    {
        return getWorldHeight(10, worldPos, out h);
    }

    /// <summary>
    /// Casts 20 units straight down from offsetHeight above worldPos, so an offset of 10 finds
    /// ground between 10 above and 10 below the point. A hit returns the hit height plus 0.05; a
    /// miss returns false with h set to worldPos.y.
    /// </summary>
    public bool getWorldHeight(float offsetHeight, Vector3 worldPos, out float h)
    {
        float rayLength = 20.0f;
        RaycastHit hit;

        if (Physics.Raycast(worldPos + (Vector3.up * offsetHeight), -Vector3.up, out hit, rayLength, layerMaskWorld))
        {
            h = hit.point.y + 0.05f;
            return true;
        }
        h = worldPos.y;
        return false;
    }

    /// <summary>
    /// The caller picks the ray length and layer mask; the hit object's layer is also reported, or
    /// -1 on a miss. The debug ray stays visible for three seconds in the editor views.
    /// </summary>
    public bool getWorldHeight(float offsetHeight, Vector3 worldPos, float distance, int layerMask, out float h, out int layerHit)
    {
        Debug.DrawRay(worldPos + (Vector3.up * offsetHeight), -Vector3.up * distance, Color.white, 3.0f);

        RaycastHit hit;

        if (Physics.Raycast(worldPos + (Vector3.up * offsetHeight), -Vector3.up, out hit, distance, layerMask))
        {
            layerHit = hit.collider.gameObject.layer;
            h = hit.point.y + 0.05f;
            return true;
        }
        h = worldPos.y;
        layerHit = -1;
        return false;
    }

    public void onFadeOutStart()
    {
    }

    /// <summary>
    /// Saves before currentScene changes, so the save reflects the scene being left. The
    /// destination scene and link target are then set, and the "GameLoader" scene loads.
    /// </summary>
    public void onFadeOutComplete()
    {
        GameState.saveGame(GameConfig.activeSlotIndex);

        GameActorPlayer.instance.currentScene = defTravelTarget.sceneName;
        GameConfig.setLinkTarget(defTravelTarget.targetObjectName);

        globalState = GlobalState.LOADING;

        // safety for stuff that might get stuck on
        GameActorPlayer.instance.isSwimming = false;
        // Clears swimming and sneaking so these states do not carry into the new scene.
        GameActorPlayer.instance.isSneaking = false;

        unpauseGame();        
        
        SimpleGUI.instance.hideAllElements();
        notifyChangeScene();
        Application.LoadLevel("GameLoader");

    }

    public void loadScene(string sceneName)
    {
        loadSceneSync(sceneName);
    }
    /// <summary>
    /// Holds timeScale at 0 around the synchronous Application.LoadLevel, keeps the GUI across the
    /// load and shows the progress bar.
    /// </summary>
    protected void loadSceneSync(string sceneName)
    {
        Time.timeScale = 0.0f;
        GameObject.DontDestroyOnLoad(SimpleGUI.instance.gameObject);
        GameUtil.setActiveState(progress.gameObject, true);
        Application.LoadLevel(sceneName);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Asynchronous load that fills the progress bar from AsyncOperation.progress while loading,
    /// then steps it up by 0.1 per frame to 1. Finally it hides the bar and restores timeScale to
    /// 1.
    /// </summary>
    private IEnumerator doLoad(string levelName)
    {        
        Time.timeScale = 0.0f;
        GameObject.DontDestroyOnLoad(SimpleGUI.instance.gameObject);
        GameUtil.setActiveState(progress.gameObject, true);
        progress.setProgress(0);
        yield return null;
        AsyncOperation op = Application.LoadLevelAsync(levelName);
        float progressPercent = 0;

        while (!op.isDone)
        {
            print("loading: " + op.progress);
            if (progress != null)
            {
                progressPercent = op.progress;
                progress.setProgress(progressPercent);
            }
            yield return null;
        }
        bool done = false;
        while (!done)
        {
            if (progress == null)
            {
                done = true;
            }
            else
            {
                progressPercent += 0.1f;

                if (progressPercent >= 1.0f)
                {
                    progressPercent = 1.0f;
                    done = true;
                }

                progress.setProgress(progressPercent);
            }
            yield return null;
        }

        progress.setProgress(0);
        GameUtil.setActiveState(progress.gameObject, false);

        Time.timeScale = 1.0f;
        yield return null;
    }

    /// <summary>
    /// Starts a slow-motion coroutine; the caller continues immediately.
    /// </summary>
    public void bulletTime(float duration)
    {
        StartCoroutine(doBulletTime(duration));
    }
    /// <summary>
    /// Runs at a fifth of normal speed with physics steps of 0.005 seconds. Elapsed time comes from
    /// the real frame delta and is not counted while paused, so duration is in real, unpaused
    /// seconds. When it finishes, timeScale returns to 1 and fixedDeltaTime to 0.03.
    /// </summary>
    private IEnumerator doBulletTime( float duration )
    {
        Time.timeScale = 0.2f;        
        Time.fixedDeltaTime = 0.005f;

        float timeElapsed = 0;
        bool done = false;
        while (!done)
        {
            if (!isGamePaused())
            {
                timeElapsed += SimpleGUI.instance.timeDeltaReal;
                if (timeElapsed >= duration)
                {
                    Time.timeScale = 1.0f;
                    Time.fixedDeltaTime = 0.03f;
                    done = true;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Reads every stored option and pushes it to the game; Awake also calls it. Missing keys take
    /// the defaults given in the calls.
    /// </summary>
    public void applyOptions()
    {
		print("applying Options");


        SwipeLook look = GameObject.Find("SwipeLook").GetComponent<SwipeLook>();

        float playerSavedSensitivity = PlayerPrefs.GetFloat(OPTION_SENSITIVITY, 0.5f);

		print ("***Pref Sensitivity: " + playerSavedSensitivity);
        float convSensitivity;
        // The saved sensitivity (0..1) maps per platform: editor 20..120, Android 30..90, others
        // 10..60. Example: the default 0.5 gives 70, 60 and 35.
        if (Application.isEditor)
        {
            convSensitivity = 20 + (playerSavedSensitivity * 100);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            convSensitivity = 30 + (playerSavedSensitivity * 60);
        }
        else
        {
            convSensitivity = 10 + (playerSavedSensitivity * 50);
        }

        look.sensitivity = convSensitivity;

		float playerSavedViewDistance = PlayerPrefs.GetFloat(OPTION_VIEW_DISTANCE, getViewDistanceDefault());
		print( "***Pref View Distance: "+playerSavedViewDistance );
		// Example: the default view distance of 0.7 gives 0.75 + 0.35 = 1.1, or 1.2 on TEGRA_LEVEL
		// 6.
		VIEW_FACTOR = 0.75f + (0.5f * playerSavedViewDistance);

		if(GameMgr.TEGRA_LEVEL == 5) {
			VIEW_FACTOR += 0.05f;
		}
		else if(GameMgr.TEGRA_LEVEL == 6) {
			VIEW_FACTOR += 0.1f;
		}

		// Runs after VIEW_FACTOR is set, so the player picks up the new value.
		GameActorPlayer.instance.updateViewFactor();
		float volPct = PlayerPrefs.GetFloat( OPTION_MUSIC_VOLUME, .4f );
		print( "***Pref Music Volume: "+volPct );
		// Music volume goes to this object's AudioSource; the default is 0.4.
		GetComponent<AudioSource>().volume = volPct;

        // The booleans are stored as ints, with defaults of 1 (on) and 0 (off).
        optionAutoAim = GameUtil.convertIntToBool( PlayerPrefs.GetInt(OPTION_AUTO_AIM, 1) );
		optionInvertY = GameUtil.convertIntToBool( PlayerPrefs.GetInt(OPTION_INVERTY, 0) );
        optionGraphicsQuality = PlayerPrefs.GetInt(OPTION_GRAPHICS_QUALITY, GameMgr.getDefaultGraphicsQuality());

        // Runs after optionGraphicsQuality has been read.
        configureGraphicsQuality();

        difficulty = PlayerPrefs.GetFloat(OPTION_DIFFICULTY, 0.34f);

        ATTACK_STYLE = PlayerPrefs.GetInt(OPTION_ATTACK_STYLE, ATTACK_STYLE_BUTTON);

        // Does nothing until the GUI has reported that it is ready.
        applyGuiOptions();
    }

    /// <summary>
    /// Sets QualitySettings.shadowDistance for the three quality levels, then sends
    /// "onConfigureEffects" to the image-effect object; DontRequireReceiver avoids an error if
    /// nothing handles the message.
    /// </summary>
    protected void configureGraphicsQuality()
    {        
        if (optionGraphicsQuality == GameMgr.STANDARD_QUALITY)
        {
            QualitySettings.shadowDistance = 0;
        }
        else if (optionGraphicsQuality == GameMgr.HIGH_QUALITY)
        {
            QualitySettings.shadowDistance = 0;
        }
        else if (optionGraphicsQuality == GameMgr.SUPERIOR_QUALITY)
        {
            QualitySettings.shadowDistance = 0;
        }

        objImageEffectMgr.SendMessage("onConfigureEffects", SendMessageOptions.DontRequireReceiver);
    }


    
    /// <summary>
    /// Positions are stored as GUI-relative floats. Both values at 0 means nothing was saved, so
    /// the element keeps its layout position; a position saved at exactly (0, 0) is treated the
    /// same way. An AnimatedButton also receives the new GUI position.
    /// </summary>
    protected void setButtonFromPrefs( SimpleGUIElement elem, string propX, string propY) {
        float posX = PlayerPrefs.GetFloat(propX, 0);
        float posY = PlayerPrefs.GetFloat(propY, 0);

        if( posX != 0 || posY != 0) {
            elem.setPositionGuiRelative( new Vector2( posX, posY ));
            if(elem is AnimatedButton) {
                AnimatedButton aButton = (AnimatedButton)elem;
                aButton.setNewGuiPos( new Vector2( posX, posY ));
            }
        }        
    }

	/// <summary>
	/// Default view-distance slider value by device generation: 0, 0.2, 0.6, or 0.7 for any other
	/// generation. With the formula in applyOptions these give a VIEW_FACTOR of 0.75, 0.85, 1.05
	/// and 1.1.
	/// </summary>
	public static float getViewDistanceDefault() {
		if(GameMgr.DEVICE_GEN == GameMgr.DEVICE_GEN1) {
			return 0f;
		}
		else if(GameMgr.DEVICE_GEN == GameMgr.DEVICE_GEN2) {
			return .2f;
		}
		else if(GameMgr.DEVICE_GEN == GameMgr.DEVICE_GEN3) {
			return .6f;
		}
		else {
			return .7f;
		}
	}

    /// <summary>
    /// Registered in Awake. The flag is set before applying, so applyGuiOptions does not return
    /// early.
    /// </summary>
    public void onGuiInitialized()
    {
        guiInitialized = true;
        applyGuiOptions();        
    }

    /// <summary>
    /// Keeps button positions from being applied until the GUI has initialized.
    /// </summary>
    protected bool guiInitialized = false;
    protected void applyGuiOptions()
    {
        if (!guiInitialized)
        {
            return;
        }
        setButtonFromPrefs(GameActorPlayer.instance.attackButton, "AttackButtonX", "AttackButtonY");
        setButtonFromPrefs(GameActorPlayer.instance.specialButton, "SpecialButtonX", "SpecialButtonY");
        setButtonFromPrefs(GameActorPlayer.instance.jumpButton, "JumpButtonX", "JumpButtonY");
    }

    /// <summary>
    /// Tries the world-item resource folder first, then falls back to the GUI folder with the same
    /// prefab name. The instance's "Hilight" child is switched off, a collider is added if it has
    /// none, a WorldItem carries the definition's id, and only the root object is put on the
    /// world-physics layer.
    /// </summary>
    public static GameObject createWorldItem(ItemDef def, Vector3 pos, Quaternion rot)
    {
		UnityEngine.Object o = null;

        string resPath = null;
        
        // check for world item
        resPath = ItemDefMgr.RESOURCE_WORLD_BASE + def.guiPrefabName;
        o = Resources.Load(resPath);
        if (o != null)
        {
            print("Created world object: " + resPath);
        }
        if (o == null)
        {
            resPath = ItemDefMgr.RESOURCE_GUI_BASE + def.guiPrefabName;
            o = Resources.Load(resPath);
        }
        if (o != null)
        {
            print("Created world object: " + resPath);
        }

        GameObject g = Instantiate(o) as GameObject;
        GameObject gHilight = GameUtil.FindFromBase(g, "Hilight");
        if (gHilight != null)
        {
            GameUtil.setActiveState(gHilight, false);
        }

        g.transform.position = pos;
        g.transform.rotation = rot;
        ensureCollider(g);

        WorldItem wi = g.GetComponent<WorldItem>();
        if (wi == null)
        {
            wi = g.AddComponent<WorldItem>();
        }
        wi.itemId = def.id;

        g.layer = LAYER_WORLD_PHYSICS;

        return g;
    }

    /// <summary>
    /// Adds a BoxCollider only when the object has no collider; a null object is ignored.
    /// </summary>
    public static void ensureCollider(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (obj.GetComponent<Collider>() == null)
        {
            obj.AddComponent<BoxCollider>();
        }
    }
    /// <summary>
    /// Gives the object a solid collider and a non-kinematic, interpolated Rigidbody. Each box axis
    /// is kept at least 0.2 world units after scaling: size 1 with scale 0.1 scales to 0.1, so the
    /// local size becomes 0.2 / 0.1 = 2. Axes with zero scale are skipped to avoid dividing by
    /// zero.
    /// </summary>
    public static void ensureWorldPhysics(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (obj.GetComponent<Collider>() == null)
        {
            obj.AddComponent<BoxCollider>();
        }
        if (obj.GetComponent<Rigidbody>() == null)
        {
            obj.AddComponent<Rigidbody>();
        }
        obj.GetComponent<Collider>().isTrigger = false;

        // safety for collider size
        if (obj.GetComponent<Collider>() is BoxCollider)
        {
            BoxCollider c = (BoxCollider)obj.GetComponent<Collider>();
            if (c != null)
            {
                float minSize = .2f;

                Vector3 newSize = c.size;
                Vector3 scale = obj.transform.localScale;

                newSize.Scale(scale);

                Vector3 newActual = c.size;

                if(newSize.x < minSize && scale.x !=0) {
                    newActual.x = minSize / scale.x;
                }
                if(newSize.y < minSize && scale.y !=0) {
                    newActual.y = minSize / scale.y;
                }
                if(newSize.z < minSize && scale.z !=0) {
                    newActual.z = minSize / scale.z;
                }


                c.size = newActual;
            }
        }

        obj.GetComponent<Rigidbody>().isKinematic = false;
        obj.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;


    }

    /// <summary>
    /// Static entry point that runs the coroutine on the instance from getInstance, since a static
    /// method cannot start a coroutine itself.
    /// </summary>
    public static void dropWorld(GameObject obj)
    {
        if(obj == null)
        {
            return;
        }
        ensureWorldPhysics(obj);
        
        obj.GetComponent<Rigidbody>().useGravity = true;
        getInstance().StartCoroutine(getInstance().doDropWorld(obj));        
    }
    /// <summary>
    /// Polls every other frame until the object is destroyed or its rigidbody sleeps. If the object
    /// is found more than 10.05 below the sensed ground height, it is put to sleep and placed 0.05
    /// below that height.
    /// </summary>
    protected IEnumerator doDropWorld(GameObject obj)
    {
        if (obj != null)
        {
            ensureWorldPhysics(obj);
            obj.GetComponent<Rigidbody>().useGravity = true;
            bool done = false;
            while (!done)
            {
                yield return null;
                if (obj == null)
                {
                    done = true;
                }
                else if (obj.GetComponent<Rigidbody>().IsSleeping())
                {
                    done = true;
                }
                else
                {
                    float h;
                    if (getWorldHeight(20, obj.transform.position, out h))
                    {
                        if (obj.transform.position.y < (h-10.05f))
                        {
                            obj.GetComponent<Rigidbody>().Sleep();
                            obj.transform.position = new Vector3(obj.transform.position.x, h - 0.05f, obj.transform.position.z);
                        }
                    }
                }

                yield return null;
            }
            print("doDropWorld finished");
        }
    }

    /// <summary>
    /// A sneaking player is never witnessed; otherwise any collider on the friendly layer within 10
    /// units of the player counts as a witness.
    /// </summary>
    public bool isCrimeWitnessed()
    {
        if (GameActorPlayer.instance.isSneaking == false)
        {
            Collider[] npcsFriendly = Physics.OverlapSphere(GameActorPlayer.instance.myTransform.position, 10, 1 << LAYER_FRIENDLY );
            if (npcsFriendly.Length > 0)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// True only on a tick that is an exact multiple of TICKS_PER_HOUR and whose hour matches.
	/// Example at 20 ticks an hour: tick 1000 gives hour 2, and tick 1001 gives false.
	/// </summary>
	public bool isExactGameHour(int hour) {
		int ticksPastHour = gameTick % TICKS_PER_HOUR;
		if(ticksPastHour != 0) {
			return false;
		}

		int nowHour = getGameHour(gameTick);
		if(nowHour == hour) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The start hour is inclusive and the end hour exclusive. When start &gt; end the window wraps
	/// past midnight: with 22 to 6, hour 23 passes the first test, hour 3 passes as 27 within
	/// 22..30, and hour 10 fails as 34.
	/// </summary>
	public bool isInTimeWindow( int hourStart, int hourEnd) {
		int gameHour = getGameHour( gameTick );
		if(hourStart <= hourEnd) {
			if(gameHour >= hourStart && gameHour < hourEnd  ) {
				return true;
			}
			else {
				return false;
			}
		}
		else {
			//hour start is greater than hourend, must account for wrap arounds
			if(gameHour >= hourStart && gameHour > hourEnd) {
				return true;
			}
			else {
				int target = (hourEnd + 24);
				int now = (gameHour + 24);
				if( now >= hourStart && now < target) {
					return true;
				}
				else {
					return false;
				}
			}
		}
	}


    public static int getTicksPerHour()
    {
        return TICKS_PER_HOUR;
    }
    /// <summary>
    /// Recomputes TICKS_PER_DAY so both values stay consistent. A value of 0 makes the later
    /// integer divisions throw DivideByZeroException.
    /// </summary>
    public static void setTicksPerHour(int ticks)
    {
        TICKS_PER_HOUR = ticks;
        TICKS_PER_DAY = TICKS_PER_HOUR * 24;
    }

    /// <summary>
    /// Days count from 1: ticks 0..479 are day 1, and tick 1000 is day 3 at 480 ticks a day.
    /// </summary>
    public static int getGameDay(int tick)
    {
        return (1 + (tick / TICKS_PER_DAY));
    }

	/// <summary>
	/// Hour within the day: tick 1000 leaves 40 ticks after whole days, and 40 / 20 gives hour 2.
	/// </summary>
	public static int getGameHour(int tick) {		
		int remTick = tick % TICKS_PER_DAY;
		return remTick / TICKS_PER_HOUR;
	}


	// all data based on real time
	public static int ticksToMinutes(int ticks) {
		// Integer division, so 95 ticks give 3 minutes.
		return (ticks/TICKS_PER_MINUTE_REAL_TIME);
	}
    public static float getPercentDay()
    {
        return getPercentDay(gameTick);
    }
    /// <summary>
    /// Fraction of the day from 0 to 1. Half the seconds since GameMgr.timeLastTick are added, so
    /// the value moves between ticks rather than jumping once per tick.
    /// </summary>
    public static float getPercentDay(int tick)
    {
        float modTicks = tick % TICKS_PER_DAY;
        return ( modTicks +((Time.time - GameMgr.timeLastTick)/2.0f) )/ TICKS_PER_DAY;
    }
    /// <summary>
    /// At 20 ticks an hour, 3 hours give 60 ticks.
    /// </summary>
    public static int getTotalTicksForHours(int hours)
    {
        return TICKS_PER_HOUR * hours;
    }
    /// <summary>
    /// Share of a day covered by one tick: 1/480 at the default rate.
    /// </summary>
    public static float getTickPercentStep()
    {
        return 1.0f / TICKS_PER_DAY;
    }
    /// <summary>
    /// Returns "Day &lt;n&gt;, &lt;time&gt;". Hours 0 and 12 get word labels, and other hours get a
    /// number with AM or PM, with hours above 12 reduced by 12.
    /// </summary>
    public static string getTimeDesc(int tick)
    {
        int hour = getGameHour(tick);
        string timeString = null;
        if (hour == 0)
        {
            timeString = "Midnight";
        }
        else if (hour == 12)
        {
            timeString = "Noon";
        }
        else if (hour > 12)
        {
            hour = hour - 12;
            timeString = hour + " PM";
        }
        else
        {
            timeString = hour + " AM";
        }       
        
        return "Day " + getGameDay(tick) + ", " + timeString;
    }

    

}

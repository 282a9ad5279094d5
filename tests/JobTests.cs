/*
 * Drives MyGameMgr through a small test scene, with one test for each of its jobs: start-up,
 * options, start scene, messages, game ticks, saving, placed prefabs, pause views, travel, bullet
 * time, damage, XP, world items, height probes and the clock. Most tests start from
 * TestScene.build(), which returns a GameScene holding the manager, player, cameras and NPCs.
 * Others first call TestScene.resetEngine(), then set platform, prefs or flags and construct
 * GameScene themselves, so those inputs are already in place when its values are read. Time moves
 * only through Engine.step and GameScene.run, and the assertions count those steps in seconds.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of MyGameMgr, through the example's scene.
/// </summary>
public class JobTests
{
	[Fact]
	public void startBuildsMasksAndHidesPauseObjects()
	{
		GameScene scene = TestScene.build();

		// 49153 is 1 + 16384 + 32768, so the mask has bits 0, 14 and 15 set and no others.
		Assert.Equal(49153, MyGameMgr.layerMaskWorldWithDefault);
		Assert.False(scene.postGuiCam.activeSelf);
		// The post-GUI camera's object starts inactive while its Camera component stays enabled,
		// so the two flags are checked separately: start hides the object without disabling the
		// component.
		Assert.True(scene.postGuiCam.GetComponent<Camera>().enabled);
		Assert.False(scene.worldMapAnchor.activeSelf);
		Assert.False(scene.mgr.progress.gameObject.activeSelf);
		Assert.NotNull(MyGameMgr.gameIconMgr);
		Assert.NotNull(scene.mgr.getGuiFader());
		Assert.Same(scene.mgr, MyGameMgr.getInstance());
	}

	[Fact]
	public void optionsComeFromPrefsAndButtonsMoveOnceGuiIsReady()
	{
		// The engine is reset before prefs and platform are written, because the assertions read
		// the results straight after new GameScene() with no step in between.
		TestScene.resetEngine();
		Application.platform = RuntimePlatform.Android;
		PlayerPrefs.SetFloat(MyGameMgr.OPTION_SENSITIVITY, 1f);
		PlayerPrefs.SetFloat(MyGameMgr.OPTION_VIEW_DISTANCE, 0.5f);
		PlayerPrefs.SetFloat(MyGameMgr.OPTION_MUSIC_VOLUME, 0.25f);
		PlayerPrefs.SetInt(MyGameMgr.OPTION_AUTO_AIM, 0);
		PlayerPrefs.SetInt(MyGameMgr.OPTION_INVERTY, 1);
		PlayerPrefs.SetInt(MyGameMgr.OPTION_GRAPHICS_QUALITY, GameMgr.HIGH_QUALITY);
		PlayerPrefs.SetFloat(MyGameMgr.OPTION_DIFFICULTY, 0.9f);
		PlayerPrefs.SetInt(MyGameMgr.OPTION_ATTACK_STYLE, MyGameMgr.ATTACK_STYLE_SWIPE);
		PlayerPrefs.SetFloat("AttackButtonX", 0.7f);
		PlayerPrefs.SetFloat("AttackButtonY", 0.3f);
		GameScene scene = new GameScene();

		Assert.Equal(90f, GameObject.Find("SwipeLook").GetComponent<SwipeLook>().sensitivity);
		Assert.Equal(1.0f, MyGameMgr.VIEW_FACTOR);
		Assert.Equal(1000f, Camera.main.farClipPlane);
		Assert.Equal(0.25f, scene.mgr.GetComponent<AudioSource>().volume);
		Assert.False(MyGameMgr.optionAutoAim);
		Assert.True(MyGameMgr.optionInvertY);
		Assert.Equal(GameMgr.HIGH_QUALITY, MyGameMgr.optionGraphicsQuality);
		Assert.Equal(0.9f, MyGameMgr.difficulty);
		Assert.Equal(MyGameMgr.ATTACK_STYLE_SWIPE, MyGameMgr.ATTACK_STYLE);
		// Straight after construction the attack button still sits at its layout x of 0.9. The
		// saved 0.7, 0.3 is applied only after the first step, once the GUI is ready.
		Assert.Equal(0.9f, scene.player.attackButton.transform.position.x);

		Engine.step(0.1f);
		Assert.Equal(new Vector3(0.7f, 0.3f, 0), scene.player.attackButton.transform.position);
		Assert.Equal(new Vector2(0.7f, 0.3f), ((AnimatedButton)scene.player.attackButton).guiPosHome);
		Assert.Equal(new Vector3(0.1f, 0.1f, 0), scene.player.jumpButton.transform.position);

		// The probe is added only after start, so a count of 1 shows that the single applyOptions
		// call below configures the image effects once.
		EffectsProbe probe = scene.imageEffectMgr.AddComponent<EffectsProbe>();
		scene.mgr.applyOptions();
		Assert.Equal(1, probe.configured);
	}

	/// <summary>
	/// Desktop platforms share the _desktop scene and Android gets the plain name. VR takes
	/// precedence over the platform, and its only row uses Windows.
	/// </summary>
	[Theory]
	[InlineData(false, RuntimePlatform.WindowsPlayer, "StartGame_desktop")]
	[InlineData(false, RuntimePlatform.OSXPlayer, "StartGame_desktop")]
	[InlineData(false, RuntimePlatform.LinuxPlayer, "StartGame_desktop")]
	[InlineData(false, RuntimePlatform.Android, "StartGame")]
	[InlineData(true, RuntimePlatform.WindowsPlayer, "StartGameVR")]
	public void startSceneFollowsPlatformAndVr(bool vr, RuntimePlatform platform, string expected)
	{
		TestScene.resetEngine();
		MyGameMgr.isVR = vr;
		Application.platform = platform;
		Assert.Equal(expected, MyGameMgr.getStartGameSceneName());
	}

	[Fact]
	public void messageExpiresInRealTimeEvenWhenTimeStands()
	{
		GameScene scene = TestScene.build();
		scene.mgr.showMessage("Hello", 1f);
		// With timeScale 0, scaled time stands still. The message must still be gone after 0.5 +
		// 0.75 = 1.25 real seconds, past its 1 second, so its timer has to run on unscaled time.
		Time.timeScale = 0;
		Engine.step(0.5f);
		Assert.True(scene.mgr.txtGameMessage.isEnabled);
		Assert.Equal("Hello", scene.mgr.txtGameMessage.text);

		Engine.step(0.75f);
		Assert.False(scene.mgr.txtGameMessage.isEnabled);
		Assert.Equal(string.Empty, scene.mgr.txtGameMessage.text);
	}

	[Fact]
	public void gameTicksEveryTwoSecondsAndKeepsNearbyNpcsActive()
	{
		GameScene scene = TestScene.build();
		// Seven steps of 0.25 s reach 1.75 s, just short of the first tick. The next step reaches
		// 2.0 s and brings the tick.
		GameScene.run(7, 0.25f);
		Assert.Equal(0, MyGameMgr.gameTick);
		Engine.step(0.25f);
		Assert.Equal(1, MyGameMgr.gameTick);
		Assert.Equal(Time.time, GameMgr.timeLastTick);
		// Which NPCs count as nearby depends on where the test scene places them: index 1 is
		// expected in range and index 2 out of it.
		Assert.True(scene.npcs[1].gameObject.activeSelf);
		Assert.False(scene.npcs[2].gameObject.activeSelf);

		// While the game is paused, eight more steps (2 s) must not advance the tick.
		scene.mgr.pauseGame();
		GameScene.run(8, 0.25f);
		Assert.Equal(1, MyGameMgr.gameTick);
	}

	[Fact]
	public void saveAndLoadKeepTheClockAndPrefabs()
	{
		GameScene scene = TestScene.build();
		// The values are set, saved to slot 0, wiped and then loaded, so each assertion below can
		// only pass if the value came back from the save.
		MyGameMgr.gameTick = 42;
		GlobalPrefab boat = new GlobalPrefab("boat1", "Boat", "Town", new Vector3(1, 2, 3), new Vector3(0, 90, 0));
		boat.data1 = 7;
		boat.data2 = 0.5f;
		scene.mgr.addGlobalPrefab(boat);
		GameState.saveGame(0);

		MyGameMgr.gameTick = 0;
		scene.mgr.clearGlobalPrefabs();
		GameState.loadGame(0);

		Assert.Equal(42, MyGameMgr.gameTick);
		GlobalPrefab loaded = scene.mgr.getGlobalPrefab("boat1");
		Assert.Equal("Boat", loaded.prefabName);
		Assert.Equal("Town", loaded.scene);
		Assert.Equal(new Vector3(1, 2, 3), loaded.pos);
		Assert.Equal(new Vector3(0, 90, 0), loaded.rot);
		Assert.Equal(7, loaded.data1);
		Assert.Equal(0.5f, loaded.data2);
	}

	[Fact]
	public void placedPrefabsAppearOnlyInTheirScene()
	{
		GameScene scene = TestScene.build();
		GlobalPrefab boat = new GlobalPrefab("boat1", "Boat", "Town", new Vector3(5, 0, 7), new Vector3(0, 90, 0));
		scene.mgr.addGlobalPrefab(boat);
		scene.mgr.addGlobalPrefab(new GlobalPrefab("boat2", "Boat", "Harbor", Vector3.zero, Vector3.zero));
		scene.mgr.initGlobalPrefabs();

		// Only boat1, whose scene is Town, is expected to be instanced, and boat2 in Harbor is
		// not, so the player is taken to start in Town here.
		GameObject o = boat.getGameObject();
		Assert.Equal("Boat", o.name);
		Assert.Same(boat, o.GetComponent<Vehicle>().globalPrefab);
		Assert.Equal(new Vector3(5, 0, 7), o.transform.position);
		Assert.Null(scene.mgr.getGlobalPrefab("boat2").getGameObject());
		// A second init must reuse the live object rather than spawn another.
		scene.mgr.initGlobalPrefabs();
		Assert.Same(o, boat.getGameObject());

		scene.player.currentScene = "Harbor";
		scene.mgr.initGlobalPrefabs();
		// o == null goes through Object's operator, which counts a destroyed object as null.
		// Assert.Null would check only the reference and fail.
		Assert.True(o == null);
		Assert.NotNull(scene.mgr.getGlobalPrefab("boat2").getGameObject());
	}

	[Fact]
	public void pauseSwapsToPostGuiCameraAndUnpauseRestoresMode()
	{
		GameScene scene = TestScene.build();
		// First-person mode is set before pausing so the test can check that unpausing brings it
		// back.
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.First;
		scene.mgr.pauseGame();

		Assert.Equal(CameraMgr.Mode.Inventory, CameraMgr.instance.cameraModeId);
		Assert.Equal(new Vector3(0, 50, 0), scene.mainCam.transform.position);
		Assert.Equal(new Vector3(1, 2, 3), scene.postGuiCam.transform.position);
		// Straight after pauseGame both cameras are inactive. The post-GUI camera turns on only
		// after a step, so it must not be checked earlier.
		Assert.False(scene.mainCam.activeSelf);
		Assert.False(scene.postGuiCam.activeSelf);
		Engine.step(0.1f);
		Assert.True(scene.postGuiCam.activeSelf);

		// Every GUI element is hidden first, so the check on the attack button shows that
		// unpausing itself re-enables it.
		SimpleGUI.instance.hideAllElements();
		scene.mgr.unpauseGame();
		Assert.Equal(CameraMgr.Mode.First, CameraMgr.instance.cameraModeId);
		Assert.True(scene.mainCam.activeSelf);
		Assert.False(scene.postGuiCam.activeSelf);
		Assert.True(scene.player.attackButton.isEnabled);
		// Straight after unpausing, less than 1 s has passed. Four steps of 0.25 s make exactly 1
		// s, which already counts as elapsed.
		Assert.False(scene.mgr.timeElapsedSinceUnpause(1f));
		GameScene.run(4, 0.25f);
		Assert.True(scene.mgr.timeElapsedSinceUnpause(1f));
	}

	[Fact]
	public void pauseViewsMoveAnchorsAndModelBetweenLayers()
	{
		GameScene scene = TestScene.build();
		// The world-map view moves the anchor's children to the post-GUI layer and the player view
		// moves them to the hidden layer, checked here through the child named MapLabel.
		scene.mgr.configPostGuiCamWorldMap();
		Assert.Equal(new Vector3(100, 200, 300), scene.postGuiCam.transform.position);
		Assert.True(scene.worldMapAnchor.activeSelf);
		Assert.Equal(MyGameMgr.LAYER_POST_GUI, GameUtil.FindFromBase(scene.worldMapAnchor, "MapLabel").layer);

		scene.mgr.configPostGuiCamPlayer();
		Assert.False(scene.worldMapAnchor.activeSelf);
		Assert.Equal(MyGameMgr.LAYER_HIDDEN, GameUtil.FindFromBase(scene.worldMapAnchor, "MapLabel").layer);

		GameObject model = scene.player.getGameModel().gameObject;
		scene.mgr.showPlayerModelGui();
		// The model's own layer stays unchanged until a step runs. After the step, the weapon
		// child sits on the post-GUI layer and is inactive, and the trail is off.
		Assert.Equal(0, model.layer);
		Engine.step(0.1f);
		Assert.Equal(MyGameMgr.LAYER_POST_GUI, GameUtil.FindFromBase(model, "Weapon").layer);
		Assert.False(model.GetComponent<TrailRenderer>().enabled);
		Assert.False(GameUtil.FindFromBase(model, "Weapon").activeSelf);
		scene.mgr.hidePlayerModelGui();
		Assert.Equal(MyGameMgr.LAYER_PLAYER_MODEL, model.layer);

		Camera cam = scene.mainCam.GetComponent<Camera>();
		// 11 is binary 1011. Culling layer 1 clears bit 1, giving 1001, which is 9, and the second
		// call leaves it at 9, so cullLayer removes the layer rather than toggling it.
		cam.cullingMask = 11;
		MyGameMgr.cullLayer(cam, 1);
		MyGameMgr.cullLayer(cam, 1);
		Assert.Equal(9, cam.cullingMask);
	}

	[Fact]
	public void travelFadesSavesAndLoadsTheLoader()
	{
		GameScene scene = TestScene.build();
		MyGameMgr.globalState = MyGameMgr.GlobalState.PLAY;
		scene.player.isSwimming = true;
		scene.player.isSneaking = true;
		// The game is paused before travelling, so the test also sees travel end the pause.
		scene.mgr.pauseGame();
		scene.mgr.travelToLocation(new LocationDef { sceneName = "Harbor", targetObjectName = "Pier" }, 0.5f);
		// Three steps of 0.125 s make 0.375 s, short of the 0.5 s fade, so no level loads yet. Two
		// more steps reach 0.625 s, and the loader is loaded.
		GameScene.run(3, 0.125f);
		Assert.Null(Application.loadedLevelName);

		GameScene.run(2, 0.125f);
		Assert.Equal("GameLoader", Application.loadedLevelName);
		Assert.True(TestScene.saved());
		Assert.Equal("Harbor", scene.player.currentScene);
		Assert.Equal("Pier", GameConfig.linkTarget);
		Assert.Equal(MyGameMgr.GlobalState.LOADING, MyGameMgr.globalState);
		Assert.False(scene.player.isSwimming || scene.player.isSneaking);
		Assert.False(scene.mgr.isGamePaused());
		Assert.False(scene.player.attackButton.isEnabled);
	}

	[Fact]
	public void bulletTimeLastsRealUnpausedSeconds()
	{
		GameScene scene = TestScene.build();
		// Bullet time sets the scale to 0.2 for 1 s, counted only while unpaused: 0.5 s pass
		// before the pause and none during its 2 s. Then 0.25 s and another 0.25 s after unpausing
		// reach 1 s, when the scale returns to 1.
		scene.mgr.bulletTime(1f);
		Assert.Equal(0.2f, Time.timeScale);
		GameScene.run(2, 0.25f);
		scene.mgr.pauseGame();
		GameScene.run(8, 0.25f);
		Assert.Equal(0.2f, Time.timeScale);
		scene.mgr.unpauseGame();
		Engine.step(0.25f);
		Assert.Equal(0.2f, Time.timeScale);
		Engine.step(0.25f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.03f, Time.fixedDeltaTime);
	}

	[Fact]
	public void weaponDamageAddsTechAndSkillThenTakesArmor()
	{
		GameScene scene = TestScene.build();
		ItemDef sword = new ItemDef { name = "Sword", power = 20, variance = 0.25f, attId = Attribute.AttributeId.SKILL_BLADE };
		scene.player.attMgr.setAttributeValue(Attribute.AttributeId.SKILL_BLADE, 30);
		ItemInstance held = new ItemInstance { def = sword, currentTechLevel = 3 };
		Assert.Equal(new Vector2(25, 35), MyGameMgr.getDamageRange(scene.player, held));

		GameActorNpc target = scene.npcs[0];
		target.attMgr.setAttributeValue(Attribute.AttributeId.ARMOR, 10);
		target.attMgr.setAttributeValue(Attribute.AttributeId.HEALTH, 100);
		// Variance 0 removes the random spread, so the damage can be asserted as one exact number.
		sword.variance = 0;
		ActorWeapon weapon = new ActorWeapon { actor = scene.player, itemInstance = held };
		Assert.Equal(25, scene.mgr.calcWeaponDamage(target, weapon, 0.5f));
	}

	[Fact]
	public void killXpAndSkillsFollowLevels()
	{
		GameScene scene = TestScene.build();
		// For floating-point values, the third argument of Assert.Equal is the number of decimal
		// places compared, here 3.
		Assert.Equal(20f, MyGameMgr.getBaseKillXpValue(12), 3);
		Assert.Equal(28f, MyGameMgr.calcXpNpcKill(5, 6, 20), 3);
		scene.player.level = 4;
		scene.player.attMgr.setAttributeValue(Attribute.AttributeId.SKILL_BLADE, 15);
		Assert.Equal(0.5f, MyGameMgr.getSkillRatio(scene.player, Attribute.AttributeId.SKILL_BLADE));
		Assert.Equal(4f, MyGameMgr.getSkillPower(scene.player, Attribute.AttributeId.SKILL_BLADE), 3);
		Assert.Equal(30f, MyGameMgr.getCoreAttributePower(scene.player, Attribute.AttributeId.SKILL_BLADE));
	}

	[Fact]
	public void worldItemIsPlacedAndDropsToTheGround()
	{
		TestScene.build();
		ItemDef def = new ItemDef { id = 12, guiPrefabName = "Sword" };
		GameObject item = MyGameMgr.createWorldItem(def, new Vector3(3, 5, 3), Quaternion.identity);

		Assert.Equal(12, item.GetComponent<WorldItem>().itemId);
		Assert.Equal(MyGameMgr.LAYER_WORLD_PHYSICS, item.layer);
		Assert.Equal(0, GameUtil.FindFromBase(item, "Hilight").layer);
		Assert.False(GameUtil.FindFromBase(item, "Hilight").activeSelf);
		Assert.NotNull(item.GetComponent<BoxCollider>());

		MyGameMgr.dropWorld(item);
		// Sixty steps of 0.05 s give the body 3 s to fall and settle. After that it must be asleep
		// at y 0.5, to 3 decimal places.
		GameScene.run(60, 0.05f);
		Assert.True(item.GetComponent<Rigidbody>().IsSleeping());
		Assert.Equal(0.5f, item.transform.position.y, 3);
	}

	[Fact]
	public void worldHeightAndWitnessesComeFromColliders()
	{
		GameScene scene = TestScene.build();
		float h;
		Assert.True(scene.mgr.getWorldHeight(new Vector3(3, 2, 3), out h));
		Assert.Equal(0.05f, h, 3);
		Assert.True(scene.mgr.isCrimeWitnessed());
		// Sneaking is the only change between the two witness checks, so it alone must hide the
		// crime.
		scene.player.isSneaking = true;
		Assert.False(scene.mgr.isCrimeWitnessed());
	}

	[Fact]
	public void clockTurnsTicksIntoDaysAndHours()
	{
		TestScene.build();
		// The ticks here run 20 to the hour and 480 to the day. 1000 = 2 × 480 + 40, which gives
		// day 3 counting from 1 and hour 40 / 20 = 2, shown as 2 AM; the same 40 of 480 ticks
		// gives the day fraction.
		Assert.Equal(3, MyGameMgr.getGameDay(1000));
		Assert.Equal(2, MyGameMgr.getGameHour(1000));
		Assert.Equal("Day 3, 2 AM", MyGameMgr.getTimeDesc(1000));
		MyGameMgr.gameTick = 1000;
		Assert.True(MyGameMgr.getInstance().isExactGameHour(2));
		Assert.True(MyGameMgr.getInstance().isInTimeWindow(1, 3));
		Assert.Equal(3, MyGameMgr.ticksToMinutes(95));
		Assert.Equal(40f / 480, MyGameMgr.getPercentDay(), 5);
	}
}

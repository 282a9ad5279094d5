/*
 * Covers the branches under MyGameMgr's jobs: device and editor defaults, a saved button position
 * of zero, which engine messages save, empty save slots and duplicate prefab ids, scene changes,
 * camera modes after unpausing, NPC range during cutscenes, damage modifiers, XP caps and floors,
 * world-item fallbacks, height probes and the edges of the clock. Like JobTests, each test either
 * builds the scene with TestScene.build() or resets the engine, sets inputs first and then
 * constructs GameScene.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Each row sets memory and GPU name before the scene starts. The view factor rises from 0.75
	/// to 1.2 and the quality from 0 to 2 as memory grows, and the two 8192 rows differ only in GPU
	/// name, which alone moves the factor from 1.15 to 1.2.
	/// </summary>
	[Theory]
	[InlineData(512, "Null Device", 0.75f, 0)]
	[InlineData(1500, "Null Device", 0.85f, 0)]
	[InlineData(2500, "Null Device", 1.05f, 1)]
	[InlineData(8192, "NVIDIA Tegra K1", 1.15f, 2)]
	[InlineData(8192, "NVIDIA Tegra X1", 1.2f, 2)]
	public void deviceSetsViewFactorAndQualityDefaults(int memory, string gpu, float viewFactor, int quality)
	{
		TestScene.resetEngine();
		SystemInfo.systemMemorySize = memory;
		SystemInfo.graphicsDeviceName = gpu;
		new GameScene();
		Assert.Equal(viewFactor, MyGameMgr.VIEW_FACTOR, 4);
		Assert.Equal(quality, MyGameMgr.optionGraphicsQuality);
	}

	[Fact]
	public void editorAndDesktopSensitivityAndDefaultOptions()
	{
		TestScene.resetEngine();
		// In the editor, sensitivity starts at 70 and shadows at ADVANCED. The scene built next
		// gives 35 and the default options, since this test writes no prefs.
		Application.isEditor = true;
		new GameScene();
		Assert.Equal(70f, GameObject.Find("SwipeLook").GetComponent<SwipeLook>().sensitivity);
		Assert.Equal(MyGameMgr.ShadowMode.ADVANCED, MyGameMgr.shadowMode);

		GameScene scene = TestScene.build();
		Assert.Equal(35f, GameObject.Find("SwipeLook").GetComponent<SwipeLook>().sensitivity);
		Assert.True(MyGameMgr.optionAutoAim);
		Assert.False(MyGameMgr.optionInvertY);
		Assert.Equal(0.34f, MyGameMgr.difficulty);
		Assert.Equal(MyGameMgr.ATTACK_STYLE_BUTTON, MyGameMgr.ATTACK_STYLE);
		Assert.Equal(0.4f, scene.mgr.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void buttonSavedAtZeroKeepsItsLayoutPosition()
	{
		TestScene.resetEngine();
		// Zero is stored for both coordinates, yet the button must land at its layout place, so a
		// saved zero counts as no saved position.
		PlayerPrefs.SetFloat("AttackButtonX", 0);
		PlayerPrefs.SetFloat("AttackButtonY", 0);
		GameScene scene = new GameScene();
		Engine.step(0.1f);
		Assert.Equal(new Vector3(0.9f, 0.2f, 0), scene.player.attackButton.transform.position);
	}

	/// <summary>
	/// In these rows a pause saves only outside the editor and a quit only inside it, and both need
	/// the PLAY state with no cutscene running.
	/// </summary>
	[Theory]
	[InlineData("OnApplicationPause", false, MyGameMgr.GlobalState.PLAY, false, true)]
	[InlineData("OnApplicationPause", false, MyGameMgr.GlobalState.PLAY, true, false)]
	[InlineData("OnApplicationPause", false, MyGameMgr.GlobalState.LOADING, false, false)]
	[InlineData("OnApplicationPause", true, MyGameMgr.GlobalState.PLAY, false, false)]
	[InlineData("OnApplicationQuit", true, MyGameMgr.GlobalState.PLAY, false, true)]
	[InlineData("OnApplicationQuit", true, MyGameMgr.GlobalState.MAIN_MENU, false, false)]
	[InlineData("OnApplicationQuit", true, MyGameMgr.GlobalState.PLAY, true, false)]
	[InlineData("OnApplicationQuit", false, MyGameMgr.GlobalState.PLAY, false, false)]
	public void engineMessagesSaveOnlyInPlayOutsideCutscenes(string message, bool editor, MyGameMgr.GlobalState state, bool cutScene, bool expectSave)
	{
		TestScene.build();
		Application.isEditor = editor;
		MyGameMgr.globalState = state;
		CutScene.cutSceneIsRunning = cutScene;
		if (message == "OnApplicationPause")
		{
			// The pause message is sent as true and then false, as when the app goes to the
			// background and returns. resumingDoesNotSave shows that the save comes from the true
			// message.
			Engine.broadcast(message, true);
			Engine.broadcast(message, false);
		}
		else
		{
			Engine.broadcast(message);
		}
		Assert.Equal(expectSave, TestScene.saved());
	}

	[Fact]
	public void resumingDoesNotSave()
	{
		TestScene.build();
		MyGameMgr.globalState = MyGameMgr.GlobalState.PLAY;
		Engine.broadcast("OnApplicationPause", false);
		Assert.False(TestScene.saved());
	}

	[Fact]
	public void loadingAnEmptySlotResetsTheClockAndKeepsOtherPrefabs()
	{
		GameScene scene = TestScene.build();
		MyGameMgr.gameTick = 9;
		scene.mgr.addGlobalPrefab(new GlobalPrefab("a", "Boat", "Harbor", Vector3.zero, Vector3.zero));
		// Both prefabs share the id a, and the later one, in Town, is the one kept.
		scene.mgr.addGlobalPrefab(new GlobalPrefab("a", "Boat", "Town", Vector3.zero, Vector3.zero));
		// Nothing is saved to slot 3 in this test, so loading it resets the tick to 0 and leaves
		// the prefab list as it was.
		GameState.loadGame(3);
		Assert.Equal(0, MyGameMgr.gameTick);
		Assert.Equal("Town", scene.mgr.getGlobalPrefab("a").scene);
		Assert.Null(scene.mgr.getGlobalPrefab("b"));

		scene.mgr.initGlobalPrefabs();
		GameObject o = scene.mgr.getGlobalPrefab("a").getGameObject();
		scene.mgr.clearGlobalPrefabs();
		// The destroyed object reads as null only through Object's == operator, not by reference.
		Assert.True(o == null);
		Assert.Null(scene.mgr.getGlobalPrefab("a"));
	}

	[Fact]
	public void sceneChangesResetNpcCountAndReturnPooledObjects()
	{
		GameScene scene = TestScene.build();
		// The count is stored as 4 so the test can see returning to the main menu reset it to 0.
		GameDataMgr.dataMgr.getDataTable("GameMgrDataTable", true).setInt("NpcCount", 4);
		GameObject pooled = new GameObject("Arrow");
		// An object queued in listPending must come back into listPool, inactive, when the scene
		// changes.
		ObjectPoolMgr.instance.listPending.Add(pooled);
		scene.mgr.returnToMainMenu();
		Assert.Equal(0, GameDataMgr.dataMgr.getDataTable("GameMgrDataTable", false).getInt("NpcCount"));
		Assert.False(pooled.activeSelf);
		Assert.Contains(pooled, ObjectPoolMgr.instance.listPool);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(MyGameMgr.GlobalState.LOADING, MyGameMgr.globalState);
		Assert.False(scene.mgr.txtGameMessage.isEnabled);

		scene.mgr.loadScene("Arena");
		Assert.Equal("Arena", Application.loadedLevelName);
		Assert.True(scene.mgr.progress.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void unpauseRidesWhileRidingAndOtherModesComeBackAsThird()
	{
		GameScene scene = TestScene.build();
		// Ride mode without isRiding comes back as Third, and with isRiding set, Ride is kept.
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Ride;
		scene.mgr.pauseGame();
		scene.mgr.unpauseGame();
		Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);

		scene.player.isRiding = true;
		scene.mgr.pauseGame();
		scene.mgr.unpauseGame();
		Assert.Equal(CameraMgr.Mode.Ride, CameraMgr.instance.cameraModeId);
	}

	[Fact]
	public void cutscenesHoldNpcRangeUnlessForced()
	{
		GameScene scene = TestScene.build();
		// During a cutscene the game tick leaves npcs[1] active even though a range of 2000 would
		// drop it, and only the forced update applies the range. At 3200, npcs[2] comes into
		// range.
		MyGameMgr.maxNpcRange = 2000;
		CutScene.cutSceneIsRunning = true;
		scene.mgr.onGameTick();
		Assert.True(scene.npcs[1].gameObject.activeSelf);
		scene.mgr.updateNearbyNpcs(true);
		Assert.False(scene.npcs[1].gameObject.activeSelf);

		MyGameMgr.maxNpcRange = 3200;
		scene.mgr.updateNearbyNpcs(true);
		Assert.True(scene.npcs[2].gameObject.activeSelf);
	}

	[Fact]
	public void sneakSelfHitAndArmorAdjustDamage()
	{
		GameScene scene = TestScene.build();
		ItemDef claws = new ItemDef { name = "Claws", power = 20, variance = 0 };
		GameActorNpc target = scene.npcs[0];
		ActorWeapon weapon = new ActorWeapon { actor = scene.player, naturalWeapon = claws };
		scene.player.attMgr.setAttributeValue(Attribute.AttributeId.SKILL_BLADE, 50);
		// Claws with power 20 and no variance deal 20. Sneaking with stealth 50 raises this to 30
		// and logs the sneak text.
		Assert.Equal(20, scene.mgr.calcWeaponDamage(target, weapon, 1));

		scene.player.isSneaking = true;
		scene.player.attMgr.setAttributeValue(Attribute.AttributeId.STEALTH_ATTACK, 50);
		Assert.Equal(30, scene.mgr.calcWeaponDamage(target, weapon, 1));
		Assert.Equal("Sneak attack!\n(Damage +150%)", GameEventLog.instance.listEvents[0]);
		// An attacker hitting itself is expected to take 15.
		Assert.Equal(15, scene.mgr.calcWeaponDamage(scene.player, weapon, 1));

		target.attMgr.setAttributeValue(Attribute.AttributeId.ARMOR, 100);
		Assert.Equal(2, scene.mgr.calcWeaponDamage(target, weapon, 1));

		ActorWeapon npcWeapon = new ActorWeapon { actor = target, naturalWeapon = claws };
		target.isSneaking = true;
		scene.mgr.calcWeaponDamage(scene.player, npcWeapon, 1);
		Assert.Equal(3, GameEventLog.instance.listEvents.Count);

		// 10 minus and plus 15% would be 8.5 and 11.5, and the expected 8 and 11 are those values
		// with the fraction dropped.
		Assert.Equal(8, MyGameMgr.getMinValue(10, 0.15f));
		Assert.Equal(11, MyGameMgr.getMaxValue(10, 0.15f));
	}

	[Fact]
	public void xpFactorsAreCappedAndFloored()
	{
		GameScene scene = TestScene.build();
		Assert.Equal(50f, MyGameMgr.getBaseKillXpValue(2));
		Assert.Equal(100f / 3.5f, MyGameMgr.getBaseKillXpValue(3), 3);
		Assert.Equal(40f, MyGameMgr.calcXpNpcKill(1, 4, 20), 3);
		Assert.Equal(20f / 3, MyGameMgr.calcXpNpcKill(3, 1, 20), 3);
		Assert.Equal(2f, MyGameMgr.calcXpNpcKill(16, 1, 20), 3);
		scene.player.attMgr.setAttributeValue(Attribute.AttributeId.SKILL_BLUNT, -10);
		// A skill of -10 still yields power 1, the floor.
		Assert.Equal(1f, MyGameMgr.getSkillPower(scene.player, Attribute.AttributeId.SKILL_BLUNT));
	}

	[Fact]
	public void worldItemFallsBackToGuiPrefabAndNeedsOne()
	{
		TestScene.build();
		// A def with only a GUI prefab still yields a world item. A name with no prefab throws
		// ArgumentException, the exception Instantiate throws for a null original.
		GameObject potion = MyGameMgr.createWorldItem(new ItemDef { id = 3, guiPrefabName = "Potion" }, Vector3.zero, Quaternion.identity);
		Assert.Equal(3, potion.GetComponent<WorldItem>().itemId);
		Assert.Throws<System.ArgumentException>(() => MyGameMgr.createWorldItem(new ItemDef { guiPrefabName = "Nothing" }, Vector3.zero, Quaternion.identity));

		GameObject pebble = new GameObject("Pebble");
		// A scale of zero on y is part of the input. The expected collider size is (2, 1, 1), and
		// the body is made dynamic with interpolation.
		pebble.transform.localScale = new Vector3(0.1f, 0, 1);
		MyGameMgr.ensureWorldPhysics(pebble);
		Assert.Equal(new Vector3(2, 1, 1), pebble.GetComponent<BoxCollider>().size);
		Assert.False(pebble.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(RigidbodyInterpolation.Interpolate, pebble.GetComponent<Rigidbody>().interpolation);
	}

	[Fact]
	public void heightProbesMissAboveRangeAndReportTheLayerHit()
	{
		GameScene scene = TestScene.build();
		float h;
		int layer;
		// A probe at height 50 misses and leaves h equal to the probe's y.
		Assert.False(scene.mgr.getWorldHeight(new Vector3(0, 50, 0), out h));
		Assert.Equal(50f, h);
		Assert.True(scene.mgr.getWorldHeight(0, new Vector3(5, 3, 0), 5, 1 << MyGameMgr.LAYER_FRIENDLY, out h, out layer));
		Assert.Equal(MyGameMgr.LAYER_FRIENDLY, layer);
		Assert.Equal(1.55f, h, 3);
		// Masking to the enemy layer misses, and the reported layer is then -1.
		Assert.False(scene.mgr.getWorldHeight(0, new Vector3(5, 3, 0), 5, 1 << MyGameMgr.LAYER_ENEMY, out h, out layer));
		Assert.Equal(-1, layer);

		// Moving the NPC to x = 20 takes it out of witness range, so the crime goes unseen.
		scene.npcs[0].transform.position = new Vector3(20, 1, 0);
		Assert.False(scene.mgr.isCrimeWitnessed());
	}

	[Fact]
	public void clockLabelsWindowsAndRate()
	{
		TestScene.build();
		// At 20 ticks per hour, tick 0 is midnight, 240 is hour 12, shown as Noon, and 260 is hour
		// 13, shown as 1 PM.
		Assert.Equal("Day 1, Midnight", MyGameMgr.getTimeDesc(0));
		Assert.Equal("Day 1, Noon", MyGameMgr.getTimeDesc(240));
		Assert.Equal("Day 1, 1 PM", MyGameMgr.getTimeDesc(260));
		MyGameMgr mgr = MyGameMgr.getInstance();
		MyGameMgr.gameTick = 1001;
		// Tick 1001 is one past the start of hour 2 at 1000, so it is no longer the exact hour.
		Assert.False(mgr.isExactGameHour(2));
		MyGameMgr.gameTick = 23 * 20;
		// The window from 22 to 6 wraps past midnight: hours 23 and 3 fall inside it and hour 10
		// does not, nor does hour 10 fall inside 1 to 3.
		Assert.True(mgr.isInTimeWindow(22, 6));
		MyGameMgr.gameTick = 3 * 20;
		Assert.True(mgr.isInTimeWindow(22, 6));
		MyGameMgr.gameTick = 10 * 20;
		Assert.False(mgr.isInTimeWindow(22, 6));
		Assert.False(mgr.isInTimeWindow(1, 3));

		// At 10 ticks per hour a day is 240 ticks, so tick 240 starts day 2, 3 hours are 30 ticks
		// and one tick is 1/240 of a day.
		MyGameMgr.setTicksPerHour(10);
		Assert.Equal(2, MyGameMgr.getGameDay(240));
		Assert.Equal(30, MyGameMgr.getTotalTicksForHours(3));
		Assert.Equal(1f / 240, MyGameMgr.getTickPercentStep());
	}
}

using UnityEngine;

/// <summary>
/// The player: its scene, riding and swimming state, GUI buttons, model and weapon.
/// </summary>
public class GameActorPlayer : GameActor
{
	public static GameActorPlayer instance;

	public bool isRiding = false;
	public bool isSwimming = false;
	public string currentScene;

	public SimpleGUIElement attackButton;
	public SimpleGUIElement specialButton;
	public SimpleGUIElement jumpButton;

	public ActorWeapon weapon;

	/// <summary>
	/// Far clip distance of the main camera at a VIEW_FACTOR of 1.
	/// </summary>
	public float viewDistance = 1000;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public override bool isPlayer()
	{
		return true;
	}

	/// <summary>
	/// Shows the three action buttons again.
	/// </summary>
	public void updateGuiIcons(bool immediate)
	{
		attackButton.show(immediate);
		specialButton.show(immediate);
		jumpButton.show(immediate);
	}

	public GameModel getGameModel()
	{
		return GetComponentInChildren<GameModel>();
	}

	/// <summary>
	/// The model's "Weapon" part shows only while the player holds a weapon item.
	/// </summary>
	public void updateModelFromInventory()
	{
		GameObject weaponPart = GameUtil.FindFromBase(getGameModel().gameObject, "Weapon");
		if (weaponPart != null)
		{
			GameUtil.setActiveState(weaponPart, weapon != null && weapon.getItemInstanceWeapon() != null);
		}
	}

	public void updateViewFactor()
	{
		Camera.main.farClipPlane = viewDistance * MyGameMgr.VIEW_FACTOR;
	}
}

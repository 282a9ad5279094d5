/// <summary>
/// An actor's weapon: a held item instance, or without one the actor's own natural weapon.
/// </summary>
public class ActorWeapon
{
	public GameActor actor;
	public ItemDef naturalWeapon;
	public ItemInstance itemInstance;

	public ItemDef getItemDefWeapon()
	{
		return itemInstance != null ? itemInstance.def : naturalWeapon;
	}

	public ItemInstance getItemInstanceWeapon()
	{
		return itemInstance;
	}
}

/// <summary>
/// A held item: its definition and tech level.
/// </summary>
public class ItemInstance
{
	public ItemDef def;
	public int currentTechLevel = 1;
}

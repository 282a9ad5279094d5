/// <summary>
/// Resource folders of the item prefabs: the world models and the GUI icons.
/// </summary>
public class ItemDefMgr
{
	public static string RESOURCE_WORLD_BASE = "Items/World/";
	public static string RESOURCE_GUI_BASE = "Items/Gui/";
}

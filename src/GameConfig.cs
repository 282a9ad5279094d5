/// <summary>
/// The save slot in use and the object the next scene places the player at.
/// </summary>
public class GameConfig
{
	public static int activeSlotIndex = 0;
	public static string linkTarget;

	public static void setLinkTarget(string targetObjectName)
	{
		linkTarget = targetObjectName;
	}
}

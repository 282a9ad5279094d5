using UnityEngine;

/// <summary>
/// A button that animates back to its GUI position, guiPosHome, after it moves.
/// </summary>
public class AnimatedButton : SimpleGUIElement
{
	public Vector2 guiPosHome;

	public void setNewGuiPos(Vector2 pos)
	{
		guiPosHome = pos;
	}
}

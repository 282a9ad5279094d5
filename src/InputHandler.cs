/// <summary>
/// Input sources.
/// </summary>
public class InputHandler
{
	public enum InputMode
	{
		Touch,
		Mouse,
		Gamepad,
	}
}

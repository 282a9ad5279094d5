/// <summary>
/// A text element.
/// </summary>
public class SimpleText : SimpleGUIElement
{
	public string text = string.Empty;

	public void setText(string s)
	{
		text = s;
	}
}

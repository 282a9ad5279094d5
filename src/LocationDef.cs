/// <summary>
/// A travel destination: the scene and the object there that the player arrives at.
/// </summary>
public class LocationDef
{
	public string sceneName;
	public string targetObjectName;

	public string getText()
	{
		return sceneName + " (" + targetObjectName + ")";
	}
}

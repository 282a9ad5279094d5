/// <summary>
/// An item definition. A weapon deals power ± variance (a fraction of power), raised by the
/// attId skill.
/// </summary>
public class ItemDef
{
	public int id;
	public string name;
	public string guiPrefabName;
	public float power;
	public float variance;
	public Attribute.AttributeId attId;
}

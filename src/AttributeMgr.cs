using System.Collections.Generic;

/// <summary>
/// An actor's attribute values by id; an attribute never set is 0.
/// </summary>
public class AttributeMgr
{
	protected Dictionary<Attribute.AttributeId, float> values = new Dictionary<Attribute.AttributeId, float>();

	public void setAttributeValue(Attribute.AttributeId attId, float value)
	{
		values[attId] = value;
	}

	public float getAttributeValue(Attribute.AttributeId attId)
	{
		float value;
		return values.TryGetValue(attId, out value) ? value : 0;
	}

	public int getAttributeValueInt(Attribute.AttributeId attId)
	{
		return (int)getAttributeValue(attId);
	}

	/// <summary>
	/// The value read as a percent on top of 100: 25 gives 1.25.
	/// </summary>
	public float getAttributeValueAsPercentFactor(Attribute.AttributeId attId)
	{
		return (100 + getAttributeValue(attId)) / 100;
	}
}

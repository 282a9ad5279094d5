using UnityEngine;

/// <summary>
/// An actor with attributes; armor and maximum health are its ARMOR and HEALTH attributes.
/// </summary>
public class GameActor : MonoBehaviour
{
	public AttributeMgr attMgr = new AttributeMgr();
	public int level = 1;
	public bool isSneaking = false;
	public Transform myTransform;

	protected virtual void Awake()
	{
		myTransform = transform;
	}

	public virtual bool isPlayer()
	{
		return false;
	}

	public float getPassiveArmorRating()
	{
		return attMgr.getAttributeValue(Attribute.AttributeId.ARMOR);
	}

	public float getMaxHealth()
	{
		return attMgr.getAttributeValue(Attribute.AttributeId.HEALTH);
	}
}

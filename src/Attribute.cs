/// <summary>
/// Ids of actor attributes: the stealth bonus, armor, health and the weapon skills.
/// </summary>
public class Attribute
{
	public enum AttributeId
	{
		STEALTH_ATTACK,
		ARMOR,
		HEALTH,
		SKILL_BLADE,
		SKILL_BLUNT,
		SKILL_RANGED,
	}
}

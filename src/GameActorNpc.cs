using System.Collections.Generic;

/// <summary>
/// A non-player actor. Every NPC is in listAllNpc from its Awake until it is destroyed.
/// </summary>
public class GameActorNpc : GameActor
{
	public static List<GameActorNpc> listAllNpc = new List<GameActorNpc>();

	protected override void Awake()
	{
		base.Awake();
		listAllNpc.Add(this);
	}

	void OnDestroy()
	{
		listAllNpc.Remove(this);
	}
}

using UnityEngine;

/// <summary>
/// A ship met on the galaxy map (DataManager.GetNpc). npcId is its ship (DataManager.GetNpcShip);
/// it travels from location index locationIndexFrom to locationIndexTo, rounds times, and drops
/// money and up to two loots (type per GameDefines.EquipmentType or 101 for items, item id,
/// chance 0..1). posRelativeToLocation and storyCoordinateX/Y place mission and story npcs near
/// their location; lastLocation is where its route last ended.
/// </summary>
public class Npc
{
	public int id;
	public string name;
	public NpcType type;
	public int npcId;
	public int locationIndexFrom;
	public int locationIndexTo;
	public int lastLocation;
	public int rounds;
	public int totalHp;
	public int money;
	public int[] lootType = new int[2];
	public int[] lootItemId = new int[2];
	public float[] lootDropRate = new float[2];
	public int lootQuantityMin;
	public int lootQuantityMax;
	public Vector2 posRelativeToLocation;
	public float storyCoordinateX;
	public float storyCoordinateY;

	/// <summary>
	/// How this npc's ship compares with a ship of the given type: 1 stronger, 0 as strong, -1
	/// weaker.
	/// </summary>
	public int GetStrength(int _shipType)
	{
		Ship ship = DataManager.Instance.GetNpcShip(npcId);
		int npcShipType = DataManager.Instance.GetShipProperty(ship.id).type;
		if (npcShipType > _shipType)
			return 1;
		if (npcShipType == _shipType)
			return 0;
		return -1;
	}
}

/// <summary>
/// The role a galaxy map npc plays, stored in Npc.type; twelve values.
/// </summary>
public enum NpcType
{
	Trader,
	Cargo,
	Pirate,
	RobTargetPirate,
	RobTargetTrader,
	RobTargetCargo,
	FollowTarget,
	SearchTarget,
	SmugglingFrom,
	SmugglingTo,
	IdleBoss,
	ActiveBoss
}

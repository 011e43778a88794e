/// <summary>
/// What a selection does: buy or sell equipment of a kind, or recruit crew.
/// </summary>
public enum SelectFunction
{
	BuyMissile,
	BuyLaser,
	BuyWeapon,
	SellWeapon,
	BuySpecial,
	SellSpecial,
	BuyPart,
	SellPart,
	Recruit
}

using UnityEngine;

/// <summary>
/// Tuning and layout values shared by the screens. The button rects are in the units of the
/// 480x320 layout; guiFactor scales them to the screen (Recalculate). The device flags follow the
/// display quality the player chose (DisplayQuality.Set).
/// </summary>
public static class Constant
{
	public static float guiFactor = 1f;
	public static float padding = 4f;
	public static float menuMargin = 6f;
	public static Vector2 margin = new Vector2(8f, 8f);
	public static int itemPerPage = 4;

	public static Rect fittingButtonRect = new Rect(20f, 200f, 64f, 64f);
	public static Rect fittingWeaponButtonRect = new Rect(20f, 120f, 64f, 64f);
	public static Rect warehouseButtonRect = new Rect(20f, 200f, 64f, 64f);
	public static Rect warehouseWeaponButtonRect = new Rect(20f, 120f, 64f, 64f);
	public static Rect factoryButtonRect = new Rect(0f, 240f, 96f, 32f);
	public static Rect crewButtonRect = new Rect(20f, 200f, 64f, 64f);
	public static Rect dismissButtonRect = new Rect(20f, 120f, 64f, 24f);
	public static Rect goldenRouteButtonRect = new Rect(40f, 240f, 400f, 32f);
	public static Rect itemButtonRect = new Rect(20f, 220f, 200f, 40f);
	public static Vector2 shipButtonPosition = new Vector2(20f, 180f);
	public static Vector2 missionIconOffset = new Vector2(-16f, 16f);

	/// <summary>Seconds of aiming before the next laser locks, by the number already locked.</summary>
	public static float[] laserLockTime = { 1f, 1.5f, 2f, 2.5f, 3f, 3.5f };
	/// <summary>The Christmas ship model of each ship type.</summary>
	public static int[] shipIdXmas = { 1, 1, 1, 1, 1, 1 };

	public static int inChristmas = 0;
	public static bool inputDisabled = false;
	public static bool buttonPressed = false;
	public static bool releasingMemory = false;
	public static bool isFastestMachine = false;
	public static bool isHighQualityDevice = false;
	public static bool useMetallicMaterial = false;

	public static string facebookAppLink = "fb://page/";
	public static string facebookBrowserLink = "https://www.facebook.com/";

	public static class FITTING_SLOT_TYPE
	{
		public const int WEAPON_HYBRID = 0;
		public const int WEAPON_MISSILE = 1;
		public const int DEFEND_MATRIX = 2;
		public const int EXTRA_ARMOR = 3;
		public const int EXTENDED_CAPACITOR = 4;
		public const int EXTENDED_CARGO = 5;
		public const int SCANNER = 6;
		public const int AFTER_BURNER = 7;
		public const int PRODUCTION_ENHANCE = 8;
	}

	/// <summary>Ship classes, as the shipyard's filter indexes them.</summary>
	public static class ShipType
	{
		public const int LIGHT_FIGHTER = 0;
		public const int TRANSPORT = 1;
		public const int DESTROYER = 2;
		public const int CRUISER = 3;
		public const int BATTLE_SHIP = 4;
		public const int BATTLE_CRUISER = 5;
	}

	public static class warehouseTypes
	{
		public const int Missile = 0;
		public const int Laser = 1;
		public const int DefendMatrix = 2;
		public const int ExtraArmor = 3;
		public const int ExtendedCapacitor = 4;
		public const int ExtendedCargo = 5;
		public const int Scanner = 6;
		public const int AfterBurner = 7;
		public const int Amplifier = 8;
	}

	public static class Sfx
	{
		public const int Drag = 2;
	}

	public static void Recalculate()
	{
		guiFactor = Screen.height / 320f;
	}
}

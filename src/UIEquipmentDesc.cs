/*
 * Fills one item-detail panel of UI widgets: a name, four label/value stat rows, an icon,
 * ship-class markers and an optional title, for a ship part, weapon or support equipment chosen by
 * a numeric item type and id. The single static method looks the record up through DataManager and
 * writes its stats into the widgets. When a crew id is given, it appends a coloured crew bonus
 * computed from the player's current level. It then adds equipped and owned counts from
 * SavedDataManager when the values array has room. Any exception is swallowed, so a failed lookup
 * leaves the panel partly updated rather than propagating.
 */
using UnityEngine;

/// <summary>
/// Stateless helper; callers hand in their own widgets on each call, and the only shared data is
/// the static typeNames table.
/// </summary>
public class UIEquipmentDesc
{
	/// <summary>
	/// Sprite names indexed by the six ship-class slots that each record's forShip array uses; the
	/// loops below read index 0 to 5 from both in step.
	/// </summary>
	public static string[] typeNames = new string[] { "u12_type_frigate", "u12_type_transport", "u12_type_destroyer", "u12_type_crusier", "u12_type_battleship", "u12_type_battlecrusier" };

	/// <summary>
	/// labels and values need at least four entries and shipTypes at least six when it is non-null;
	/// values[4] and values[5] are filled only when values has six or more entries. name, labels,
	/// values and icon are used without null checks, while shipTypes, shipType and title are
	/// optional. A negative _crewId means no crew, so the plain values are shown without bonuses.
	/// </summary>
	public static void AssignDesc(int itemId, int itemType, UILabel name, UILabel[] labels, UILabel[] values, UITexture icon, UISprite[] shipTypes, UILabel title, UISprite shipType = null, int _crewId = -1)
	{
		// The empty catch at the end discards every exception, so whatever was written before a
		// failure stays on screen and the caller gets no signal.
		try
		{
			// This runs before any lookup, so the icon stays enabled even if a later step throws,
			// and it still shows its previous texture in that case.
			icon.enabled = true;
			Crew crew = null;
			if (_crewId >= 0)
			{
				// The crew is fetched only for a non-negative id; every bonus branch below tests
				// crew for null and otherwise shows the base value alone.
				crew = DataManager.Instance.GetCrew(_crewId);
			}
			// The level is derived from the saved experience total, and its id is what every boost
			// call below receives; it is looked up even when no crew is given.
			Level level = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);
			// num and num2 hold the crew bonus for the first and second boosted stat of whichever
			// branch runs.
			float num = 0f;
			float num2 = 0f;
			// Types 3 to 9 are ship parts, 0 and 10 use the missile layout, and 1 and 11 use the
			// laser layout. Any other value, including 21 to 32, matches no case here and falls
			// through to the checks after the switch.
			switch (itemType)
			{
			case 3:
			{
				DefendMatrix defendMatrix = DataManager.Instance.GetDefendMatrix(itemId);
				name.text = defendMatrix.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("S.P.");
				labels[2].text = Language.Get("Regen.");
				labels[3].text = string.Empty;
				values[0].text = $"{defendMatrix.powerConsumption}";
				// N0 adds group separators and drops decimals, for example 12500 becomes 12,500.
				values[1].text = $"{defendMatrix.count:N0}";
				if (crew != null)
				{
					// The bonus is the base rate times the crew part boost, applied only when the
					// base is positive. For example, a regen of 2.0 with a boost of 0.1 gives 0.2,
					// shown as 2.0 plus a tinted +0.2 per second; the bracketed hex tag, closed by
					// [-], colours only the bonus.
					num = defendMatrix.regenRate * ((!(defendMatrix.regenRate > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[2].text = $"{defendMatrix.regenRate:0.0}[6bff37]+{num:0.0}[-]/s";
				}
				else
				{
					values[2].text = $"{defendMatrix.regenRate:0.0}/s";
				}
				values[3].text = string.Empty;
				// The texture is loaded by icon name from the Resources folder under Main Game
				// UI/Icon; the as cast yields null if the asset is missing or is not a Texture2D.
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{defendMatrix.icon}") as Texture2D);
				if (shipTypes != null)
				{
					// Each of the six class markers is switched on or off to match the record's
					// forShip flag, so markers left over from a previous item are reset.
					for (int l = 0; l < 6; l++)
					{
						if (!defendMatrix.forShip[l])
						{
							shipTypes[l].enabled = false;
						}
						else
						{
							shipTypes[l].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					// There is no break, so the last allowed class wins. With forShip true at
					// slots 1 and 4, the sprite ends as typeNames[4]; if no slot is true, the
					// sprite name is left as it was.
					for (int m = 0; m < 6; m++)
					{
						if (defendMatrix.forShip[m])
						{
							shipType.spriteName = typeNames[m];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("DEFENSE MATRIX");
				}
				break;
			}
			case 4:
			{
				ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(itemId);
				name.text = extraArmor.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("S.P.");
				labels[2].text = string.Empty;
				labels[3].text = string.Empty;
				values[0].text = $"{extraArmor.powerConsumption}";
				if (crew != null)
				{
					// Values are fractions shown as percentages. With structurePoint 0.15 and a
					// boost of 0.2, num is 0.03, and the text reads +15, then a tinted +3.0, then
					// %. The two-section format gives positive and zero values a plus sign, so
					// zero shows as +0.
					num = extraArmor.structurePoint * ((!(extraArmor.structurePoint > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[1].text = $"{extraArmor.structurePoint * 100f:+0;-0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
				}
				else
				{
					values[1].text = $"{extraArmor.structurePoint * 100f:+0;-0}%";
				}
				values[2].text = string.Empty;
				values[3].text = string.Empty;
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{extraArmor.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int n = 0; n < 6; n++)
					{
						if (!extraArmor.forShip[n])
						{
							shipTypes[n].enabled = false;
						}
						else
						{
							shipTypes[n].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num3 = 0; num3 < 6; num3++)
					{
						if (extraArmor.forShip[num3])
						{
							shipType.spriteName = typeNames[num3];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("EXTRA ARMOR");
				}
				break;
			}
			case 5:
			{
				ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(itemId);
				name.text = extendedCapacitor.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("Capacity");
				labels[2].text = Language.Get("Energy Recharge");
				labels[3].text = string.Empty;
				values[0].text = $"{extendedCapacitor.powerConsumption}";
				if (crew != null)
				{
					// Capacity and recharge are boosted independently, each only when positive;
					// the capacity bonus is shown in whole percent and the recharge bonus to one
					// decimal.
					num = extendedCapacitor.extendedCapacity * ((!(extendedCapacitor.extendedCapacity > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					num2 = extendedCapacitor.rechargeRateIncrease * ((!(extendedCapacitor.rechargeRateIncrease > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[1].text = $"{extendedCapacitor.extendedCapacity * 100f:+0;-0}[6bff37]{num * 100f:+0;-0}[-]%";
					values[2].text = $"{extendedCapacitor.rechargeRateIncrease * 100f:+0;-0}[6bff37]{num2 * 100f:+0.0;-0.0}[-]%";
				}
				else
				{
					values[1].text = $"{extendedCapacitor.extendedCapacity * 100f:+0;-0}%";
					values[2].text = $"{extendedCapacitor.rechargeRateIncrease * 100f:+0;-0}%";
				}
				values[3].text = string.Empty;
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{extendedCapacitor.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int num4 = 0; num4 < 6; num4++)
					{
						if (!extendedCapacitor.forShip[num4])
						{
							shipTypes[num4].enabled = false;
						}
						else
						{
							shipTypes[num4].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num5 = 0; num5 < 6; num5++)
					{
						if (extendedCapacitor.forShip[num5])
						{
							shipType.spriteName = typeNames[num5];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("EXTENDED CAPACITOR");
				}
				break;
			}
			case 6:
			{
				ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(itemId);
				name.text = extendedCargo.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("Cargo");
				labels[2].text = Language.Get("S.P.");
				labels[3].text = string.Empty;
				values[0].text = $"{extendedCargo.powerConsumption}";
				if (crew != null)
				{
					// Both cargo and hull bonuses are shown in whole percent, unlike the
					// one-decimal bonuses of the other parts.
					num = extendedCargo.extendedCargo * ((!(extendedCargo.extendedCargo > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					num2 = extendedCargo.hpIncrease * ((!(extendedCargo.hpIncrease > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[1].text = $"{extendedCargo.extendedCargo * 100f:+0;-0}[6bff37]{num * 100f:+0;-0}[-]%";
					values[2].text = $"{extendedCargo.hpIncrease * 100f:+0;-0}[6bff37]{num2 * 100f:+0;-0}[-]%";
				}
				else
				{
					values[1].text = $"{extendedCargo.extendedCargo * 100f:+0;-0}%";
					values[2].text = $"{extendedCargo.hpIncrease * 100f:+0;-0}%";
				}
				values[3].text = string.Empty;
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{extendedCargo.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int num6 = 0; num6 < 6; num6++)
					{
						if (!extendedCargo.forShip[num6])
						{
							shipTypes[num6].enabled = false;
						}
						else
						{
							shipTypes[num6].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num7 = 0; num7 < 6; num7++)
					{
						if (extendedCargo.forShip[num7])
						{
							shipType.spriteName = typeNames[num7];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("EXTENDED CARGO");
				}
				break;
			}
			case 7:
			{
				Scanner scanner = DataManager.Instance.GetScanner(itemId);
				name.text = scanner.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("Battle Angle");
				labels[2].text = Language.Get("Damage");
				labels[3].text = string.Empty;
				values[0].text = $"{scanner.powerConsumption}";
				if (crew != null)
				{
					// Angle and damage use the same part boost; a non-positive base gets a bonus
					// of zero rather than a negative one.
					num = scanner.aimingAngle * ((!(scanner.aimingAngle > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					num2 = scanner.damage * ((!(scanner.damage > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[1].text = $"{scanner.aimingAngle * 100f:+0;-0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					values[2].text = $"{scanner.damage * 100f:+0;-0}[6bff37]{num2 * 100f:+0.0;-0.0}[-]%";
				}
				else
				{
					values[1].text = $"{scanner.aimingAngle * 100f:+0;-0}%";
					values[2].text = $"{scanner.damage * 100f:+0;-0}%";
				}
				values[3].text = string.Empty;
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{scanner.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int num8 = 0; num8 < 6; num8++)
					{
						if (!scanner.forShip[num8])
						{
							shipTypes[num8].enabled = false;
						}
						else
						{
							shipTypes[num8].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num9 = 0; num9 < 6; num9++)
					{
						if (scanner.forShip[num9])
						{
							shipType.spriteName = typeNames[num9];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("SCANNER");
				}
				break;
			}
			case 8:
			{
				AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(itemId);
				name.text = afterBurner.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("Battle Speed");
				labels[2].text = Language.Get("Warp Speed");
				labels[3].text = string.Empty;
				values[0].text = $"{afterBurner.powerConsumption}";
				if (crew != null)
				{
					// The battle speed row shows maxSpeedIncrease and the warp row shows
					// warpSpeedIncrease, each as a signed whole percent plus a one-decimal bonus.
					num = afterBurner.maxSpeedIncrease * ((!(afterBurner.maxSpeedIncrease > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					num2 = afterBurner.warpSpeedIncrease * ((!(afterBurner.warpSpeedIncrease > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[1].text = $"{afterBurner.maxSpeedIncrease * 100f:+0;-0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					values[2].text = $"{afterBurner.warpSpeedIncrease * 100f:+0;-0}[6bff37]{num2 * 100f:+0.0;-0.0}[-]%";
				}
				else
				{
					values[1].text = $"{afterBurner.maxSpeedIncrease * 100f:+0;-0}%";
					values[2].text = $"{afterBurner.warpSpeedIncrease * 100f:+0;-0}%";
				}
				values[3].text = string.Empty;
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{afterBurner.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int num10 = 0; num10 < 6; num10++)
					{
						if (!afterBurner.forShip[num10])
						{
							shipTypes[num10].enabled = false;
						}
						else
						{
							shipTypes[num10].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num11 = 0; num11 < 6; num11++)
					{
						if (afterBurner.forShip[num11])
						{
							shipType.spriteName = typeNames[num11];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("AFTER BURNER");
				}
				break;
			}
			case 9:
			{
				Amplifier amplifier = DataManager.Instance.GetAmplifier(itemId);
				name.text = amplifier.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("CPU");
				labels[2].text = string.Empty;
				labels[3].text = string.Empty;
				values[0].text = $"{amplifier.powerConsumption}";
				if (crew != null)
				{
					// The amplifier has only one boosted stat, so rows 2 and 3 are blanked in both
					// labels and values.
					num = amplifier.powerIncrease * ((!(amplifier.powerIncrease > 0f)) ? 0f : crew.GetPartBoost(_level: level.id));
					values[1].text = $"{amplifier.powerIncrease * 100f:+0;-0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
				}
				else
				{
					values[1].text = $"{amplifier.powerIncrease * 100f:+0;-0}%";
				}
				values[2].text = string.Empty;
				values[3].text = string.Empty;
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{amplifier.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int num12 = 0; num12 < 6; num12++)
					{
						if (!amplifier.forShip[num12])
						{
							shipTypes[num12].enabled = false;
						}
						else
						{
							shipTypes[num12].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num13 = 0; num13 < 6; num13++)
					{
						if (amplifier.forShip[num13])
						{
							shipType.spriteName = typeNames[num13];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("AMPLIFIER");
				}
				break;
			}
			case 0:
			case 10:
				// A negative id leaves every widget of this branch untouched, but the icon has
				// already been enabled and the count rows at the end are still written.
				if (itemId >= 0)
				{
					Weapon weapon = DataManager.Instance.GetWeapon(itemId);
					name.text = weapon.name;
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Damage");
					labels[2].text = Language.Get("Ammo");
					labels[3].text = Language.Get("Combo");
					values[0].text = $"{weapon.powerConsumption}";
					if (crew != null)
					{
						// Weapons use the weapon boost rather than the part boost, with no check
						// on the sign of damage. The bonus is rounded to a signed whole number, so
						// damage 40 with a boost of 0.25 shows 40 and a tinted +10.
						num = (float)weapon.damage * crew.GetWeaponBoost(level.id);
						values[1].text = $"{weapon.damage}[6bff37]{num:+0;-0}[-]";
					}
					else
					{
						values[1].text = $"{weapon.damage}";
					}
					values[2].text = $"{weapon.ammo}";
					// The combo increment has no crew bonus; a value of 0.05 shows as +5%.
					values[3].text = $"{weapon.comboIncrement * 100f:+0;-0}%";
					icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{weapon.icon}") as Texture2D);
					if (shipTypes != null)
					{
						for (int num14 = 0; num14 < 6; num14++)
						{
							if (!weapon.forShip[num14])
							{
								shipTypes[num14].enabled = false;
							}
							else
							{
								shipTypes[num14].enabled = true;
							}
						}
					}
					if (shipType != null)
					{
						for (int num15 = 0; num15 < 6; num15++)
						{
							if (weapon.forShip[num15])
							{
								shipType.spriteName = typeNames[num15];
							}
						}
					}
					if (title != null)
					{
						title.text = Language.Get("MISSILE");
					}
				}
				break;
			case 1:
			case 11:
			{
				// Unlike the missile branch, there is no check on the id here; a bad id throws
				// inside GetWeapon or at weapon.name and is swallowed by the catch.
				Weapon weapon = DataManager.Instance.GetWeapon(itemId);
				name.text = weapon.name;
				labels[0].text = Language.Get("CPU Needed");
				labels[1].text = Language.Get("Damage");
				labels[2].text = Language.Get("Max. Lasers");
				labels[3].text = Language.Get("Energy");
				values[0].text = $"{weapon.powerConsumption}";
				if (crew != null)
				{
					num = (float)weapon.damage * crew.GetWeaponBoost(_level: level.id);
					values[1].text = $"{weapon.damage}[6bff37]{num:+0;-0}[-]";
				}
				else
				{
					values[1].text = $"{weapon.damage}";
				}
				// The laser rows show modelCount under Max. Lasers and mp under Energy, where
				// missiles show ammo and combo instead.
				values[2].text = $"{weapon.modelCount}";
				values[3].text = $"{weapon.mp}";
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{weapon.icon}") as Texture2D);
				if (shipTypes != null)
				{
					for (int num16 = 0; num16 < 6; num16++)
					{
						if (!weapon.forShip[num16])
						{
							shipTypes[num16].enabled = false;
						}
						else
						{
							shipTypes[num16].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					for (int num17 = 0; num17 < 6; num17++)
					{
						if (weapon.forShip[num17])
						{
							shipType.spriteName = typeNames[num17];
						}
					}
				}
				if (title != null)
				{
					title.text = Language.Get("LASER");
				}
				break;
			}
			}
			// Support equipment is handled after the switch because those types match none of its
			// cases; the two ranges do not overlap, so at most one path fills the panel.
			if (itemType >= 21 && itemType <= 32)
			{
				// Unlike the part lookups, this one takes both the type and the id.
				Equipment equipment = DataManager.Instance.GetEquipment(itemType, itemId);
				name.text = equipment.name;
				switch (itemType)
				{
				case 21:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Block missile");
					labels[2].text = Language.Get("Duration");
					labels[3].text = Language.Get("Cool Down");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						// The guard here is >= 0, not > 0, and the support boost is doubled. For
						// example, effect1 0.3 with a boost of 0.1 gives 0.06, shown as 30.0 and a
						// tinted +6.0, then %.
						num = ((!(equipment.effect1 >= 0f)) ? 0f : (equipment.effect1 * crew.GetSupportBoost(_level: level.id) * 2f));
						values[1].text = $"{equipment.effect1 * 100f:0.0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1 * 100f:0.0}%";
					}
					values[2].text = $"{equipment.duration}s";
					values[3].text = $"{equipment.coolDownTime}s";
					if (title != null)
					{
						title.text = Language.Get("MISSILE INTERFERENCE");
					}
					break;
				case 22:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Block laser");
					labels[2].text = Language.Get("Duration");
					labels[3].text = Language.Get("Cool Down");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						num = ((!(equipment.effect1 >= 0f)) ? 0f : (equipment.effect1 * crew.GetSupportBoost(_level: level.id) * 2f));
						values[1].text = $"{equipment.effect1 * 100f:0.0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1 * 100f:0.0}%";
					}
					values[2].text = $"{equipment.duration}s";
					values[3].text = $"{equipment.coolDownTime}s";
					if (title != null)
					{
						title.text = Language.Get("LASER INTERFERENCE");
					}
					break;
				case 23:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Shield Dmg");
					labels[2].text = Language.Get("Damage");
					labels[3].text = Language.Get("Ammo");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						// Both effects take the weapon boost. The Shield Dmg row shows effect2 and
						// the Damage row shows effect1, so the rows list the effects in the
						// opposite order of their fields.
						num = ((!(equipment.effect1 >= 0f)) ? 0f : (equipment.effect1 * crew.GetWeaponBoost(_level: level.id)));
						num2 = ((!(equipment.effect2 >= 0f)) ? 0f : (equipment.effect2 * crew.GetWeaponBoost(_level: level.id)));
						values[1].text = $"{equipment.effect2}[6bff37]{num2:+0;-0}[-]";
						values[2].text = $"{equipment.effect1}[6bff37]{num:+0;-0}[-]";
					}
					else
					{
						values[1].text = $"{equipment.effect2}";
						values[2].text = $"{equipment.effect1}";
					}
					values[3].text = $"{equipment.count}";
					if (title != null)
					{
						title.text = Language.Get("LASER - BREAK SHIELD");
					}
					break;
				case 24:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Damage");
					labels[2].text = Language.Get("Absorb Energy");
					labels[3].text = Language.Get("Energy");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						// Here effect1 is damage and effect2 is absorbed energy, shown in field
						// order, both as signed whole-number bonuses.
						num = ((!(equipment.effect1 >= 0f)) ? 0f : (equipment.effect1 * crew.GetWeaponBoost(_level: level.id)));
						num2 = ((!(equipment.effect2 >= 0f)) ? 0f : (equipment.effect2 * crew.GetWeaponBoost(_level: level.id)));
						values[1].text = $"{equipment.effect1}[6bff37]{num:+0;-0}[-]";
						values[2].text = $"{equipment.effect2}[6bff37]{num2:+0;-0}[-]";
					}
					else
					{
						values[1].text = $"{equipment.effect1}";
						values[2].text = $"{equipment.effect2}";
					}
					values[3].text = $"{equipment.mp}";
					if (title != null)
					{
						title.text = Language.Get("LASER - ABSORB ENERGY");
					}
					break;
				case 25:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Damage");
					labels[2].text = Language.Get("Reduce Speed");
					labels[3].text = Language.Get("Ammo");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						num = ((!(equipment.effect1 >= 0f)) ? 0f : (equipment.effect1 * crew.GetWeaponBoost(_level: level.id)));
						num2 = ((!(equipment.effect2 >= 0f)) ? 0f : (equipment.effect2 * crew.GetWeaponBoost(_level: level.id)));
						values[1].text = $"{equipment.effect1}[6bff37]{num:+0;-0}[-]";
						// effect2 is a fraction of speed: 0.25 shows as 25 with N0, and its bonus
						// is shown to one decimal.
						values[2].text = $"{equipment.effect2 * 100f:N0}[6bff37]{num2 * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1}";
						values[2].text = $"{equipment.effect2 * 100f:N0}%";
					}
					values[3].text = $"{equipment.count}";
					if (title != null)
					{
						title.text = Language.Get("LASER - SLOW DOWN OPPONENT");
					}
					break;
				case 26:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Damage");
					labels[2].text = Language.Get("Stun Time");
					labels[3].text = Language.Get("Energy");
					// values[0] is written after the bonus block in this case; the order has no
					// effect on the result.
					if (crew != null)
					{
						num = ((!(equipment.effect1 >= 0f)) ? 0f : (equipment.effect1 * crew.GetWeaponBoost(_level: level.id)));
						values[1].text = $"{equipment.effect1}[6bff37]{num:+0;-0}[-]";
					}
					else
					{
						values[1].text = $"{equipment.effect1}";
					}
					values[0].text = $"{equipment.cpu}";
					values[2].text = $"{equipment.duration}s";
					values[3].text = $"{equipment.mp}";
					if (title != null)
					{
						title.text = Language.Get("LASER - STUN OPPONENT");
					}
					break;
				case 27:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = string.Empty;
					labels[2].text = Language.Get("Cool Down");
					labels[3].text = Language.Get("Energy");
					values[0].text = $"{equipment.cpu}";
					// This slot has no label; the value row carries the localized effect text
					// instead of a number.
					values[1].text = Language.Get("Repair Stun/Slow down");
					if (crew != null)
					{
						// The bonus is negated because the support boost shortens the cooldown. A
						// cooldown of 20 with a boost of 0.1 gives -2.0, shown as 20, then a
						// tinted -2.0, then s.
						num = (0f - equipment.coolDownTime) * crew.GetSupportBoost(_level: level.id);
						values[2].text = $"{equipment.coolDownTime}[6bff37]{num:+0.0;-0.0}[-]s";
					}
					else
					{
						values[2].text = $"{equipment.coolDownTime}s";
					}
					values[3].text = $"{equipment.mp}";
					if (title != null)
					{
						title.text = Language.Get("BACKUP ENGINE");
					}
					break;
				case 28:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Damage");
					labels[2].text = Language.Get("Duration");
					labels[3].text = Language.Get("Energy");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						// Total damage is spread over the duration to get a per-second rate, with
						// the divisor clamped to at least 1. Effect1 300 over 10 s shows 30/s, and
						// a duration of 0 or 0.5 divides by 1, giving 300/s rather than a division
						// by zero or an inflated rate.
						num = equipment.effect1 / Mathf.Max(equipment.duration, 1f) * crew.GetSupportBoost(_level: level.id);
						values[1].text = $"{equipment.effect1 / Mathf.Max(equipment.duration, 1f):0}[6bff37]{num:+0.0;-0.0}[-]/s";
					}
					else
					{
						values[1].text = $"{equipment.effect1 / Mathf.Max(equipment.duration, 1f):0}/s";
					}
					values[2].text = $"{equipment.duration}s";
					values[3].text = $"{equipment.mp}";
					if (title != null)
					{
						title.text = Language.Get("RANGE ATTACK");
					}
					break;
				case 29:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Speed");
					labels[2].text = Language.Get("Turning");
					labels[3].text = Language.Get("Duration");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						// Neither effect is guarded by sign here, so a negative effect gets a
						// negative bonus too.
						num = equipment.effect1 * crew.GetSupportBoost(_level: level.id);
						num2 = equipment.effect2 * crew.GetSupportBoost(_level: level.id);
						values[1].text = $"{equipment.effect1 * 100f:+0;-0}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
						values[2].text = $"{equipment.effect2 * 100f:+0;-0}[6bff37]{num2 * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1 * 100f:+0;-0}%";
						values[2].text = $"{equipment.effect2 * 100f:+0;-0}%";
					}
					values[3].text = $"{equipment.duration}s";
					if (title != null)
					{
						title.text = Language.Get("SPEED UP");
					}
					break;
				case 30:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Recover SP");
					labels[2].text = Language.Get("Cool Down");
					labels[3].text = Language.Get("Count");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						num = equipment.effect1 * crew.GetSupportBoost(_level: level.id);
						// The base has no format specifier, so it prints the default float text of
						// effect1 times 100 rather than a fixed number of decimals.
						values[1].text = $"{equipment.effect1 * 100f}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1 * 100f}%";
					}
					values[2].text = $"{equipment.coolDownTime}s";
					values[3].text = $"{equipment.count}";
					if (title != null)
					{
						title.text = Language.Get("REPAIR SHIP");
					}
					break;
				case 31:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Recover DM");
					labels[2].text = Language.Get("Cool Down");
					labels[3].text = Language.Get("Count");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						num = equipment.effect1 * crew.GetSupportBoost(_level: level.id);
						values[1].text = $"{equipment.effect1 * 100f}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1 * 100f}%";
					}
					values[2].text = $"{equipment.coolDownTime}s";
					values[3].text = $"{equipment.count}";
					if (title != null)
					{
						title.text = Language.Get("REPAIR DEFENSE MATRIX");
					}
					break;
				case 32:
					labels[0].text = Language.Get("CPU Needed");
					labels[1].text = Language.Get("Recover EN");
					labels[2].text = Language.Get("Cool Down");
					labels[3].text = Language.Get("Count");
					values[0].text = $"{equipment.cpu}";
					if (crew != null)
					{
						num = equipment.effect1 * crew.GetSupportBoost(_level: level.id);
						values[1].text = $"{equipment.effect1 * 100f}[6bff37]{num * 100f:+0.0;-0.0}[-]%";
					}
					else
					{
						values[1].text = $"{equipment.effect1 * 100f}%";
					}
					values[2].text = $"{equipment.coolDownTime}s";
					values[3].text = $"{equipment.count}";
					if (title != null)
					{
						title.text = Language.Get("REFILL ENERGY");
					}
					break;
				}
				// Icon and ship markers are set once for all types 21 to 32, after the per-type
				// switch has filled the rows.
				icon.material.SetTexture("_MainTex", Resources.Load($"Main Game UI/Icon/{equipment.icon}") as Texture2D);
				if (shipTypes != null)
				{
					// Same six-slot reset as in the part branches: each marker is switched on only
					// when forShip allows that class.
					for (int num18 = 0; num18 < 6; num18++)
					{
						if (!equipment.forShip[num18])
						{
							shipTypes[num18].enabled = false;
						}
						else
						{
							shipTypes[num18].enabled = true;
						}
					}
				}
				if (shipType != null)
				{
					// As in the other branches, the last allowed class wins.
					for (int num19 = 0; num19 < 6; num19++)
					{
						if (equipment.forShip[num19])
						{
							shipType.spriteName = typeNames[num19];
						}
					}
				}
			}
			// This runs for every itemType, including ones no branch handled. The raw type and id
			// are passed to the save data, which fills the equipped count into slot 4 and the
			// owned total into slot 5.
			if (values.Length >= 6)
			{
				values[4].text = $"{SavedDataManager.Instance.GetEquipmentEquipped(itemType, itemId)}";
				values[5].text = $"{SavedDataManager.Instance.GetEquipmentTotal(itemType, itemId)}";
			}
		}
		catch
		{
		}
	}
}

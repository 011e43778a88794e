/*
 * Holds one star port's trade, crew, mission and facility data, filled by parsing a tab-separated
 * text resource. Load clears every collection, reads the file line by line and passes each line to
 * LoadHelper, which uses the first column as a record code to pick a target collection. The
 * Get*Count methods sum over groups of those collections, and GetEquipment finds an entry by the
 * same code and its id. Mission rows ask SavedDataManager whether they were already completed,
 * which sets their rewards and the completedMissions tally.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class StarPortDataManager
{
	/// <summary>
	/// Single shared object, set by the first construction and returned by Instance.
	/// </summary>
	private static StarPortDataManager instance;

	public string starPortName;
	public float repairCost;
	public float foodCost;
	public float recycleRate;
	public string undockScene;
	public string starportPrefab, audioClip;
	/// <summary>
	/// Twelve lists indexed by record code minus 21, so codes 21 to 32 map to slots 0 to 11.
	/// </summary>
	public ArrayList[] equipmentOnSale;
	public ArrayList shipOnSale;
	public ArrayList crews;
	public ArrayList missileOnSale;
	public ArrayList laserOnSale;
	public Hashtable itemOnSale;
	public Hashtable missionSmuggle;
	public ArrayList missionRobbery;
	public ArrayList missionMercenary;
	public Hashtable missions;
	public ArrayList defendMatrices;
	public ArrayList extraArmors;
	public ArrayList extendedCapacitors;
	public ArrayList extendedCargos;
	public ArrayList scanners;
	public ArrayList afterBurners;
	public ArrayList amplifiers;

	/// <summary>
	/// Number of mission rows from the last Load that SavedDataManager reported as completed, reset
	/// to zero at the start of Load.
	/// </summary>
	public int completedMissions;
	public Hashtable facilityLevels;

	/// <summary>
	/// Creates every collection before registering, so the object handed out by Instance never has
	/// null lists.
	/// </summary>
	private StarPortDataManager ()
	{
		shipOnSale = new ArrayList ();
		crews = new ArrayList ();
		missileOnSale = new ArrayList ();
		laserOnSale = new ArrayList ();
		itemOnSale = new Hashtable ();
		missionSmuggle = new Hashtable ();
		missionRobbery = new ArrayList ();
		missionMercenary = new ArrayList ();
		
		defendMatrices = new ArrayList ();
		extraArmors = new ArrayList ();
		extendedCapacitors = new ArrayList ();
		extendedCargos = new ArrayList ();
		scanners = new ArrayList ();
		afterBurners = new ArrayList ();
		amplifiers = new ArrayList ();
		
		missions = new Hashtable ();
		facilityLevels = new Hashtable ();

		equipmentOnSale = new ArrayList[12];
		for (int i = 0; i<equipmentOnSale.Length; ++i) {
			equipmentOnSale [i] = new ArrayList ();
		}

		// A second construction still builds its own lists but is never stored, so Instance keeps
		// returning the first object.
		if (instance != null) {
			Debug.LogError ("Cannot have two instances of singleton. Self destruction in 3...");
			return;
		}
		instance = this;
	}

	/// <summary>
	/// Builds the object on first access; the constructor stores itself in instance, which is why
	/// the new object is not assigned here.
	/// </summary>
	public static StarPortDataManager Instance {
		get {
			if (instance == null) {
				new StarPortDataManager ();
			}
			return instance;
		}
	}

	public int GetEquipmentOnSaleCount ()
	{
		return defendMatrices.Count + extraArmors.Count + extendedCapacitors.Count + extendedCargos.Count + scanners.Count + afterBurners.Count + amplifiers.Count;
	}

	/// <summary>
	/// Counts slots 0, 1 and 6 to 11 of equipmentOnSale, meaning codes 21, 22 and 27 to 32; slots 2
	/// to 5 are counted as weapons instead.
	/// </summary>
	public int GetSpecialOnSaleCount ()
	{
		return equipmentOnSale [0].Count + equipmentOnSale [1].Count + equipmentOnSale [6].Count + equipmentOnSale [7].Count + equipmentOnSale [8].Count + equipmentOnSale [9].Count + equipmentOnSale [10].Count + equipmentOnSale [11].Count;
	}
	
	/// <summary>
	/// Adds the missile and laser lists to equipmentOnSale slots 2 to 5, meaning codes 23 to 26.
	/// </summary>
	public int GetWeaponOnSaleCount ()
	{
		return missileOnSale.Count + laserOnSale.Count + equipmentOnSale [2].Count + equipmentOnSale [3].Count + equipmentOnSale [4].Count + equipmentOnSale [5].Count;
	}
	
	public int GetMissionCount ()
	{
		return missionSmuggle.Count + missionRobbery.Count + missionMercenary.Count;
	}

	/// <summary>
	/// Uses the same record codes as the data file: 3 to 11 pick the named lists and 21 to 32 pick
	/// equipmentOnSale slots. It returns the first entry whose id matches, or null when nothing
	/// matches or the code is not one of these.
	/// </summary>
	public EquipmentOnSale GetEquipment (int _type, int _itemId)
	{
		EquipmentOnSale result = null;
		switch (_type) {
		case 3:
			foreach (EquipmentOnSale ei in defendMatrices) {
				if (ei.id == _itemId) {
					result = ei;
					// Leaves only the foreach; the break after the loop then leaves the switch.
					break;
				}
			}
			break;
		case 4:
			foreach (EquipmentOnSale ei in extraArmors) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 5:
			foreach (EquipmentOnSale ei in extendedCapacitors) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 6:
			foreach (EquipmentOnSale ei in extendedCargos) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 7:
			foreach (EquipmentOnSale ei in scanners) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 8:
			foreach (EquipmentOnSale ei in afterBurners) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 9:
			foreach (EquipmentOnSale ei in amplifiers) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 10:
			foreach (EquipmentOnSale ei in missileOnSale) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 11:
			foreach (EquipmentOnSale ei in laserOnSale) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
			// Code 25, for example, searches equipmentOnSale[4].
			foreach (EquipmentOnSale ei in equipmentOnSale[_type-21]) {
				if (ei.id == _itemId) {
					result = ei;
					break;
				}
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Parses one line, where i is its one-based line number and is used only in log messages. Each
	/// record type has its own try/catch, so a bad line is logged and dropped while the following
	/// lines still load.
	/// </summary>
	private void LoadHelper (string line, int i)
	{
		char[] delimiterChars = { '\t' };
		string[] words = line.Split (delimiterChars);

		int count = 0;
		float completedMissionFactor = 1.0f;
		// Blank lines and lines without a tab split into a single word and are ignored.
		if (words.Length > 1) {
			try {
				// A first column that is not a number, such as a header row, throws
				// FormatException here and is caught by the outer handler with nothing logged.
				switch (int.Parse (words [0])) {
				case 1:
					try {
						// Fields are assigned in order, so a parse failure partway through keeps
						// the fields already set and leaves the rest unchanged.
						starPortName = words [1];
						repairCost = int.Parse (words [2]);
						foodCost = int.Parse (words [3]);
						// The file holds a percentage: "30" gives 0.3.
						recycleRate = float.Parse (words [4]) / 100;
						undockScene = words [6];
						// An empty column falls back to the default prefab, and the same rule
						// applies to the audio clip below.
						starportPrefab = words [7] == string.Empty ? "Interior_A01p" : words [7];
						audioClip = words [8] == string.Empty ? "StarportA" : words[8];
						// The undock scene is also written to PlayerPrefs under "SpaceScene".
						PlayerPrefs.SetString ("SpaceScene", undockScene);
					} catch {
						Debug.Log (string.Format ("Star Port line {0:D1} Format Exception", i));
					}
					break;
				case 2:
					try {
						shipOnSale.Add (new ShipOnSale (int.Parse (words [1]), int.Parse (words [2]), int.Parse (words [3]),
						int.Parse (words [4]), int.Parse (words [5]),
						int.Parse (words [6]), int.Parse (words [7]), int.Parse (words [8]),
						int.Parse (words [9]), int.Parse (words [10])));
					} catch {
						Debug.Log (string.Format ("Ship on Sale line {0:D1} Format Exception", i));
					}
					break;
				case 3:
					try {
						// The record code in column 0 is passed along with the id, price and value
						// columns, which lets GetEquipment and the counters tell the entry types
						// apart.
						defendMatrices.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("defendMatrices line {0:D1} Format Exception", i));
					}
					break;
				case 4:
					try {
						extraArmors.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("extraArmors line {0:D1} Format Exception", i));
					}
					break;
				case 5:
					try {
						extendedCapacitors.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("extendedCapacitors line {0:D1} Format Exception", i));
					}
					break;
				case 6:
					try {
						extendedCargos.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("extendedCargos line {0:D1} Format Exception", i));
					}
					break;
				case 7:
					try {
						scanners.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("scanners line {0:D1} Format Exception", i));
					}
					break;
				case 8:
					try {
						afterBurners.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("afterBurners line {0:D1} Format Exception", i));
					}
					break;
				case 9:
					try {
						amplifiers.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("afterBurners line {0:D1} Format Exception", i));
					}
					break;
				case 10:
					try {
						missileOnSale.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("Ship on Sale line {0:D1} Format Exception", i));
					}
					break;
				case 11:
					try {
						laserOnSale.Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("Ship on Sale line {0:D1} Format Exception", i));
					}
					break;
				case 12:
					try {
						crews.Add (int.Parse (words [1]));
					} catch {
						Debug.Log (string.Format ("crew line {0:D1} Format Exception", i));
					}
					break;
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
					try {
						// Code 21 goes to slot 0 and code 32 to slot 11.
						equipmentOnSale [int.Parse (words [0]) - 21].Add (new EquipmentOnSale (int.Parse (words [1]), int.Parse (words [0]), int.Parse (words [2]), int.Parse (words [3])));
					} catch {
						Debug.Log (string.Format ("Ship on Sale line {0:D1} Format Exception", i));
					}
					break;
				case 101:
					try {
						// Keyed by item id, so a later line with the same id replaces the earlier
						// one.
						itemOnSale[int.Parse (words [1])] = new ItemOnSale (words [2], int.Parse (words [1]), int.Parse (words [3]), int.Parse (words [4]), 
					int.Parse (words [5]), bool.Parse (words [6]), 
					words [7], int.Parse (words [8]));
					} catch {
						Debug.Log (string.Format ("item on Sale line {0:D1} Format Exception", i));
					}
					break;
				case 201:
					try {
						// Column 11 gives the number of required item ids, read from column 12
						// onward. More than nine overruns the array, and the line is then logged
						// and dropped.
						int requiredItemNum = int.Parse (words [11]);
						int[] requiredItems = new int[9];
						for (count = 0; count < requiredItemNum; ++count) {
							requiredItems [count] = int.Parse (words [count + 12]);
						}
						
						// starPortName must already be set by a code 1 line earlier in the file,
						// because it names the port in this lookup and in the mission object.
						if (SavedDataManager.Instance.IsMissionCompleted (starPortName, words [0], int.Parse (words [1]))) {
							completedMissions++;
							completedMissionFactor = 1.0f;
						} else {
							// Rewards of missions not yet completed are raised by half: a reward
							// of 1000 becomes 1500, and after completion it stays 1000.
							completedMissionFactor = 1.5f;
						}
						
						MissionSmuggling m = new MissionSmuggling (int.Parse (words [1]), // mission id
						words [2],
						words [3],
						words [4],
						int.Parse (words [5]),
						int.Parse (words [6]),
						int.Parse (words [7]),
						(int)(float.Parse (words [8]) * completedMissionFactor),
						float.Parse (words [9].Substring (0, words [9].IndexOf ('%'))) / 100,
						int.Parse (words [10]),
						requiredItems,
						0.0f,
						starPortName);
						
						missionSmuggle [int.Parse (words [1])] = m;
					} catch {
						Debug.Log (string.Format ("mission line {0:D1} Format Exception", i));
					}
					break;
				case 202:
					try {
						// Column 6 gives the number of pirate structure columns, starting at
						// column 7. Nine slots are always filled, and the ones past the count stay
						// 0.
						int pirateNumber = int.Parse (words [6]);
						int[] pirateStructures = new int[9];
						for (count = 0; count < 9; ++count) {
							if (count < pirateNumber)
								pirateStructures [count] = int.Parse (words [count + 7]);
							else
								pirateStructures [count] = 0;
						}
						
						// Required entries come in triples starting at column 19, made of a name,
						// a rank and a percentage. Entry 1, for example, reads columns 22, 23 and
						// 24.
						int requiredItemNum = int.Parse (words [18]);
						string[] requiredItems = new string[7];
						float[] requiredItemNums = new float[7];
						int[] rankSecurityForDockedShip = new int[7];
						for (count = 0; count < requiredItemNum; ++count) {
							if (count < requiredItemNum) {
								requiredItems [count] = words [count * 3 + 19];
								rankSecurityForDockedShip [count] = int.Parse (words [count * 3 + 20]);
								requiredItemNums [count] = float.Parse (words [count * 3 + 21].Substring (0, words [count * 3 + 21].IndexOf ('%'))) / 100;
							} else {
								requiredItems [count] = string.Empty;
								rankSecurityForDockedShip [count] = -1;
								requiredItemNums [count] = 0.0f;
							}
						}

						// A blank column 41 means no limit and is stored as 101. The row therefore
						// needs at least 42 columns, or it is dropped.
						int maxShipLevelRestriction = words [41].Trim() == string.Empty? 101 : int.Parse (words [41]);
						
						if (SavedDataManager.Instance.IsMissionCompleted (starPortName, words [0], int.Parse (words [1]))) {
							completedMissions++;
							completedMissionFactor = 1.0f;
						} else {
							completedMissionFactor = 1.5f;
						}

						// Both the reward in column 16 and the one in column 17 are raised by the
						// uncompleted-mission factor.
						MissionRobbery m = new MissionRobbery (int.Parse (words [1]), 
						words [2],
						words [3],
						int.Parse (words [4]),
						int.Parse (words [5]),
						pirateNumber,
						pirateStructures,
						(int)(int.Parse (words [16]) * completedMissionFactor),
						(int)(int.Parse (words [17]) * completedMissionFactor),
						requiredItemNum,
						requiredItems,
						requiredItemNums,
						rankSecurityForDockedShip,
						false,
						string.Format ("StarPort_{0}", starPortName), 0.0f,
						starPortName,
						maxShipLevelRestriction);
						
						missionRobbery.Add (m);
					} catch {
						Debug.Log (string.Format ("mission robbery line {0:D1} Format Exception", i));
						// For this mission type the raw line is also logged, to help find the bad
						// column.
						Debug.Log (line);
					}
					break;
				case 203:
					try {
						// Column 8 gives the number of required item ids, read from column 9 on.
						// Slots past the count stay 0.
						int requiredItemNum = int.Parse (words [8]);
						int[] requiredItems = new int[9];
						for (count = 0; count < 9; ++count) {
							if (count < requiredItemNum) {
								requiredItems [count] = int.Parse (words [count + 9]);
							} else {
								requiredItems [count] = 0;
							}
						}
						

						if (SavedDataManager.Instance.IsMissionCompleted (starPortName, words [0], int.Parse (words [1]))) {
							completedMissions++;
							completedMissionFactor = 1.0f;
						} else {
							completedMissionFactor = 1.5f;
						}
						
						MissionMercenary m = new MissionMercenary (int.Parse (words [1]), 
						words [2],
						int.Parse (words [3]),
						(int)(int.Parse (words [4]) * completedMissionFactor),
						words [5],
						int.Parse (words [6]),
						int.Parse (words [7]),
						
						requiredItems,
						false,
						string.Format ("StarPort_{0}", starPortName), 0.0f,
						starPortName);
						
						missionMercenary.Add (m);
					} catch {
						Debug.Log (string.Format ("mission 203 line {0:D1} Format Exception", i));
					}
					break;
				case 220:
					try {
						// Column 4 gives the number of event ids, read from column 5 onward.
						int eventSize = int.Parse (words [4]);
						int[] events = new int[eventSize];
						for (count = 0; count < events.Length; ++count) {
							events [count] = int.Parse (words [5 + count]);
						}

						int[] conditions = new int[2];
						int[] condition_values = new int[2];
						// Exactly two condition pairs are read, from columns 12/13 and 14/15.
						for (count = 0; count < conditions.Length; ++count) {
							conditions [count] = int.Parse (words [12 + count * 2]);
							condition_values [count] = int.Parse (words [13 + count * 2]);
						}

						missions [int.Parse (words [1])] = new Mission (int.Parse (words [1]), // mission id
						words [2], // text content
						int.Parse (words [3]), // trigger type
						
						events, // events
						int.Parse (words [8]),
						int.Parse (words [9]),
						int.Parse (words [10]),
						int.Parse (words [11]),
						
						conditions,
						condition_values,
						
						-1,
						0,
						"BattleA",
						true
						);
					} catch {
						Debug.Log (string.Format ("mission line {0:D1} Format Exception", i));
					}
					break;
				case 300:
					try {
						// Five levels are read from columns 2 to 6 and keyed by the operation type
						// in column 1, so a later duplicate replaces the earlier one.
						int[] levels = new int[5];
						for (count = 0; count < levels.Length; ++count) {
							levels [count] = int.Parse (words [2 + count]);
						}
						
						facilityLevels [int.Parse (words [1])]
						= new FacilityLevel (int.Parse (words [1]),		// operation type	
						levels);	// levels
					} catch {
						Debug.Log (string.Format ("invest to fac line {0:D1} Format Exception", i));
					}
					break;
				}

			} catch (System.FormatException) {//skip the first text row
			}
		}
	}

	/// <summary>
	/// Each call replaces the previous port's collections. The scalar fields, such as starPortName
	/// and repairCost, change only when the file has a code 1 line.
	/// </summary>
	public void Load (string _fileName)
	{
        shipOnSale.Clear();
        crews.Clear();
        missileOnSale.Clear();
        laserOnSale.Clear();
        itemOnSale.Clear();
        missionSmuggle.Clear();
        missionRobbery.Clear();
        missionMercenary.Clear();
        facilityLevels.Clear();

        defendMatrices.Clear();
		extraArmors.Clear();
		extendedCapacitors.Clear();
		extendedCargos.Clear();
		scanners.Clear();
		afterBurners.Clear();
		amplifiers.Clear();

        completedMissions = 0;
		missions.Clear ();

		char[] delimiterChars = { '\t' };

		// New list objects are created instead of clearing the old ones, so callers still holding
		// the old lists keep the old entries.
		equipmentOnSale = new ArrayList[12];
		for (int i = 0; i<equipmentOnSale.Length; ++i) {
			equipmentOnSale [i] = new ArrayList ();
		}

		Debug.Log (string.Format ("Read Data/{0} from original", _fileName));
		// Reads from Resources under Data/Android. A missing file is replaced by the
		// StarPort_Freeport data, and if that is also missing the collections stay empty.
		TextAsset gameData = (TextAsset)Resources.Load (string.Format ("Data/Android/{0}", _fileName), typeof(TextAsset));
		if (gameData == null) {
			Debug.Log (string.Format ("Starport file not found, filename: {0}", _fileName));
			gameData = (TextAsset)Resources.Load (string.Format ("Data/Android/{0}", "StarPort_Freeport"), typeof(TextAsset));
		}
		if (gameData != null) {
			StringReader lineReader = new StringReader (gameData.text);
			string line;
			
			int i = 0;
			// Counting starts at 1 so that logged line numbers match the file.
			while ((line = lineReader.ReadLine ()) != null) {
				i++;
				LoadHelper (line, i);
			}
		}
		
		Resources.UnloadAsset (gameData);
	}
}

/*
 * Turns tapped loot into saved player data. Each frame it raycasts from every touch that just
 * began. The first ray to hit this object or a child either credits money or adds an item record
 * to SavedDataManager. It then spawns a UILoot label from Resources at the loot's position and
 * destroys the loot.
 */
using System.Collections;
using UnityEngine;

public class GMLoot : MonoBehaviour {
	public int money = 0;
	public int type = 0;
	public int itemId = 0;
	public int quantity = 0;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		int touchCount = Input.touchCount;
		for (int i = 0; i < touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));
				RaycastHit hit;
				// IsChildOf is also true for the transform itself, so hitting the root collider
				// counts.
				if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform.IsChildOf(transform)) {
					Debug.Log ("hitted");
					// Positive money takes priority and the item fields are ignored; zero or
					// negative money falls through to the item branch chosen by type.
					if (money > 0) {
						SavedDataManager.Instance.myData.money += money;
						UILoot lootText = ((GameObject)Instantiate(Resources.Load("Main Game UI/GUI Loot"), Vector3.zero, Quaternion.identity)).GetComponent<UILoot>();
						// N0 formats with group separators and no decimals, e.g. 1500 becomes
						// +$1,500 in an en-US culture.
						lootText.text = string.Format("+${0:N0}", money);
						lootText.targetPosition = transform.position;
						// Destroy is deferred until after this frame's update, so the lines below
						// and the return still run.
						Destroy(gameObject);
						GameObject gameController = GameObject.FindWithTag("GameController");
						// SendMessage calls UpdateMoney on the components of the object tagged
						// GameController.
						gameController.SendMessage("UpdateMoney");
					}
					else {
						UILoot lootText = ((GameObject)Instantiate(Resources.Load("Main Game UI/GUI Loot"), Vector3.zero, Quaternion.identity)).GetComponent<UILoot>();
						lootText.targetPosition = transform.position;
						// Types 3 to 11 each append one single-quantity record to their own list
						// and label it with the name from DataManager. An unlisted type leaves the
						// label text unset but still destroys the loot.
						switch (type) {
							case 3:
								SavedDataManager.Instance.defendMatrices.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								DefendMatrix identifiedObject = DataManager.Instance.GetDefendMatrix(itemId);
								lootText.text = identifiedObject.name;
								break;
							case 4:
								SavedDataManager.Instance.extraArmors.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								ExtraArmor identifiedObject1 = DataManager.Instance.GetExtraArmor(itemId);
								lootText.text = identifiedObject1.name;
								break;
							case 5:
								SavedDataManager.Instance.extendedCapacitors.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								ExtendedCapacitor identifiedObject2 = DataManager.Instance.GetExtendedCapacitor(itemId);
								lootText.text = identifiedObject2.name;
								break;
							case 6:
								SavedDataManager.Instance.extendedCargos.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								ExtendedCargo identifiedObject3 = DataManager.Instance.GetExtendedCargo(itemId);
								lootText.text = identifiedObject3.name;
								break;
							case 7:
								SavedDataManager.Instance.scanners.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								Scanner identifiedObject4 = DataManager.Instance.GetScanner(itemId);
								lootText.text = identifiedObject4.name;
								break;
							case 8:
								SavedDataManager.Instance.afterBurners.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								AfterBurner identifiedObject5 = DataManager.Instance.GetAfterBurner(itemId);
								lootText.text = identifiedObject5.name;
								break;
							case 9:
								SavedDataManager.Instance.amplifiers.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								Amplifier identifiedObject6 = DataManager.Instance.GetAmplifier(itemId);
								lootText.text = identifiedObject6.name;
								break;
							case 10:
								SavedDataManager.Instance.missiles.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								Weapon identifiedObject7 = DataManager.Instance.GetWeapon(itemId);
								lootText.text = identifiedObject7.name;
								break;
							case 11:
								SavedDataManager.Instance.lasers.Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								Weapon identifiedObject8 = DataManager.Instance.GetWeapon(itemId);
								lootText.text = identifiedObject8.name;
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
								// Types 21 to 32 map to equipments slots 0 to 11, e.g. type 24
								// goes to equipments[3].
								SavedDataManager.Instance.equipments[type - 21].Add(new ItemBought(itemId, type, 1, false, false, 0, 0, null, -1, -1, 1));
								Equipment identifiedObject9 = DataManager.Instance.GetEquipment(type, itemId);
								lootText.text = identifiedObject9.name;
								break;
							case 101:
								Item item = DataManager.Instance.GetItem(itemId);
								if (SavedDataManager.Instance.items.ContainsKey(itemId)) {
									ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[itemId];
									// Looted units count as free, so the stored price becomes a
									// weighted average: price 100 over 3 units plus 1 looted gives
									// 300 / 4 = 75.
									itemBought.boughtPrice = (itemBought.boughtPrice * itemBought.amount) / (itemBought.amount + quantity);
									itemBought.amount += quantity;
									SavedDataManager.Instance.items[itemId] = itemBought;
								}
								else {
									Hashtable components = new Hashtable();
									// A new stack starts with the looted quantity, the item's size
									// from DataManager and an empty components table.
									SavedDataManager.Instance.items[itemId] = new ItemBought(itemId, 101, quantity, false, false, item.size, 0, components, -1, -1, 1);
								}
								lootText.text = item.name;
								break;
						}
						Destroy(gameObject);
					}
					// Stops after the first touch that hit this loot, so later touches in the same
					// frame can't collect it again.
					return;
				}
			}
		}
	}
}

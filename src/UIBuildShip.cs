/*
 * Fills a ship-purchase detail panel. LoadShipDetail looks up the ship on sale at a given index,
 * fetches its property record, and writes stats, type icon, name and price into GUIText fields.
 * MaterialHelper then packs the required materials into two text lines.
 */
using UnityEngine;

public class UIBuildShip : MonoBehaviour {
	public GUIText hp;
	public GUIText mp;
	public GUIText mpRechargeTime;
	public GUIText maxSpeed;
	public GUIText maxWarpSpeed;
	public GUIText length;
	public GUIText cargoHold;
	public GUIText cpu;
	public GUIText weaponCount;
	public GUIText equipmentCount;
	public GUITexture shipType;
	public Texture2D[] shipTypes;
	public GUIText name;
	public GUIText[] material;
	public GUIText price;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void LoadShipDetail(int buildShipModelIndex){
		ShipOnSale shipOnSale = (ShipOnSale) StarPortDataManager.Instance.shipOnSale[buildShipModelIndex];
		ShipProperty shipPropertyModel = DataManager.Instance.GetShipProperty(shipOnSale.id);
		hp.text = string.Format("{0}",shipPropertyModel.hp);
		mp.text = string.Format("{0}",shipPropertyModel.mp);
		// MP refill figure: mp divided by mpRechargeRate, shown to one decimal place.
		mpRechargeTime.text = string.Format("{0:N1}",shipPropertyModel.mp / shipPropertyModel.mpRechargeRate);
		maxSpeed.text = string.Format("{0}",shipPropertyModel.battleSpeed);
		maxWarpSpeed.text = string.Format("{0:N0}",shipPropertyModel.warpSpeed);
		length.text = string.Format("{0}",shipPropertyModel.length);
		cargoHold.text = string.Format("{0}",shipPropertyModel.cargoHold);
		cpu.text = string.Format("{0}",shipPropertyModel.power);
		weaponCount.text = string.Format("{0}",shipPropertyModel.weaponCount);
		equipmentCount.text = string.Format("{0}",shipPropertyModel.facilityCount);
		// The property's type indexes shipTypes directly.
		shipType.texture = shipTypes[shipPropertyModel.type];
		name.text = shipPropertyModel.name;
		price.text = string.Format("${0:N0}",shipOnSale.price);
		// Both lines are cleared first because MaterialHelper only appends.
		material[0].text = string.Empty;
		material[1].text = string.Empty;
		// Materials are listed in this fixed order.
		MaterialHelper(shipOnSale.titanium, "Titanium");
		MaterialHelper(shipOnSale.aluminium, "Aluminium");
		MaterialHelper(shipOnSale.zinc, "Zinc");
		MaterialHelper(shipOnSale.iron, "Iron");
		MaterialHelper(shipOnSale.copper, "Copper");
		MaterialHelper(shipOnSale.carbon, "Carbon");
		MaterialHelper(shipOnSale.crudeOil, "Crude Oil");
	}
	
	void MaterialHelper(int _materialCount, string _materialName){
		if(_materialCount<=0) return;
		int lineIndex = 0;
		string materialText = string.Format("{0} x {1}" , _materialName, _materialCount);
		if(material[lineIndex].text.Length + materialText.Length > 40){
			 lineIndex = 1;
		}
		if(material[lineIndex].text == string.Empty){
			material[lineIndex].text += materialText;
		}
		else{
			material[lineIndex].text += string.Format(", {0}", materialText);
		}
	}
}

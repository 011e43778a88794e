using UnityEngine;

/// <summary>
/// The shipyard panel (Panel Factory): as it opens, entry i shows the port's ship on sale i
/// (UIBuildShip.LoadShipDetail), and its Build button sends OnBuildShip with i; the entries beyond
/// the ships on sale are hidden.
/// </summary>
public class UIShipyard : MonoBehaviour
{
	public UIBuildShip[] ships;

	void Start()
	{
		for (int i = 0; i < ships.Length; i++)
		{
			bool onSale = i < StarPortDataManager.Instance.shipOnSale.Count;
			ships[i].gameObject.SetActive(onSale);
			if (onSale)
				ships[i].LoadShipDetail(i);
		}
	}
}

/*
 * Keeps the map HUD's level label, mode badge, ship HP bar and fuel bar in step with saved data.
 * It subscribes to fuel and starport repair events while enabled and unsubscribes when disabled,
 * so updates arrive only while the panel is active. Start draws the initial state, and SetMode
 * switches the badge sprite and caption.
 */
using UnityEngine;
using System.Collections;

public class UIPlayerInMap : MonoBehaviour
{
	public UILabel txtLevel;
	public UILabel txtMode;
	public UISlicedSprite modeBg;
	public UIFilledSprite spBar;
	public UIFilledSprite fuelBar;
	public string[] modeSprites;
	
	/// <summary>
	/// Starts as Pirate so that the Normal call in Start is not skipped by SetMode's same-mode
	/// early return.
	/// </summary>
	private UIPlayerMode mode = UIPlayerMode.Pirate;

	private void OnEnable()
    {
        ControlFuel.fuelUpdateEvent += UpdateFuel;
        StarportSceneManagerNew.onRepairNFuelUp += AssignSpNFuel;

        var level = DataManager.Instance.GetLevel(SavedDataManager.Instance.myData.exp);
		txtLevel.text = string.Format("{0:00}", level.name);
    }

    private void OnDisable()
    {
        ControlFuel.fuelUpdateEvent -= UpdateFuel;
        StarportSceneManagerNew.onRepairNFuelUp -= AssignSpNFuel;
    }

	private void Start()
	{
		SetMode(UIPlayerMode.Normal);
        AssignSpNFuel();
	}

    void AssignSpNFuel()
    {
        // Only the ship in slot 1 drives the HP bar; if more than one ship has slot 1, the last
        // one enumerated wins.
        foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
        {
            Ship ship = (Ship)de.Value;
            var type = ship.slot;
            if (type == 1)
            {
                spBar.fillAmount = (float)ship.currentHp / (float)ship.hpMax;
            }
        }
        Debug.Log(string.Format("AssignSpNFuel food: {0}, fuel max:{1}", SavedDataManager.Instance.myData.food, SavedDataManager.Instance.GetFuelMax()));
        // Food is used as fuel here, e.g. food 30 with a fuel max of 120 fills the bar to 0.25.
        fuelBar.fillAmount = (float)SavedDataManager.Instance.myData.food / (float)SavedDataManager.Instance.GetFuelMax();
    }

	public void SetMode(UIPlayerMode _mode)
	{
	    if (mode == _mode)
	    {
	        return;
	    }

	    mode = _mode;
		
		switch (_mode)
		{
			case UIPlayerMode.Normal :
				modeBg.spriteName = modeSprites[0];
				txtMode.text = "NORMAL";
				break;
			case UIPlayerMode.Pirate :
				modeBg.spriteName = modeSprites[1];
				txtMode.text = "PIRATE";
				break;
		}
	}

	public void UpdateFuel(float _fuelInPercentage)
    {
        // The value is assigned directly as the fill fraction, so it is expected in the 0 to 1
        // range.
        fuelBar.fillAmount = _fuelInPercentage;
    }
}

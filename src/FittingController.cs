/*
 * Runs the ship fitting screens. It opens panels with the inherited LoadAsync, configures each
 * panel in the callback whose name it passes, and handles the buy, fit, unfit, recycle and crew
 * requests those panels send back by method name. Buying charges money, bumps
 * SavedDataManager.uniqueId and appends an ItemBought to the owned list for that kind. Fitting
 * checks ship type and power, writes the item onto the ship's facilityId and facilityType at
 * currentFittingSlot, then calls Recalculate. currentShipInstanceId, currentFittingSlot and
 * currentFittingEquipmentIndex carry context from one handler to the next, so a ship and slot must
 * be chosen before a fit or unfit runs.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Uses currentControl, currentControlName, asyncLoading, uiParent, LoadAsync,
/// DestroyCurrentControl and the dialog helpers of SceneController. Every panel opener here sets
/// asyncLoading before it starts a load, and most of them skip their work while it is already set,
/// so a second tap during a load is ignored.
/// </summary>
public class FittingController : SceneController
{
    /// <summary>
    /// These events are static, so listeners subscribe on the type rather than on an instance. Each
    /// one is null-checked before it fires, because it has no subscribers until something adds one.
    /// </summary>
    public static event Action onSlotBought;
    public static event Action onFleetNInventoryDialogOn;
    public static event Action onFleetNInventoryDialogOff;
    public static event Action onGoldenRouteOff;
    public static event Action onGoldenRouteFound;
    public static event Action onGoldenRouteFoundFinished;
    /// <summary>
    /// Raised after a successful OnEquipPart and after every OnUnequipFacility.
    /// </summary>
    public static event Action onEquipmentFitted;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled controller from getting
        // golden-route results through the static UIMarket event.
        UIMarket.onGoldenRouteFound += OnGoldenRouteResult;
    }

    void OnDisable()
    {
        // Must remove the same handler it added, or the static event keeps a reference to this
        // destroyed component.
        UIMarket.onGoldenRouteFound -= OnGoldenRouteResult;
    }

    void Start()
    {
        // The bars are looked up once by tag. OnFittingLoaded searches for the top bar again if
        // this lookup found nothing.
        topBar = GameObject.FindGameObjectWithTag("TopBar");
        topButtonBar = GameObject.FindGameObjectWithTag("TopButtonBar");
        bottomBar = GameObject.FindGameObjectWithTag("BottomBar");
        // loadScene plays every sound effect in this class and must sit on the same GameObject.
        loadScene = GetComponent<LoadScene>();
        // uiParent is searched for only while it is unset, so a value assigned earlier is kept.
        // The golden-route result panel is parented to it.
        if(uiParent == null)
        {
            uiParent = GameObject.FindGameObjectWithTag("Center").transform;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// When true, the fitting panel's back button goes to OnShipDetailClose, the warehouse lists go
    /// back to OnWarehouseClose, and the slot lists hide their buy button.
    /// </summary>
    public bool isOutsideStarport;
    /// <summary>
    /// Every fitting entry point sets this to 1.
    /// </summary>
    int currentFittingType = 1;
    /// <summary>
    /// Key into SavedDataManager.ships for the ship being fitted. ChangeFittingShip and
    /// UnequipAllHelper overwrite it, and the change outlasts those calls.
    /// </summary>
    public int currentShipInstanceId = 0;
    /// <summary>
    /// Index into the ship's facilityId, facilityType and crew arrays. Equipment handlers and crew
    /// handlers share this one value.
    /// </summary>
    public int currentFittingSlot = 0;

    GameObject topBar;
    GameObject topButtonBar;
    GameObject bottomBar;
    LoadScene loadScene;
    /// <summary>
    /// Like isOutsideStarport, this points the fitting panel's back button at OnShipDetailClose,
    /// but it leaves the buy buttons alone.
    /// </summary>
    public bool isFittingInWarehouse;
    /// <summary>
    /// Position, in an owned list, of the item bought most recently. It is taken as the list's last
    /// index because each purchase appends.
    /// </summary>
    int newEquipmentIndex = 0;
    /// <summary>
    /// Position, within its kind's owned list, of the item fitted at the current slot.
    /// GetEquipmentByUniqueId writes it through its ref argument and SetCurrentEquipmentToUnfitted
    /// reads it, so that lookup must run just before each unfit.
    /// </summary>
    public int currentFittingEquipmentIndex = 0;

    /// <summary>
    /// Entry point from the ship lists. It selects the ship by instance id, hides the button bars,
    /// then opens or refreshes the fitting panel through OnFitting.
    /// </summary>
    void OnFittingWithInstanceId(int _instanceId)
    {
        currentShipInstanceId = _instanceId;
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];

        // topButtonBar is used without a null check, so an object tagged TopButtonBar must exist.
        // The bottom bar is optional.
        topButtonBar.SetActiveRecursively(false);
        if (bottomBar)
        {
            bottomBar.SetActiveRecursively(false);
        }
        OnFitting();
    }

    /// <summary>
    /// If the fitting panel is already the current control, it is re-initialized at once. The load
    /// branch below is a separate test and starts a new load only when no load is in progress.
    /// </summary>
    void OnFitting()
    {
        if (currentControl != null && currentControlName == "UI/Widgets/Panel Fitting")
        {
            OnFittingLoaded();
            loadScene.PlaySfx(0);
        }

        if (!asyncLoading)
        {
            asyncLoading = true;
            // OnFittingLoaded configures the panel once the asynchronous load has put it in place.
            StartCoroutine(LoadAsync("UI/Widgets/Panel Fitting", true, "OnFittingLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    /// <summary>
    /// Completion callback for the fitting panel, and the in-place refresh used by OnFitting. It
    /// pushes the current ship and slot into the panel's components and highlights the slot on the
    /// map.
    /// </summary>
    void OnFittingLoaded()
    {
        // The tag lookup is repeated here because Start may have run before the top bar existed.
        if (topBar == null)
        {
            topBar = GameObject.FindGameObjectWithTag("TopBar");
        }
        topBar.SetActiveRecursively(false);
        Debug.Log(string.Format("OnFittingLoaded shipInstanceId {0}", currentShipInstanceId));
        // SendMessage reaches only the panel's root object, while BroadcastMessage also reaches
        // its children, so ship-detail widgets nested inside the panel get the instance id too.
        currentControl.SendMessage("InitFittingMap", currentShipInstanceId);
        currentControl.BroadcastMessage("LoadShipDetail", currentShipInstanceId);

        // Both components are expected on the panel root. If one is missing, GetComponent returns
        // null and the calls below throw.
        UIFittingEquipmentNew comp = currentControl.GetComponent<UIFittingEquipmentNew>();
        // The ship and slot are given both as the current ship and as the selected slot, so the
        // list and the slot display agree.
        comp.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        comp.SetShipSlot(currentShipInstanceId, currentFittingSlot);

        UIFittingNew comp2 = currentControl.GetComponent<UIFittingNew>();
        comp2.fittingMap.HighlightSlot(currentFittingSlot);      

        // Outside the starport or in the warehouse, the back button closes the ship detail instead
        // of going to the button's default target.
        if (isOutsideStarport)
        {
            comp.btnBack.functionName = "OnShipDetailClose";
        }
        else if (isFittingInWarehouse)
        {
            comp.btnBack.functionName = "OnShipDetailClose";
        }

        // Notifies the tutorial system.
        BroadcastMessage("OnEvent", "OnFitting");
    }

    /// <summary>
    /// Sends a confirmed purchase to the buyer for its kind. The nine special kinds take the bare
    /// id. The ordinary kinds are packed as type * 1000 + id, so type 21 with id 5 becomes 21005. A
    /// type that matches no case buys nothing and shows no message.
    /// </summary>
    void BuyEquipment(int _type, int itemId)
    {
        switch (_type)
        {
            case (int)GameDefines.EquipmentType.DefendMatrix:
                OnDefendMatrixBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.ExtraArmor:
                OnExtraArmorBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.ExtendedCapacitor:
                OnExtendedCapacitorBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.ExtendedCargo:
                OnExtendedCargoBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.Scanner:
                OnScannerBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.ActiveAfterburner:
                OnAfterBurnerBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.ActiveAmplifier:
                OnAmplifierBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.Missile:
                OnMissileBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.Laser:
                OnLaserBuyConfirmed(itemId);
                break;

            case (int)GameDefines.EquipmentType.Reactor:
            case (int)GameDefines.EquipmentType.Computer:
            case (int)GameDefines.EquipmentType.Engine:
            case (int)GameDefines.EquipmentType.RadiationShield:
            case (int)GameDefines.EquipmentType.Armor:
            case (int)GameDefines.EquipmentType.KineticShield:
            case (int)GameDefines.EquipmentType.FighterRobotCommand:
            case (int)GameDefines.EquipmentType.MiningRobotCommand:
            case (int)GameDefines.EquipmentType.MiningHold:
            case (int)GameDefines.EquipmentType.CargoHold:
            case (int)GameDefines.EquipmentType.Thruster:
            case (int)GameDefines.EquipmentType.Hull:
                // Packs the value for OnEquipmentBuyConfirmed, which splits it back with / 1000
                // and % 1000.
                OnEquipmentBuyConfirmed((int)_type * 1000 + (int)itemId);
                break;
        }
    }

    /// <summary>
    /// Last step of buy-and-equip, reached from the confirm dialog that OnConfirmEquipmentBuyNEquip
    /// opens after checking free slots, ship type, power and money. The order matters: the purchase
    /// appends the new item, the old part is unfitted so its equipped count drops, then the list's
    /// last entry is fitted to the current slot and the panel is reloaded.
    /// </summary>
    void OnEquipmentBuyNEquipConfirmed(int itemTypeNId)
    {
        Debug.Log(string.Format("OnEquipmentBuyNEquipConfirmed {0}", itemTypeNId));
        // The sound plays before any data changes, whatever the outcome of the purchase.
        loadScene.PlaySfx(21);

        // Splits the packed value: 21005 gives type 21 and id 5. Ids must stay below 1000 for the
        // split to recover both parts.
        int type = itemTypeNId / 1000;
        int itemId = itemTypeNId % 1000;

        // Buys the equipment.
        BuyEquipment(type, itemId);

        // Unfit current equipment.
        ItemBought   currentFittingEquipment = SavedDataManager.Instance.GetPositionEquipment(currentShipInstanceId, currentFittingSlot);
        if(currentFittingEquipment != null)
        {
            // The ref argument stores the old item's list position in
            // currentFittingEquipmentIndex, which SetCurrentEquipmentToUnfitted then reads.
            ItemBought position = SavedDataManager.Instance.GetEquipmentByUniqueId(currentFittingEquipment.type, currentFittingEquipment.uniqueId, ref currentFittingEquipmentIndex);
            if (position != null)
            {
                SetCurrentEquipmentToUnfitted();
            }
        }
        
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ShipProperty sp = DataManager.Instance.GetShipProperty(s.id);

        // Purchases append, so the newest item of this type is the last entry in its list.
        newEquipmentIndex = GetPurchasedEquipmentIndex(type);
        Debug.Log(newEquipmentIndex);
        ItemBought newEquipment = SavedDataManager.Instance.GetEquipment(type, newEquipmentIndex);
        // The in-memory record is marked fitted directly. The next call sets the unique-id record
        // with the ship and slot.
        newEquipment.fitted = true;
        SavedDataManager.Instance.SetUniqueEqFitted(type, newEquipment.uniqueId, true, currentShipInstanceId, currentFittingSlot);
        // Kept in step with the new fit, so a later unfit of this slot finds this item.
        currentFittingEquipmentIndex = newEquipmentIndex;
        // Counts the new item as equipped, matching the -1 that SetCurrentEquipmentToUnfitted
        // recorded for the part that left the slot.
        SavedDataManager.Instance.UpdateEquipmentEquipped(type, itemId, 1);
        s.facilityId[currentFittingSlot] = newEquipment.id;
        s.facilityType[currentFittingSlot] = newEquipment.type;
        // Recalculate runs after both slot arrays are written, so derived values such as powerFree
        // include the new part.
        s.Recalculate();
        OnFitting();
    }

    /// <summary>
    /// Validates a buy-and-equip request before asking for confirmation. Each failed check shows
    /// its own message and returns without spending anything. The checks run in this order: free
    /// inventory slot, part allowed on this ship type, enough power, enough money.
    /// </summary>
    void OnConfirmEquipmentBuyNEquip(int itemTypeNId)
    {
        loadScene.PlaySfx(21);
        int type = itemTypeNId / 1000;
        int itemId = itemTypeNId % 1000;
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ShipProperty sp = DataManager.Instance.GetShipProperty(s.id);

        // The sale entry gives the price and the id used for the ship-type check. It is read
        // before any check runs.
        EquipmentOnSale eqOnSale = StarPortDataManager.Instance.GetEquipment(type, itemId);
        // The power of the part now in the slot is credited back, since the new part replaces it.
        int curPower = DataManager.Instance.GetPowerConsumption(s.facilityId[currentFittingSlot],
                                                                   s.facilityType[currentFittingSlot]);
        int newPower = 0;

        Debug.Log("OnConfirmEquipmentBuyNEquip");
        if (!SavedDataManager.Instance.HasFreeSlot(type))
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
            return;
        }

        // This call also fills newPower with the new part's consumption. If the part is rejected,
        // newPower stays 0.
        if (!CheckEquipmentForShipType(type, (int)eqOnSale.id, sp.type, ref newPower))
        {
            MessageDialog(Language.Get("Notice"), Language.Get("PART_NOT_FOR_SHIP"), "OnOK");
            return;
        }

        // Example: powerFree 2, current part 3 and new part 6 give 2 + 3 - 6 = -1, so the fit is
        // refused. A new part of 5 gives 0 and is allowed.
        if (s.powerFree + curPower - newPower < 0)
        {
            MessageDialog(Language.Get("Notice"), Language.Get("NO_CPU_TO_FIT"), "OnOK");
            return;
        }

        // An exact balance passes, because only money below buyPrice is refused.
        if (SavedDataManager.Instance.myData.money < eqOnSale.buyPrice)
        {
            MessageDialog(Language.Get("Notice"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
            return;
        }

        // The packed value is handed unchanged to OnEquipmentBuyNEquipConfirmed.
        ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnEquipmentBuyNEquipConfirmed", itemTypeNId, "OnCancel");
    }
    #region defend matrix comps
    /// <summary>
    /// Checks that the inventory has room for another item of this kind before asking. On confirm,
    /// the dialog calls OnDefendMatrixBuyConfirmed with the same id. The OnConfirm...Buy methods
    /// below follow this pattern for their own kinds.
    /// </summary>
    void OnConfirmDefendMatrixBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.DefendMatrix);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnDefendMatrixBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }

    /// <summary>
    /// Finds the first sale entry with this id in the starport list; if none matches, nothing
    /// happens. On a match with enough money it charges buyPrice, creates an unfitted ItemBought
    /// under a fresh unique id, adds it to the owned list, display list and totals, then refreshes
    /// the shop panel. The shop panel must be the current control.
    /// </summary>
    void OnDefendMatrixBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.defendMatrices)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    // Money is deducted before the item is recorded, with no step in between that
                    // can refuse the purchase.
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    // The counter is bumped before the item is built, so each purchase gets a
                    // unique id that no earlier item has.
                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.DefendMatrix;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.defendMatrices.Add(item);
                    // The display list and the per-id total are updated together with the owned
                    // list, so all three views count the new item.
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetDefendMatrix(itemId).name), "OnOK");
                    // UISelectEquipment must be on the current control; GetComponent returns null
                    // otherwise and Refresh throws.
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.defendMatrices.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }

                // Stops at the first matching id, whether or not the purchase went through.
                break;
            }
        }
    }
    #endregion

    #region extra armor comps
    /// <summary>
    /// The free-slot test uses the ExtraArmor type, so inventory capacity is checked for each kind
    /// separately.
    /// </summary>
    void OnConfirmExtraArmorBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.ExtraArmor);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnExtraArmorBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }

    /// <summary>
    /// Same purchase steps as OnDefendMatrixBuyConfirmed, using the starport's and the player's
    /// extra armor lists.
    /// </summary>
    void OnExtraArmorBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.extraArmors)
        {
            if (equip.id == itemId)
            {
                // An exact balance buys the item: money 300 against a buyPrice of 300 passes and
                // leaves 0.
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.ExtraArmor;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.extraArmors.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    // YOU_BOUGHT is a format string; the item's name from DataManager fills its
                    // placeholder.
                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetExtraArmor(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.extraArmors.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }
                break;
            }
        }
    }
    #endregion

    #region extended capacitor comps
    /// <summary>
    /// Asks for confirmation only when HasFreeSlot reports room for another capacitor; otherwise it
    /// only shows the NO_FREE_SLOT message.
    /// </summary>
    void OnConfirmExtendedCapacitorBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.ExtendedCapacitor);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnExtendedCapacitorBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }
    /// <summary>
    /// Same purchase steps, using the extended capacitor sale and owned lists.
    /// </summary>
    void OnExtendedCapacitorBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.extendedCapacitors)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.ExtendedCapacitor;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    // The item goes to the end of the list, which is why the recorded index below
                    // is Count - 1.
                    SavedDataManager.Instance.extendedCapacitors.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetExtendedCapacitor(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.extendedCapacitors.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }
                break;
            }
        }
    }
    #endregion

    #region extended cargo comps
    /// <summary>
    /// Same free-slot gate, for extended cargo.
    /// </summary>
    void OnConfirmExtendedCargoBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.ExtendedCargo);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnExtendedCargoBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }
    /// <summary>
    /// Same purchase steps, using the extended cargo lists.
    /// </summary>
    void OnExtendedCargoBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.extendedCargos)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.ExtendedCargo;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.extendedCargos.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetExtendedCargo(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.extendedCargos.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }
                break;
            }
        }
    }
    #endregion

    #region scanner comps
    /// <summary>
    /// Same free-slot gate, for scanners.
    /// </summary>
    void OnConfirmScannerBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.Scanner);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnScannerBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }
    /// <summary>
    /// Same purchase steps, using the scanner lists.
    /// </summary>
    void OnScannerBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.scanners)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.Scanner;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.scanners.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    // The name comes from the scanner definition table, not from the sale entry.
                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetScanner(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.scanners.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }
                break;
            }
        }
    }
    #endregion

    #region afterburner comps
    /// <summary>
    /// The free-slot gate uses the ActiveAfterburner type.
    /// </summary>
    void OnConfirmAfterBurnerBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.ActiveAfterburner);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnAfterBurnerBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }
    /// <summary>
    /// Same purchase steps, using the afterburner lists; items are stored with the
    /// ActiveAfterburner type.
    /// </summary>
    void OnAfterBurnerBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.afterBurners)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.ActiveAfterburner;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.afterBurners.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetAfterBurner(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.afterBurners.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }
                break;
            }
        }
    }
    #endregion

    #region amplifier comps
    /// <summary>
    /// The free-slot gate uses the ActiveAmplifier type.
    /// </summary>
    void OnConfirmAmplifierBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.ActiveAmplifier);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnAmplifierBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }
    /// <summary>
    /// Same purchase steps, using the amplifier lists.
    /// </summary>
    void OnAmplifierBuyConfirmed(int itemId)
    {
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.amplifiers)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    int type = (int)GameDefines.EquipmentType.ActiveAmplifier;
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.amplifiers.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetAmplifier(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                    // Records the newly purchased equipment so when the user buy it then equip it, it can be automatically fitted to a ship.
                    newEquipmentIndex = SavedDataManager.Instance.amplifiers.Count - 1;
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }
                break;
            }
        }
    }
    #endregion

    #region missile comps
    /// <summary>
    /// Weapons get their own confirmation text, CONFIRM_BUY_WEAPON, instead of CONFIRM_BUY.
    /// </summary>
    void OnConfirmMissileBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.Missile);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY_WEAPON"), "OnMissileBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }

    /// <summary>
    /// Accepts a bare weapon id or one packed with its type. An id below 1000 passes the modulo
    /// unchanged, so the bare id from BuyEquipment and a packed type * 1000 + id both find the same
    /// sale entry. This buyer records no newEquipmentIndex; OnEquipmentBuyNEquipConfirmed computes
    /// the index itself.
    /// </summary>
    void OnMissileBuyConfirmed(int itemIdNType)
    {
        int itemId = itemIdNType % 1000;
        int type = itemIdNType / 1000;

        Debug.Log("OnConfirmMissileBuy");
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.missileOnSale)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    // The stored type is always Missile, whatever the upper half of the argument
                    // held.
                    ItemBought item = new ItemBought(itemId, (int)GameDefines.EquipmentType.Missile, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.missiles.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist((int)GameDefines.EquipmentType.Missile, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal((int)GameDefines.EquipmentType.Missile, itemId, 1);

                    // Missiles and lasers take their names from DataManager's shared weapon table.
                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetWeapon(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }

                break;
            }
        }
    }
    #endregion

    /*
     * Normal equipments.
     */
    void OnConfirmEquipmentBuy(int _itemTypeNId)
    {
        // Only the type half of the packed value is needed for the free-slot test; the whole value
        // goes on to OnEquipmentBuyConfirmed.
        int type = _itemTypeNId / 1000;
        if (SavedDataManager.Instance.HasFreeSlot(type))
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY"), "OnEquipmentBuyConfirmed", _itemTypeNId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }

    /// <summary>
    /// Buys one of the ordinary kinds. The starport sale lists and the owned lists are both arrays
    /// indexed by type - 21, so type 21 uses entry 0, and a type below 21 would index out of range.
    /// </summary>
    void OnEquipmentBuyConfirmed(int _itemTypeNId)
    {
        int itemId = _itemTypeNId % 1000;
        int type = _itemTypeNId / 1000;
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.equipmentOnSale[type - 21])
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    // The item is stored with the type taken from the packed value, so it lands in
                    // the list chosen by the same type - 21 offset.
                    ItemBought item = new ItemBought(itemId, type, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.equipments[type - 21].Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist(type, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal(type, itemId, 1);

                    // GetFacilityName takes the id first, then the type.
                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetFacilityName(itemId, type)), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("You do not have enough money."), "OnOK");
                }
                break;
            }
        }
    }

    /// <summary>
    /// Laser version of OnConfirmMissileBuy, with the same weapon confirmation text and the same
    /// free-slot gate.
    /// </summary>
    void OnConfirmLaserBuy(int itemId)
    {
        bool hasFreeSlot = SavedDataManager.Instance.HasFreeSlot((int)GameDefines.EquipmentType.Laser);
        if (hasFreeSlot)
        {
            ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_BUY_WEAPON"), "OnLaserBuyConfirmed", itemId, "OnCancel");
        }
        else
        {
            MessageDialog(Language.Get("Info"), Language.Get("NO_FREE_SLOT"), "OnOK");
        }
    }

    /// <summary>
    /// Same flow as OnMissileBuyConfirmed, using the laser sale and owned lists. A bare id and a
    /// packed id both resolve through the modulo.
    /// </summary>
    void OnLaserBuyConfirmed(int itemIdNType)
    {
        int itemId = itemIdNType % 1000;
        int type = itemIdNType / 1000;

        Debug.Log("OnConfirmLaserBuy");
        foreach (EquipmentOnSale equip in StarPortDataManager.Instance.laserOnSale)
        {
            if (equip.id == itemId)
            {
                if (SavedDataManager.Instance.myData.money >= equip.buyPrice)
                {
                    SavedDataManager.Instance.myData.money -= equip.buyPrice;

                    SavedDataManager.Instance.uniqueId++;
                    ItemBought item = new ItemBought(itemId, (int)GameDefines.EquipmentType.Laser, 1, false, false, 1, 0, null, -1, -1, SavedDataManager.Instance.uniqueId);
                    SavedDataManager.Instance.lasers.Add(item);
                    SavedDataManager.Instance.AddOrUpdateDisplaylist((int)GameDefines.EquipmentType.Laser, item);
                    SavedDataManager.Instance.UpdateEquipmentTotal((int)GameDefines.EquipmentType.Laser, itemId, 1);

                    MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), DataManager.Instance.GetWeapon(itemId).name), "OnOK");
                    UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
                    ctrl.Refresh();
                }
                else
                {
                    MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
                }

                break;
            }
        }
    }

    /// <summary>
    /// Undoes the fit in the current slot. The slot's facilityType picks the owned list, and
    /// currentFittingEquipmentIndex, which the caller must set just before through
    /// GetEquipmentByUniqueId, picks the item. The item loses its ship and slot, its unique-id
    /// record is cleared and its equipped count drops by one. For any type, even one with no case,
    /// the slot is then blanked and the ship recalculated.
    /// </summary>
    void SetCurrentEquipmentToUnfitted()
    {
        Debug.Log(string.Format("{0} {1}", currentShipInstanceId, currentFittingEquipmentIndex));
        Ship currentShip = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        Debug.Log(string.Format("shipInstance {0}, equipmentIndex {1}, current fitting slot {2}", currentShipInstanceId, currentFittingEquipmentIndex, currentFittingSlot));

        // The switch reads the type from the slot itself, so the caller needs to supply only the
        // list position, not the type.
        switch (currentShip.facilityType[currentFittingSlot])
        {
            case (int)GameDefines.EquipmentType.DefendMatrix:
                // item is declared in this first case and reused by the later cases, since all
                // cases share one switch scope.
                ItemBought item = (ItemBought)SavedDataManager.Instance.defendMatrices[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                // These calls read the slot's type before the slot is blanked below, which is why
                // the blanking comes after the switch.
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.ExtraArmor:
                item = (ItemBought)SavedDataManager.Instance.extraArmors[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.ExtendedCapacitor:
                item = (ItemBought)SavedDataManager.Instance.extendedCapacitors[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.ExtendedCargo:
                item = (ItemBought)SavedDataManager.Instance.extendedCargos[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.Scanner:
                item = (ItemBought)SavedDataManager.Instance.scanners[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.ActiveAfterburner:
                item = (ItemBought)SavedDataManager.Instance.afterBurners[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.ActiveAmplifier:
                item = (ItemBought)SavedDataManager.Instance.amplifiers[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.Missile:
                item = (ItemBought)SavedDataManager.Instance.missiles[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.Laser:
                item = (ItemBought)SavedDataManager.Instance.lasers[currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            case (int)GameDefines.EquipmentType.Reactor:
            case (int)GameDefines.EquipmentType.Computer:
            case (int)GameDefines.EquipmentType.Engine:
            case (int)GameDefines.EquipmentType.RadiationShield:
            case (int)GameDefines.EquipmentType.Armor:
            case (int)GameDefines.EquipmentType.KineticShield:
            case (int)GameDefines.EquipmentType.FighterRobotCommand:
            case (int)GameDefines.EquipmentType.MiningRobotCommand:
            case (int)GameDefines.EquipmentType.MiningHold:
            case (int)GameDefines.EquipmentType.CargoHold:
            case (int)GameDefines.EquipmentType.Thruster:
            case (int)GameDefines.EquipmentType.Hull:
                // The ordinary kinds share one array of lists indexed by type - 21, so one case
                // group covers all twelve.
                item = (ItemBought)SavedDataManager.Instance.equipments[currentShip.facilityType[currentFittingSlot] - 21][currentFittingEquipmentIndex];
                item.shipInstanceId = -1;
                item.shipSlot = -1;
                item.fitted = false;
                SavedDataManager.Instance.SetUniqueEqFitted(currentShip.facilityType[currentFittingSlot], item.uniqueId, false, -1, -1);
                SavedDataManager.Instance.UpdateEquipmentEquipped(currentShip.facilityType[currentFittingSlot], item.id, -1);
                break;

            default:
                break;
        }
        currentShip.facilityType[currentFittingSlot] = 0; // The Blank facility doesn't need to be in the database, assign blank manually.
        currentShip.facilityId[currentFittingSlot] = -1; // However, the blank facility needs to have an id.
        // Recalculating after the blanking makes powerFree give back the removed part's
        // consumption.
        currentShip.Recalculate();
    }

    /// <summary>
    /// Returns Count - 1 of the owned list for the type, which is the newest purchase because
    /// buying appends. An empty list gives -1, and a type with no case gives 0.
    /// </summary>
    int GetPurchasedEquipmentIndex(int _type)
    {
        int index = 0;
        switch (_type)
        {
            case (int)GameDefines.EquipmentType.DefendMatrix:
                index = SavedDataManager.Instance.defendMatrices.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.ExtraArmor:
                index = SavedDataManager.Instance.extraArmors.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.ExtendedCapacitor:
                index = SavedDataManager.Instance.extendedCapacitors.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.ExtendedCargo:
                index = SavedDataManager.Instance.extendedCargos.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.Scanner:
                index = SavedDataManager.Instance.scanners.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.ActiveAfterburner:
                index = SavedDataManager.Instance.afterBurners.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.ActiveAmplifier:
                index = SavedDataManager.Instance.amplifiers.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.Missile:
                index = SavedDataManager.Instance.missiles.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.Laser:
                index = SavedDataManager.Instance.lasers.Count - 1;
                break;

            case (int)GameDefines.EquipmentType.Reactor:
            case (int)GameDefines.EquipmentType.Computer:
            case (int)GameDefines.EquipmentType.Engine:
            case (int)GameDefines.EquipmentType.RadiationShield:
            case (int)GameDefines.EquipmentType.Armor:
            case (int)GameDefines.EquipmentType.KineticShield:
            case (int)GameDefines.EquipmentType.FighterRobotCommand:
            case (int)GameDefines.EquipmentType.MiningRobotCommand:
            case (int)GameDefines.EquipmentType.MiningHold:
            case (int)GameDefines.EquipmentType.CargoHold:
            case (int)GameDefines.EquipmentType.Thruster:
            case (int)GameDefines.EquipmentType.Hull:
                index = SavedDataManager.Instance.equipments[_type - 21].Count - 1;
                break;
        }
        return index;
    }

    /// <summary>
    /// Looks up the part's definition and tests its forShip entry for the ship type. Only when that
    /// entry is true does it write the part's consumption to powerConsumption: the powerConsumption
    /// field for the special kinds and weapons, the cpu field for the ordinary kinds. Otherwise the
    /// caller's value is left as it was. A type with no case returns false.
    /// </summary>
    bool CheckEquipmentForShipType(int _type, int _itemId, int _shipType, ref int powerConsumption)
    {
        bool canFit = false;

        switch (_type)
        {
            case (int)GameDefines.EquipmentType.DefendMatrix:
                DefendMatrix defendMatrix = DataManager.Instance.GetDefendMatrix(_itemId);
                // forShip is indexed by the ship type's number, so the ship type must be within
                // that array's length.
                if (defendMatrix.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = defendMatrix.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ExtraArmor:
                ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(_itemId);
                if (extraArmor.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = extraArmor.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ExtendedCapacitor:
                ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(_itemId);
                if (extendedCapacitor.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = extendedCapacitor.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ExtendedCargo:
                ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(_itemId);
                if (extendedCargo.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = extendedCargo.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.Scanner:
                Scanner scanner = DataManager.Instance.GetScanner(_itemId);
                if (scanner.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = scanner.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ActiveAfterburner:
                AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(_itemId);
                if (afterBurner.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = afterBurner.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ActiveAmplifier:
                Amplifier amplifier = DataManager.Instance.GetAmplifier(_itemId);
                if (amplifier.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = amplifier.powerConsumption;
                }
                break;

            // Missiles and lasers share one weapon table, so one lookup serves both types.
            case (int)GameDefines.EquipmentType.Missile:
            case (int)GameDefines.EquipmentType.Laser:
                Weapon weapon = DataManager.Instance.GetWeapon(_itemId);
                if (weapon.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = weapon.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.Reactor:
            case (int)GameDefines.EquipmentType.Computer:
            case (int)GameDefines.EquipmentType.Engine:
            case (int)GameDefines.EquipmentType.RadiationShield:
            case (int)GameDefines.EquipmentType.Armor:
            case (int)GameDefines.EquipmentType.KineticShield:
            case (int)GameDefines.EquipmentType.FighterRobotCommand:
            case (int)GameDefines.EquipmentType.MiningRobotCommand:
            case (int)GameDefines.EquipmentType.MiningHold:
            case (int)GameDefines.EquipmentType.CargoHold:
            case (int)GameDefines.EquipmentType.Thruster:
            case (int)GameDefines.EquipmentType.Hull:
                Equipment eq = DataManager.Instance.GetEquipment(_type, _itemId);
                if (eq.forShip[_shipType])
                {
                    canFit = true;
                    powerConsumption = eq.cpu;
                }
                break;

        }
        return canFit;
    }

    /// <summary>
    /// Fits an owned item, given as uniqueId + type * 1000, to the current slot of the current
    /// ship. It checks the ship type, then power with the outgoing part credited back, unfits the
    /// old part through UnEquipFacilityHelper, marks the new item fitted in its record and in the
    /// unique-id table, writes it onto the ship and recalculates. Success raises onEquipmentFitted;
    /// a power shortfall only shows a message and changes nothing.
    /// </summary>
    void OnEquipPart(int _uniqueIdNType)
    {
        // Example: 9012 gives uniqueId 12 and type 9. Unique ids of 1000 or more would not survive
        // this split.
        int uniqueId = _uniqueIdNType % 1000;
        int type = _uniqueIdNType / 1000;

        loadScene.PlaySfx(0);
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ShipProperty sp = DataManager.Instance.GetShipProperty(s.id);

        int position = 0;
        // position receives the item's index in its owned list. It later becomes
        // currentFittingEquipmentIndex, so a later unfit of this slot finds the item.
        ItemBought item = SavedDataManager.Instance.GetEquipmentByUniqueId(type, uniqueId, ref position);
        int curPower = DataManager.Instance.GetPowerConsumption(s.facilityId[currentFittingSlot],
                                                                   s.facilityType[currentFittingSlot]); // Refund the power consumption first.
        int newPower = 0;
        if (!CanPartFitToShipType(type, item.id, sp.type, ref newPower)) // Check if the item is allowed to fit with the ship, and calculate the power consumption of the item.
        {
            MessageDialog(Language.Get("Notice"), Language.Get("PART_NOT_FOR_SHIP"), "OnOK");
            return;
        }
        Debug.Log(string.Format("power {0} {1} {2}", s.powerFree, curPower, newPower));
        // Example: powerFree 1, outgoing part 4 and incoming part 5 give 1 + 4 - 5 = 0, which
        // passes.
        if (s.powerFree + curPower - newPower >= 0) // Power available.
        {
            int prev = s.facilityId[currentFittingSlot];
            // Runs before the new item is recorded at this ship and slot, because it unfits
            // whatever is recorded there.
            UnEquipFacilityHelper();
            item.fitted = true;
            item.shipInstanceId = currentShipInstanceId;
            item.shipSlot = currentFittingSlot;
            SavedDataManager.Instance.SetUniqueEqFitted(type, item.uniqueId, true,
                currentShipInstanceId, currentFittingSlot);
            // The position found above is kept as the slot's current item for later unfits.
            currentFittingEquipmentIndex = position;
            s.facilityId[currentFittingSlot] = item.id;
            s.facilityType[currentFittingSlot] = item.type;
            s.Recalculate();
            // The tutorial event is broadcast after the ship is recalculated and before the panels
            // are redrawn.
            BroadcastMessage("OnEvent", "OnEquipEquipment");
            // Reads facilityId after it was written above, so the new item's id is the one counted
            // as equipped.
            SavedDataManager.Instance.UpdateEquipmentEquipped(type, s.facilityId[currentFittingSlot], 1);
            // detail is used only inside the fitting branch, so a panel that carries
            // UIFittingEquipmentNew must also carry UIShipDetailNew.
            UIShipDetailNew detail = currentControl.GetComponent<UIShipDetailNew>();
            UIFittingEquipmentNew fitting = currentControl.GetComponent<UIFittingEquipmentNew>();
            // The older fitting screen (UIFittingEquipment) has neither; EquipAt refreshes it.
            if (fitting != null)
            {
                detail.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
                    type, item.id);
                fitting.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
                fitting.Refresh();
            }

            if (onEquipmentFitted != null)
                onEquipmentFitted();
        }
        else
        {
            MessageDialog(Language.Get("Notice"), Language.Get("NO_CPU_TO_FIT_WEAPON"), "OnOK");
        }
    }

    /// <summary>
    /// OnEquipPart uses this check. It applies the same lookups and forShip test as
    /// CheckEquipmentForShipType and fills powerConsumption only when the part fits, using cpu for
    /// the ordinary kinds.
    /// </summary>
    bool CanPartFitToShipType(int type, int eqId, int shipType, ref int powerConsumption)
    {
        bool canFit = false;

        switch (type)
        {
            case (int)GameDefines.EquipmentType.DefendMatrix:
                DefendMatrix defendMatrix = DataManager.Instance.GetDefendMatrix(eqId);
                if (defendMatrix.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = defendMatrix.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ExtraArmor:
                ExtraArmor extraArmor = DataManager.Instance.GetExtraArmor(eqId);
                if (extraArmor.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = extraArmor.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ExtendedCapacitor:
                ExtendedCapacitor extendedCapacitor = DataManager.Instance.GetExtendedCapacitor(eqId);
                if (extendedCapacitor.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = extendedCapacitor.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ExtendedCargo:
                ExtendedCargo extendedCargo = DataManager.Instance.GetExtendedCargo(eqId);
                if (extendedCargo.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = extendedCargo.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.Scanner:
                Scanner scanner = DataManager.Instance.GetScanner(eqId);
                if (scanner.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = scanner.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ActiveAfterburner:
                AfterBurner afterBurner = DataManager.Instance.GetAfterBurner(eqId);
                if (afterBurner.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = afterBurner.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.ActiveAmplifier:
                Amplifier amplifier = DataManager.Instance.GetAmplifier(eqId);
                if (amplifier.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = amplifier.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.Missile:
            case (int)GameDefines.EquipmentType.Laser:
                Weapon weapon = DataManager.Instance.GetWeapon(eqId);
                if (weapon.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = weapon.powerConsumption;
                }
                break;

            case (int)GameDefines.EquipmentType.Reactor:
            case (int)GameDefines.EquipmentType.Computer:
            case (int)GameDefines.EquipmentType.Engine:
            case (int)GameDefines.EquipmentType.RadiationShield:
            case (int)GameDefines.EquipmentType.Armor:
            case (int)GameDefines.EquipmentType.KineticShield:
            case (int)GameDefines.EquipmentType.FighterRobotCommand:
            case (int)GameDefines.EquipmentType.MiningRobotCommand:
            case (int)GameDefines.EquipmentType.MiningHold:
            case (int)GameDefines.EquipmentType.CargoHold:
            case (int)GameDefines.EquipmentType.Thruster:
            case (int)GameDefines.EquipmentType.Hull:
                Equipment eq = DataManager.Instance.GetEquipment(type, eqId);
                if (eq.forShip[shipType])
                {
                    canFit = true;
                    powerConsumption = eq.cpu;
                }
                break;

        }
        return canFit;
    }

    /// <summary>
    /// Removes at most one entry per list: the first one whose fitted flag is set. Breaking right
    /// after RemoveAt also keeps the loop from stepping over the element that shifts into position
    /// i.
    /// </summary>
    void RemoveFittedEquipmentHelper(ArrayList _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            ItemBought bought = (ItemBought)_list[i];
            if (bought.fitted)
            {
                _list.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Runs the helper over the nine special-kind lists only; the ordinary-kind lists in equipments
    /// are not touched.
    /// </summary>
    void RemoveFittedEquipments()
    {
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.defendMatrices);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.extraArmors);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.extendedCapacitors);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.extendedCargos);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.scanners);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.afterBurners);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.amplifiers);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.missiles);
        RemoveFittedEquipmentHelper(SavedDataManager.Instance.lasers);
    }

    /// <summary>
    /// Puts the owned crew member keyed by newCrewId into the current slot; the crew table is keyed
    /// by crew id, not by position. The previous occupant is marked unfitted, and its record is
    /// rebuilt first if the table has none. If power goes negative afterwards, the new crew stays
    /// and the part in the same slot is unfitted instead, with a message naming both.
    /// </summary>
    void OnEquipCrew(int newCrewId)
    {
        loadScene.PlaySfx(0);
        Debug.Log("OnEquipCrew");
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        int prevCrew = s.crew[currentFittingSlot];
        ItemBought bought = (ItemBought)SavedDataManager.Instance.crew[newCrewId];
        bought.fitted = true;
        // A negative slot value means no crew; -1 is what the unequip code writes.
        if(prevCrew >= 0)
        {
            ItemBought prev = (ItemBought)SavedDataManager.Instance.crew[prevCrew];
            if(prev == null)
            {
                prev = new ItemBought(prevCrew, (int)GameDefines.EquipmentType.Crew, 1, false, false, 0, 0, null, -1, -1, 1);
                SavedDataManager.Instance.crew[prevCrew] = prev;
            }
            prev.fitted = false;
        }
        s.crew[currentFittingSlot] = bought.id;
        s.Recalculate();
        
        // Example: powerFree 3 before the change and a crew member costing 5 leave -2, so the
        // slot's part is removed to make room.
        if (s.powerFree < 0)
        {
            Crew currentBuying = DataManager.Instance.GetCrew(newCrewId);
            // The part's name is captured before unfitting, because SetCurrentEquipmentToUnfitted
            // blanks the slot to id -1.
            string prevEquipmentName = DataManager.Instance.GetFacilityName(s.facilityId[currentFittingSlot], s.facilityType[currentFittingSlot]);
            ItemBought currentFittingEquipment = SavedDataManager.Instance.GetPositionEquipment(currentShipInstanceId, currentFittingSlot);
            if (currentFittingEquipment != null)
            {
                // Sets currentFittingEquipmentIndex through the ref argument, as
                // SetCurrentEquipmentToUnfitted requires.
                ItemBought position = SavedDataManager.Instance.GetEquipmentByUniqueId(currentFittingEquipment.type, currentFittingEquipment.uniqueId, ref currentFittingEquipmentIndex);
                if (position != null)
                {
                    SetCurrentEquipmentToUnfitted();
                }
            }            
            MessageDialog(Language.Get("Notice"), string.Format(Language.Get("NO_CPU_TO_FIT_CREW"), currentBuying.name) +
                string.Format(Language.Get("X_IS_REMOVED"), prevEquipmentName), "OnOK");
        }
        else
        {
            // Expects the current panel to carry both UIShipDetailNew and UIFittingEquipmentNew;
            // either missing throws here.
            UIShipDetailNew detail = currentControl.GetComponent<UIShipDetailNew>();
            detail.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
                s.facilityType[currentFittingSlot], s.facilityId[currentFittingSlot]);

            UIFittingEquipmentNew fitting = currentControl.GetComponent<UIFittingEquipmentNew>();
            fitting.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
            fitting.Refresh();

            BroadcastMessage("OnEvent", "OnEquipCrew");
        }
    }

    /// <summary>
    /// Frees the crew member in the current slot: it writes a fresh unfitted record under the
    /// crew's id and clears the slot. If that leaves powerFree below zero and forceRemove is 0 or
    /// less, the crew is put back and a message explains why. With forceRemove 1, the removal
    /// stands even at negative power. An empty slot does nothing.
    /// </summary>
    void OnUnequipCrew(int forceRemove = 0)
    {
        Debug.Log(string.Format("OnUnequipCrew slot:{0}", currentFittingSlot));

        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        if (s.crew[currentFittingSlot] >= 0)
        {
            // The crew definition is fetched while the slot still holds its id, because the slot
            // is cleared two steps later.
            Crew crew = DataManager.Instance.GetCrew(s.crew[currentFittingSlot]);
            ItemBought bought = new ItemBought(crew.id, (int)GameDefines.EquipmentType.Crew, 1, false, false, 0, 0, null, -1, -1, 1);
            SavedDataManager.Instance.crew[crew.id] = bought; // Optimized code to use a key-pair value.
            s.crew[currentFittingSlot] = -1;
            s.Recalculate();

            if (s.powerFree < 0 && forceRemove <= 0)
            {
                // Marks the new record fitted, so the table matches the restored slot.
                bought.fitted = true;
                s.crew[currentFittingSlot] = crew.id;
                s.Recalculate();
                MessageDialog(Language.Get("Notice"), string.Format(Language.Get("UNEQUIPPED_FAILED1"), crew.name) +
                    string.Format(Language.Get("UNEQUIPPED_FAILED2"), crew.name), "OnOK");
            }
            else
            {
                // Reopening the fitting panel redraws the slot without the crew member.
                OnFitting();
            }
        }
    }

    /// <summary>
    /// Unfits whatever item is recorded at the current ship and slot. If nothing is recorded there,
    /// nothing changes, including the slot arrays. The ref lookup sets currentFittingEquipmentIndex
    /// for SetCurrentEquipmentToUnfitted, which blanks the slot and recalculates.
    /// </summary>
    void UnEquipFacilityHelper()
    {
        Debug.Log(string.Format("UnEquipFacilityHelper {0} {1}", currentShipInstanceId, currentFittingSlot));
        ItemBought currentFittingEquipment = SavedDataManager.Instance.GetPositionEquipment(currentShipInstanceId, currentFittingSlot);

        if (currentFittingEquipment != null)
        {
            Debug.Log(string.Format("item {0} found", currentFittingEquipment.id));
            // If the unique id is not found in its list, the slot arrays stay as they are, but the
            // position record below is still cleared.
            ItemBought item = SavedDataManager.Instance.GetEquipmentByUniqueId(currentFittingEquipment.type, currentFittingEquipment.uniqueId, ref currentFittingEquipmentIndex);
            if (item != null)
            {
                // Unfit current equipment.
                SetCurrentEquipmentToUnfitted();                      
            }

            // (Db optimization) Updates the unfitted equipment data to the db directly.
            currentFittingEquipment.fitted = false;
            currentFittingEquipment.shipInstanceId = -1;
            currentFittingEquipment.shipSlot = -1;
        }
    }

    /// <summary>
    /// Unfits the current slot, recalculates, notifies listeners, then reopens the fitting panel so
    /// it redraws the empty slot.
    /// </summary>
    void OnUnequipFacility()
    {
        Debug.Log("OnUnequipFacility");
        loadScene.PlaySfx(0);
        UnEquipFacilityHelper();
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];

        // A second Recalculate also covers the case where the helper found nothing to unfit.
        s.Recalculate();

        if (onEquipmentFitted != null)
            onEquipmentFitted();

        OnFitting();
    }

    /*
     * The following section contains methods that displays a list of inventory parts.
     */
    void OnOutsideParts()
    {
        // Each of the six list openers here loads the same warehouse panel and differs only in its
        // callback name. The callback chooses the kind, and whether the list is the warehouse one.
        if (!asyncLoading)
        {
            asyncLoading = true;
            topButtonBar.SetActiveRecursively(false);
            if (bottomBar)
            {
                bottomBar.SetActiveRecursively(false);
            }
            StartCoroutine(LoadAsync("UI/Widgets/Panel WarehouseEquipment", true, "OnOutsidePartsLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnOutsidePartsLoaded()
    {
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        // The second argument is false for the outside lists and true for the warehouse lists;
        // that flag is the only difference between each outside and warehouse pair.
        ctrl.Load(FittingType.Part, false, -1);
        // Only outside the starport is the back button sent to OnWarehouseClose, which also
        // restores the top button bar.
        if (isOutsideStarport)
        {
            ctrl.btnBack.functionName = "OnWarehouseClose";
        }
    }

    void OnWarehouseParts()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            topButtonBar.SetActiveRecursively(false);
            if (bottomBar)
            {
                bottomBar.SetActiveRecursively(false);
            }
            StartCoroutine(LoadAsync("UI/Widgets/Panel WarehouseEquipment", true, "OnWarehousePartsLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnWarehousePartsLoaded()
    {
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        // Warehouse parts list: the same panel as OnOutsidePartsLoaded, loaded with true.
        ctrl.Load(FittingType.Part, true, -1);
        if (isOutsideStarport)
        {
            ctrl.btnBack.functionName = "OnWarehouseClose";
        }
    }

    void OnOutsideWeapons()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            topButtonBar.SetActiveRecursively(false);
            if (bottomBar)
            {
                bottomBar.SetActiveRecursively(false);
            }
            StartCoroutine(LoadAsync("UI/Widgets/Panel WarehouseEquipment", true, "OnOutsideWeaponsLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnOutsideWeaponsLoaded()
    {
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        // Outside weapons list, loaded with false.
        ctrl.Load(FittingType.Weapon, false, -1);
        if (isOutsideStarport)
        {
            ctrl.btnBack.functionName = "OnWarehouseClose";
        }
    }

    void OnWarehouseWeapons()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            topButtonBar.SetActiveRecursively(false);
            if (bottomBar)
            {
                bottomBar.SetActiveRecursively(false);
            }
            StartCoroutine(LoadAsync("UI/Widgets/Panel WarehouseEquipment", true, "OnWarehouseWeaponsLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnWarehouseWeaponsLoaded()
    {
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        // Warehouse weapons list, loaded with true.
        ctrl.Load(FittingType.Weapon, true, -1);
        if (isOutsideStarport)
        {
            ctrl.btnBack.functionName = "OnWarehouseClose";
        }
    }

    void OnOutsideSupports()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            Debug.Log("OnWarehouseWeapons");
            topButtonBar.SetActiveRecursively(false);
            if (bottomBar)
            {
                bottomBar.SetActiveRecursively(false);
            }
            StartCoroutine(LoadAsync("UI/Widgets/Panel WarehouseEquipment", true, "OnOutsideSupportsLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnOutsideSupportsLoaded()
    {
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        // Support kinds use FittingType.Special.
        ctrl.Load(FittingType.Special, false, -1);
        if (isOutsideStarport)
        {
            ctrl.btnBack.functionName = "OnWarehouseClose";
        }
    }

    void OnWarehouseSupports()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            Debug.Log("OnWarehouseWeapons");
            topButtonBar.SetActiveRecursively(false);
            if (bottomBar)
            {
                bottomBar.SetActiveRecursively(false);
            }
            StartCoroutine(LoadAsync("UI/Widgets/Panel WarehouseEquipment", true, "OnWarehouseSupportsLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnWarehouseSupportsLoaded()
    {
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        // Warehouse supports list, loaded with true.
        ctrl.Load(FittingType.Special, true, -1);
        if (isOutsideStarport)
        {
            ctrl.btnBack.functionName = "OnWarehouseClose";
        }
    }

    /// <summary>
    /// Reached from the not-enough-credit dialog. OnOKHelper runs first, then the credit shop is
    /// requested with RequireReceiver, which makes Unity log an error if no component on this
    /// object handles OnIAPCredit.
    /// </summary>
    void OnShopCredit()
    {
        OnOKHelper();
        SendMessage("OnIAPCredit", SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Spends slotCost credit to add 16 inventory slots of the kind given by _fittingType. Credit
    /// is checked before the kind is examined, so a kind other than Weapon, Special or Part passes
    /// the check and then charges nothing. Example: credit 10 with slotCost 10 passes, since only a
    /// smaller balance is refused.
    /// </summary>
    void OnBuySlot(int _fittingType)
    {
        if (SavedDataManager.Instance.myData.credit < DataManager.Instance.slotCost)
        {
            // Confirming this dialog calls OnShopCredit with parameter 0.
            ConfirmDialog(Language.Get("Info"), Language.Get("Not enough credit"), "OnShopCredit", 0, "OnCancel");
            return;
        }

        FittingType fittingType = (FittingType)_fittingType;
        switch (fittingType)
        {
            case FittingType.Weapon:
                SavedDataManager.Instance.myData.credit -= DataManager.Instance.slotCost;
                SavedDataManager.Instance.myData.weaponSlot += 16;
                // Listeners hear of the purchase before the message is shown.
                if (onSlotBought != null)
                {
                    onSlotBought();
                }
                MessageDialog(Language.Get("Info"), Language.Get("You have unlocked 16 weapon slots."), "OnOK");
                break;

            case FittingType.Special:
                SavedDataManager.Instance.myData.credit -= DataManager.Instance.slotCost;
                SavedDataManager.Instance.myData.supportSlot += 16;
                if (onSlotBought != null)
                {
                    onSlotBought();
                }
                MessageDialog(Language.Get("Info"), Language.Get("You have unlocked 16 support slots."), "OnOK");
                break;

            case FittingType.Part:
                SavedDataManager.Instance.myData.credit -= DataManager.Instance.slotCost;
                SavedDataManager.Instance.myData.partSlot += 16;
                if (onSlotBought != null)
                {
                    onSlotBought();
                }
                MessageDialog(Language.Get("Info"), Language.Get("You have unlocked 16 part slots."), "OnOK");
                break;
        }
    }

    /// <summary>
    /// The slot openers from here on set asyncLoading, hide the top bar and open the equipment
    /// panel. Each Loaded callback then shows the current slot's ship detail and the list for its
    /// kind.
    /// </summary>
    void OnFittingLaser()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            // Relies on the top bar that Start or OnFittingLoaded found.
            topBar.SetActiveRecursively(false);
            Debug.Log("OnFittingLaser");
            currentFittingType = 1;
            StartCoroutine(LoadAsync("UI/Widgets/Panel FittingEquipment", true, "OnFittingLaserLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnFittingLaserLoaded()
    {
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        UIShipDetailNew ctrl = currentControl.GetComponent<UIShipDetailNew>();
        // The slot's current type and id are passed, so the detail compares against the part now
        // fitted.
        ctrl.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
            s.facilityType[currentFittingSlot], s.facilityId[currentFittingSlot]);

        UIFittingEquipmentNew ctrl2 = currentControl.GetComponent<UIFittingEquipmentNew>();
        // SetFittingType, SetCurrentShip and Load run in this order, so the list loads with its
        // kind and slot already set.
        ctrl2.SetFittingType(FittingType.Laser);
        ctrl2.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        ctrl2.Load(FittingType.Laser, true, -1);
        if (isOutsideStarport)
        {
            ctrl2.btnBuy.GetComponent<UIButton>().isEnabled = false;
            ctrl2.btnBuy.SetActiveRecursively(false);
        }

        // Notifies the tutorial system.
        BroadcastMessage("OnEvent", "OnFittingLaser");
    }

    /// <summary>
    /// Unlike the laser opener, this one plays no sound.
    /// </summary>
    void OnFittingMissile()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            topBar.SetActiveRecursively(false);
            currentFittingType = 1;
            StartCoroutine(LoadAsync("UI/Widgets/Panel FittingEquipment", true, "OnFittingMissileLoaded", true));
        }
    }

    /// <summary>
    /// Missile list: the same steps as OnFittingLaserLoaded, with FittingType.Missile.
    /// </summary>
    void OnFittingMissileLoaded()
    {
        UIShipDetailNew ctrl = currentControl.GetComponent<UIShipDetailNew>();
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ctrl.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
            s.facilityType[currentFittingSlot], s.facilityId[currentFittingSlot]);

        UIFittingEquipmentNew ctrl2 = currentControl.GetComponent<UIFittingEquipmentNew>();
        ctrl2.SetFittingType(FittingType.Missile);
        ctrl2.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        ctrl2.Load(FittingType.Missile, true, -1);
        if (isOutsideStarport)
        {
            ctrl2.btnBuy.GetComponent<UIButton>().isEnabled = false;
            ctrl2.btnBuy.SetActiveRecursively(false);
        }

        // Notifies the tutorial system.
        BroadcastMessage("OnEvent", "OnFittingMissile");
    }

    /// <summary>
    /// Also plays no sound, like the missile opener.
    /// </summary>
    void OnFittingSpecial()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            topBar.SetActiveRecursively(false);
            Debug.Log("OnFittingSpecial");
            currentFittingType = 1;
            StartCoroutine(LoadAsync("UI/Widgets/Panel FittingEquipment", true, "OnFittingSpecialLoaded", true));
        }
    }

    void OnFittingSpecialLoaded()
    {
        // Support list: the same steps, with FittingType.Special.
        UIShipDetailNew ctrl = currentControl.GetComponent<UIShipDetailNew>();
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ctrl.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
            s.facilityType[currentFittingSlot], s.facilityId[currentFittingSlot]);

        UIFittingEquipmentNew ctrl2 = currentControl.GetComponent<UIFittingEquipmentNew>();
        ctrl2.SetFittingType(FittingType.Special);
        ctrl2.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        ctrl2.Load(FittingType.Special, true, -1);
        if (isOutsideStarport)
        {
            ctrl2.btnBuy.GetComponent<UIButton>().isEnabled = false;
            ctrl2.btnBuy.SetActiveRecursively(false);
        }

        // Notifies the tutorial system.
        BroadcastMessage("OnEvent", "OnFittingSpecial");
    }

    /// <summary>
    /// Unlike the other openers, this one takes the slot as an argument and stores it in
    /// currentFittingSlot before loading, so the crew list and OnRecruitCrewNEquip go back to the
    /// same slot.
    /// </summary>
    void OnFittingCrew(int crewSlot)
    {
        if (!asyncLoading)
        {
            loadScene.PlaySfx(0);
            asyncLoading = true;
            topBar.SetActiveRecursively(false);
            currentFittingSlot = crewSlot;
            currentFittingType = 1;
            StartCoroutine(LoadAsync("UI/Widgets/Panel FittingCrew", true, "OnFittingCrewLoaded", false));
        }
    }

    /// <summary>
    /// Only shows a notice; no data changes.
    /// </summary>
    void OnEquipLaserNotAllowed(int _uniqueId)
    {
        MessageDialog(Language.Get("Notice"), Language.Get("EQUIP_LASER_NOT_ALLOWED"), "OnOK");
    }

    /// <summary>
    /// Missile version of the notice above; no data changes.
    /// </summary>
    void OnEquipMissileNotAllowed(int _uniqueId)
    {
        MessageDialog(Language.Get("Notice"), Language.Get("EQUIP_MISSILE_NOT_ALLOWED"), "OnOK");
    }

    /// <summary>
    /// Crew list: the same steps as the other slot lists, with FittingType.Crew.
    /// </summary>
    void OnFittingCrewLoaded()
    {
        UIShipDetailNew ctrl = currentControl.GetComponent<UIShipDetailNew>();
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ctrl.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
            s.facilityType[currentFittingSlot], s.facilityId[currentFittingSlot]);

        UIFittingEquipmentNew ctrl2 = currentControl.GetComponent<UIFittingEquipmentNew>();
        ctrl2.SetFittingType(FittingType.Crew);
        ctrl2.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        ctrl2.Load(FittingType.Crew, true, -1);
        if (isOutsideStarport)
        {
            ctrl2.btnBuy.GetComponent<UIButton>().isEnabled = false;
            ctrl2.btnBuy.SetActiveRecursively(false);
        }

        // Notifies the tutorial system.
        BroadcastMessage("OnEvent", "OnFittingCrew");
    }

    /// <summary>
    /// Path for the older fitting panel. It selects and highlights the slot through
    /// UIFittingEquipment and UIFitting, where OnFittingDisplayEquipment uses the New components.
    /// </summary>
    void OnFittingDisplayWeapon(int weaponSlot)
    {
        // Notifies the tutorial system.
        BroadcastMessage("OnEvent", "OnFittingDisplayWeapon");

        // The slot is stored before the panel is told, so later equip taps act on this slot.
        currentFittingSlot = weaponSlot;
        currentFittingType = 1;
        UIFittingEquipment ctrl = currentControl.GetComponent<UIFittingEquipment>();
        ctrl.SetShipSlot(currentShipInstanceId, currentFittingSlot);

        UIFitting ctrl2 = currentControl.GetComponent<UIFitting>();
        ctrl2.fittingMap.HighlightSlot(currentFittingSlot);
        loadScene.PlaySfx(0);
    }

    /// <summary>
    /// Selects a part slot on the fitting panel and highlights it on the map.
    /// </summary>
    void OnFittingDisplayEquipment(int equipmentSlot)
    {
        Debug.Log(string.Format("OnFittingDisplayEquipment {0}", equipmentSlot));
        currentFittingSlot = equipmentSlot;
        Debug.Log(currentFittingSlot);
        currentFittingType = 1;
        UIFittingEquipmentNew ctrl = currentControl.GetComponent<UIFittingEquipmentNew>();
        ctrl.SetFittingType(FittingType.Part);
        ctrl.SetShipSlot(currentShipInstanceId, currentFittingSlot);

        UIFittingNew ctrl2 = currentControl.GetComponent<UIFittingNew>();
        ctrl2.fittingMap.HighlightSlot(currentFittingSlot);

        // Only the first tap on each controller object raises this tutorial event; the flag lives
        // in this object, not in saved data.
        if (!tapFittingDisplayEquipmentForTheFirstTime)
        {
            tapFittingDisplayEquipmentForTheFirstTime = true;
            BroadcastMessage("OnEvent", "OnFittingDisplayEquipmentForTheFirstTime");
        }

        loadScene.PlaySfx(0);
    }

    /// <summary>
    /// Both flags start false with each new controller object.
    /// </summary>
    bool tapFittingDisplayEquipmentForTheFirstTime;
    bool tapFittingEquipmentForTheFirstTime;

    void OnFittingEquipment()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            topBar.SetActiveRecursively(false);
            currentFittingType = 1;
            StartCoroutine(LoadAsync("UI/Widgets/Panel FittingEquipment", true, "OnFittingEquipmentLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    /// <summary>
    /// Part list: the same steps as the other slot lists, with FittingType.Part, plus a one-time
    /// tutorial event.
    /// </summary>
    void OnFittingEquipmentLoaded()
    {
        UIShipDetailNew ctrl = currentControl.GetComponent<UIShipDetailNew>();
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        ctrl.LoadShipDetailForNewEquipment(currentShipInstanceId, currentFittingSlot,
            s.facilityType[currentFittingSlot], s.facilityId[currentFittingSlot]);

        UIFittingEquipmentNew ctrl2 = currentControl.GetComponent<UIFittingEquipmentNew>();
        ctrl2.SetFittingType(FittingType.Part);
        ctrl2.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        ctrl2.Load(FittingType.Part, true, -1);
        if (isOutsideStarport)
        {
            ctrl2.btnBuy.GetComponent<UIButton>().isEnabled = false;
            ctrl2.btnBuy.SetActiveRecursively(false);
        }

        if (!tapFittingEquipmentForTheFirstTime)
        {
            tapFittingEquipmentForTheFirstTime = true;
            BroadcastMessage("OnEvent", "OnFittingEquipmentForTheFirstTime");
        }
    }

    /// <summary>
    /// Saves the unlock flag to PlayerPrefs, calls the LoadScene link method, then opens the fleet
    /// panel one second later through Invoke. Unlike OnFleetNInventory, it neither checks nor sets
    /// asyncLoading, and it passes an empty callback name.
    /// </summary>
    void OnUnlockShipFleetNInventory()
    {
        PlayerPrefs.SetInt("Unlock 3rd Ship", 1);
        // This local variable, fetched from the same object, hides the loadScene field.
        LoadScene loadScene = GetComponent<LoadScene>();
        loadScene.LinkToFacebook();
        // Invoke finds the method by its name string, so renaming OnUnlockShipFleetNInventoryDelay
        // breaks the delayed call.
        Invoke("OnUnlockShipFleetNInventoryDelay", 1f);
    }

    void OnUnlockShipFleetNInventoryDelay()
    {
        StartCoroutine(LoadAsync("UI/Widgets/Panel FleetNInventory_New", true, string.Empty, true));
    }

    /// <summary>
    /// Raises onFleetNInventoryDialogOn before loading. Each of the three close handlers below
    /// raises the matching Off event.
    /// </summary>
    void OnFleetNInventory()
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            if (onFleetNInventoryDialogOn != null)
                onFleetNInventoryDialogOn();
            StartCoroutine(LoadAsync("UI/Widgets/Panel FleetNInventory_New", true, "OnFleetNInventoryLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    /// <summary>
    /// Empty completion target named in the LoadAsync call above.
    /// </summary>
    void OnFleetNInventoryLoaded()
    {

    }

    /// <summary>
    /// Destroys the current panel through a coroutine and, unlike the two close handlers that
    /// follow, restores no bar.
    /// </summary>
    void OnFleetNInventoryClose()
    {
        loadScene.PlaySfx(1);
        StartCoroutine(DestroyCurrentControl());

        if (onFleetNInventoryDialogOff != null)
            onFleetNInventoryDialogOff();
    }

    /// <summary>
    /// Restores the top button bar that the list openers hid.
    /// </summary>
    void OnWarehouseClose()
    {
        topButtonBar.SetActiveRecursively(true);
        loadScene.PlaySfx(1);
        StartCoroutine(DestroyCurrentControl());
        if (onFleetNInventoryDialogOff != null)
            onFleetNInventoryDialogOff();
    }

    /// <summary>
    /// Restores the top bar that OnFittingLoaded and the slot openers hid.
    /// </summary>
    void OnShipDetailClose()
    {
        topBar.SetActiveRecursively(true);
        loadScene.PlaySfx(1);
        StartCoroutine(DestroyCurrentControl());
        if (onFleetNInventoryDialogOff != null)
            onFleetNInventoryDialogOff();
    }

    /// <summary>
    /// Expects SavedDataManager.recyclePrice and itemNameToBeRecycled to be set already, as
    /// RecycleAt does, because the confirmed step only reads them.
    /// </summary>
    void OnRecyclePart(int _uniqueIdNType)
    {
        ConfirmDialog(Language.Get("Confirmation"), Language.Get("CONFIRM_RECYCLE_IT"), "OnRecyclePartConfirmed", _uniqueIdNType, "OnCancel");
    }

    /// <summary>
    /// Removes the item from its owned list and from the display list, pays the stored recyclePrice
    /// and reports it. The packed value splits as type = value / 1000 and uniqueId = value % 1000,
    /// so 7012 gives type 7 and unique id 12.
    /// </summary>
    void OnRecyclePartConfirmed(int _uniqueIdNType)
    {
        int type = _uniqueIdNType / 1000;
        int uniqueId = _uniqueIdNType % 1000;

        SavedDataManager.Instance.RemoveEquipmentFromList(type, uniqueId);
        SavedDataManager.Instance.ClearEquipmentFromDisplayList(type, uniqueId);
        // The payout is whatever price was stored before the dialog opened; it is not looked up
        // again here.
        SavedDataManager.Instance.myData.money += SavedDataManager.Instance.recyclePrice;

        MessageDialog(Language.Get("Notice"), string.Format(Language.Get("RECYCLED_RETURN"), SavedDataManager.Instance.itemNameToBeRecycled, SavedDataManager.Instance.recyclePrice), "OnOK");

        // Refresh to remove the recycled parts from the list: the fitting list, else an older
        // sell screen's page.
        UIFittingEquipmentNew ctrl = currentControl == null ? null : currentControl.GetComponent<UIFittingEquipmentNew>();
        if (ctrl != null)
            ctrl.Refresh();
        else
            RefreshOlderSellScreens(type);
    }

    /*
     * The shop: what the starport sells of a kind. Opened from a fitting list it buys and fits to
     * the current slot; opened from the inventory it only buys. Its back button returns there.
     */
    SelectFunction shopFunction;
    /// <summary>
    /// shopFunction, shopBuyNEquip and shopBack hold the arguments of OpenShop until OnShopLoaded
    /// runs after the asynchronous load.
    /// </summary>
    bool shopBuyNEquip;
    string shopBack;

    /// <summary>
    /// Ignored while another load is running, so a second tap cannot replace the stored arguments
    /// mid-load.
    /// </summary>
    void OpenShop(SelectFunction _function, bool _buyNEquip, string _back)
    {
        if (!asyncLoading)
        {
            asyncLoading = true;
            shopFunction = _function;
            shopBuyNEquip = _buyNEquip;
            shopBack = _back;
            StartCoroutine(LoadAsync("UI/Widgets/Panel SelectEquipment", true, "OnShopLoaded", true));
            loadScene.PlaySfx(0);
        }
    }

    void OnShopLoaded()
    {
        UISelectEquipment ctrl = currentControl.GetComponent<UISelectEquipment>();
        ctrl.buyNEquip = shopBuyNEquip;
        // Buy-and-equip shops load with the second argument false, inventory shops with true.
        ctrl.Load(shopFunction, !shopBuyNEquip);
        ctrl.backBtn.functionName = shopBack;
        // The back button passes the current slot, which OnFittingCrew uses to reopen the same
        // crew slot.
        ctrl.backBtn.commandParam = currentFittingSlot;
    }

    /// <summary>
    /// The five fitting-list shops buy and fit, then return to the list for their kind. The three
    /// inventory shops only buy, and return to the warehouse list.
    /// </summary>
    void OnFittingBuyMissile() { OpenShop(SelectFunction.BuyMissile, true, "OnFittingMissile"); }
    void OnFittingBuyLaser() { OpenShop(SelectFunction.BuyLaser, true, "OnFittingLaser"); }
    void OnFittingBuySpecial() { OpenShop(SelectFunction.BuySpecial, true, "OnFittingSpecial"); }
    void OnFittingBuyPart() { OpenShop(SelectFunction.BuyPart, true, "OnFittingEquipment"); }
    void OnFittingRecruit() { OpenShop(SelectFunction.Recruit, true, "OnFittingCrew"); }
    void OnShopWeapons() { OpenShop(SelectFunction.BuyWeapon, false, "OnWarehouseWeapons"); }
    void OnShopSupports() { OpenShop(SelectFunction.BuySpecial, false, "OnWarehouseSupports"); }
    void OnShopParts() { OpenShop(SelectFunction.BuyPart, false, "OnWarehouseParts"); }

    // The older shop screen sends the bare weapon id.
    void OnConfirmMissileBuyNEquip(int itemId) { OnConfirmEquipmentBuyNEquip((int)GameDefines.EquipmentType.Missile * 1000 + itemId); }
    /// <summary>
    /// Example: laser id 4 becomes Laser * 1000 + 4 before validation, and
    /// OnConfirmEquipmentBuyNEquip splits it back into type and id.
    /// </summary>
    void OnConfirmLaserBuyNEquip(int itemId) { OnConfirmEquipmentBuyNEquip((int)GameDefines.EquipmentType.Laser * 1000 + itemId); }

    /// <summary>
    /// Hires a crew member for the referral fee; the crew joins the inventory unfitted.
    /// </summary>
    bool RecruitCrew(int crewId)
    {
        // Example: money 500 with a referral fee of 500 hires the crew member and leaves 0; money
        // of 499 is refused and nothing changes.
        Crew crew = DataManager.Instance.GetCrew(crewId);
        if (SavedDataManager.Instance.myData.money < crew.referralFee)
        {
            MessageDialog(Language.Get("Info"), Language.Get("NOT_ENOUGH_MONEY"), "OnOK");
            return false;
        }
        SavedDataManager.Instance.myData.money -= crew.referralFee;
        // The new record replaces any entry already stored under crewId.
        SavedDataManager.Instance.crew[crewId] = new ItemBought(crewId, (int)GameDefines.EquipmentType.Crew, 1, false, false, 0, 0, null, -1, -1, 1);
        MessageDialog(Language.Get("Info"), string.Format(Language.Get("YOU_BOUGHT"), crew.name), "OnOK");
        return true;
    }

    /// <summary>
    /// After hiring from the inventory shop, reloads the recruit list in place.
    /// </summary>
    void OnRecruitCrew(int crewId)
    {
        if (RecruitCrew(crewId))
            currentControl.GetComponent<UISelectEquipment>().Load(SelectFunction.Recruit, false);
    }

    void OnRecruitCrewNEquip(int crewId)
    {
        // Back to the slot's crew list, where the new crew member waits to be put in.
        if (RecruitCrew(crewId))
            OnFittingCrew(currentFittingSlot);
    }

    /*
     * The older screens' taps. The sell pages of UISelectEquipment, UIWarehouse and the older
     * fitting screen (UIFittingEquipment) send an item's position in its owned list; recycling and
     * fitting go on by the item's unique id packed with its type (uniqueId + type * 1000).
     */
    void OnRecycleDefenseMatrix(int _index) { RecycleAt((int)GameDefines.EquipmentType.DefendMatrix, _index); }
    /// <summary>
    /// Each of these passes the type of its kind with the position it received.
    /// </summary>
    void OnRecycleExtraArmor(int _index) { RecycleAt((int)GameDefines.EquipmentType.ExtraArmor, _index); }
    void OnRecycleExtendedCapacitor(int _index) { RecycleAt((int)GameDefines.EquipmentType.ExtendedCapacitor, _index); }
    void OnRecycleExtendedCargo(int _index) { RecycleAt((int)GameDefines.EquipmentType.ExtendedCargo, _index); }
    void OnRecycleScanner(int _index) { RecycleAt((int)GameDefines.EquipmentType.Scanner, _index); }
    void OnRecycleAfterBurner(int _index) { RecycleAt((int)GameDefines.EquipmentType.ActiveAfterburner, _index); }
    void OnRecycleAmplifier(int _index) { RecycleAt((int)GameDefines.EquipmentType.ActiveAmplifier, _index); }
    void OnRecycleMissile(int _index) { RecycleAt((int)GameDefines.EquipmentType.Missile, _index); }
    void OnRecycleLaser(int _index) { RecycleAt((int)GameDefines.EquipmentType.Laser, _index); }
    // Types 21 to 32 come packed as position + type * 1000.
    void OnRecycleEquipment(int _indexNType) { RecycleAt(_indexNType / 1000, _indexNType % 1000); }

    /// <summary>
    /// Asks to recycle the _index-th item of a type for its recycle price, as the fitting list's
    /// Sell button does.
    /// </summary>
    void RecycleAt(int _type, int _index)
    {
        // Reads the item by list position, then passes its unique id to the confirm step, so the
        // removal targets that exact item.
        ItemBought item = SavedDataManager.Instance.GetEquipment(_type, _index);
        // Price and name are stored on SavedDataManager because the confirm dialog passes only one
        // int on to OnRecyclePartConfirmed.
        SavedDataManager.Instance.recyclePrice = RecyclePrice(_type, item.id);
        SavedDataManager.Instance.itemNameToBeRecycled = DataManager.Instance.GetFacilityName(item.id, _type);
        // Packs the value as uniqueId + type * 1000, the form OnRecyclePartConfirmed splits.
        OnRecyclePart(item.uniqueId + _type * 1000);
    }

    /// <summary>
    /// Maps raw type numbers to the definition table that holds recyclePrice: 3 to 9 each have
    /// their own table, 10 and 11 share the weapon table, and every other number goes to the
    /// ordinary equipment table.
    /// </summary>
    static int RecyclePrice(int _type, int _id)
    {
        switch (_type)
        {
            case 3: return DataManager.Instance.GetDefendMatrix(_id).recyclePrice;
            case 4: return DataManager.Instance.GetExtraArmor(_id).recyclePrice;
            case 5: return DataManager.Instance.GetExtendedCapacitor(_id).recyclePrice;
            case 6: return DataManager.Instance.GetExtendedCargo(_id).recyclePrice;
            case 7: return DataManager.Instance.GetScanner(_id).recyclePrice;
            case 8: return DataManager.Instance.GetAfterBurner(_id).recyclePrice;
            case 9: return DataManager.Instance.GetAmplifier(_id).recyclePrice;
            case 10:
            case 11: return DataManager.Instance.GetWeapon(_id).recyclePrice;
            default: return DataManager.Instance.GetEquipment(_type, _id).recyclePrice;
        }
    }

    /// <summary>
    /// Redraws an older sell screen that is open, so its positions match the lists again.
    /// </summary>
    void RefreshOlderSellScreens(int _type)
    {
        // FindObjectOfType returns one active object of the type, or null, so only an older sell
        // screen that is open gets redrawn.
        UISelectEquipment shop = (UISelectEquipment)FindObjectOfType(typeof(UISelectEquipment));
        if (shop != null)
            shop.Load(shop.function);
        UIWarehouse warehouse = (UIWarehouse)FindObjectOfType(typeof(UIWarehouse));
        // The warehouse's categories count missile 0, laser 1, then the parts (types 3 to 9) from 2.
        if (warehouse != null)
        {
            // Weapon types are sent as offsets from Missile; other types are sent as type - 1.
            if (_type >= (int)GameDefines.EquipmentType.Missile)
                warehouse.SendMessage("OnFilterWeapon", _type - (int)GameDefines.EquipmentType.Missile);
            else
                warehouse.SendMessage("OnFilterEquipment", _type - 1);
        }
    }

    /// <summary>
    /// The older fitting screen sends a list position; each wrapper adds the type of its kind.
    /// </summary>
    void OnEquipDefenseMatrix(int _index) { EquipAt((int)GameDefines.EquipmentType.DefendMatrix, _index); }
    void OnEquipExtraArmor(int _index) { EquipAt((int)GameDefines.EquipmentType.ExtraArmor, _index); }
    void OnEquipExtendedCapacitor(int _index) { EquipAt((int)GameDefines.EquipmentType.ExtendedCapacitor, _index); }
    void OnEquipExtendedCargo(int _index) { EquipAt((int)GameDefines.EquipmentType.ExtendedCargo, _index); }
    void OnEquipScanner(int _index) { EquipAt((int)GameDefines.EquipmentType.Scanner, _index); }
    void OnEquipAfterBurner(int _index) { EquipAt((int)GameDefines.EquipmentType.ActiveAfterburner, _index); }
    void OnEquipAmplifier(int _index) { EquipAt((int)GameDefines.EquipmentType.ActiveAmplifier, _index); }
    void OnEquipMissile(int _index) { EquipAt((int)GameDefines.EquipmentType.Missile, _index); }
    void OnEquipLaser(int _index) { EquipAt((int)GameDefines.EquipmentType.Laser, _index); }

    /// <summary>
    /// Fits the _index-th item of a type to the current slot; the older fitting screen then marks
    /// it fitted and shows the slot anew.
    /// </summary>
    void EquipAt(int _type, int _index)
    {
        // The older screen sends a position, but OnEquipPart needs the packed unique id, so the
        // item is fetched first.
        ItemBought item = SavedDataManager.Instance.GetEquipment(_type, _index);
        OnEquipPart(item.uniqueId + _type * 1000);
        UIFittingEquipment ctrl = currentControl.GetComponent<UIFittingEquipment>();
        // item.fitted is true here only if the fit went through or the item was already fitted, so
        // a refused fit leaves the older screen as it was.
        if (ctrl != null && item.fitted)
        {
            ctrl.RecomputeItemIndex(_index);
            ctrl.SetShipSlot(currentShipInstanceId, currentFittingSlot);
        }
    }

    /// <summary>
    /// The older fitting screen's add button on a weapon slot lists the weapons in that screen.
    /// </summary>
    void OnFittingWeapon(int _slot)
    {
        // The slot is stored first, so SetCurrentShip and later equip taps use it.
        currentFittingSlot = _slot;
        UIFittingEquipment ctrl = currentControl.GetComponent<UIFittingEquipment>();
        ctrl.SetFittingType(FittingType.Weapon);
        ctrl.SetCurrentShip(currentShipInstanceId, currentFittingSlot);
        ctrl.Load(FittingType.Weapon);
        loadScene.PlaySfx(0);
    }

    /// <summary>
    /// A ship button's DETAIL (UIMyShip, UIMyWarehouseShip): the ship's fitting, by instance id.
    /// </summary>
    void OnShipDetail(string _instanceId)
    {
        // int.Parse throws FormatException for text that is not a whole number.
        OnFittingWithInstanceId(int.Parse(_instanceId));
    }

    /// <summary>
    /// DETAIL on a stored ship of the older swap screen (UISwapShip_old), which names the ship.
    /// </summary>
    void OnSwapShipDetail(string _name)
    {
        // Matches only ships outside the fleet. The first name match in the ships table's
        // enumeration order wins; with no match, nothing happens.
        foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
        {
            Ship ship = (Ship)de.Value;
            if (!ship.inFleet && ship.name == _name)
            {
                OnFittingWithInstanceId(ship.instanceId);
                return;
            }
        }
    }

    /// <summary>
    /// SWAP? on a stored ship of the older swap screen, which gives the ship's slot: the starport
    /// swaps that ship into the fleet (OnConfirmSwapShip).
    /// </summary>
    void OnConfirmSwap(string _slot)
    {
        // Same parsing rule as OnShipDetail; the slot must be a whole number.
        int slot = int.Parse(_slot);
        foreach (DictionaryEntry de in SavedDataManager.Instance.ships)
        {
            Ship ship = (Ship)de.Value;
            if (!ship.inFleet && ship.slot == slot)
            {
                // SendMessage without options requires a receiver, so Unity logs an error if no
                // component on this object handles OnConfirmSwapShip.
                SendMessage("OnConfirmSwapShip", ship.instanceId);
                return;
            }
        }
    }

    /// <summary>
    /// The older market list (UIMarketBuy) sends this for a good the port has none of.
    /// </summary>
    void OnMarketBuyZeroItem(int _itemId)
    {
        loadScene.PlaySfx(0);
        // Plays a sound and shows the localized out-of-stock text with the good's name; no data
        // changes.
        MessageDialog(Language.Get("Notice"), string.Format(Language.Get("OUT_OF_STOCK"), DataManager.Instance.GetItem(_itemId).name), "OnOK");
    }

    /// <summary>
    /// Reuses the golden-route panel if it is already open. Only when it is not current and no load
    /// is running does it start a load.
    /// </summary>
    void OnGoldenRoutes()
    {
        loadScene.PlaySfx(0);
        if (currentControl != null && currentControlName == "UI/Widgets/Panel GoldenRoute")
            OnGoldenRoutesLoaded();
        else if (!asyncLoading)
        {
            asyncLoading = true;
            StartCoroutine(LoadAsync("UI/Widgets/Panel GoldenRoute", true, "OnGoldenRoutesLoaded", true));
        }
    }

    void OnGoldenRoutesLoaded()
    {
        topBar.SetActiveRecursively(false);
    }

    /// <summary>
    /// Destroying the panel, restoring the top bar and raising onGoldenRouteOff undo what
    /// OnGoldenRoutes and its callback set up.
    /// </summary>
    void OnGoldenRoutesBack()
    {
        loadScene.PlaySfx(1);
        StartCoroutine(DestroyCurrentControl());
        topBar.SetActiveRecursively(true);
        if (onGoldenRouteOff != null)
            onGoldenRouteOff();
    }

    GameObject goldenRouteResult;

    /// <summary>
    /// Handler for UIMarket.onGoldenRouteFound, subscribed in OnEnable. It raises
    /// onGoldenRouteFound, creates the result panel under uiParent and fills its title from the
    /// item and from the route stored under _routeId. The panel stays in goldenRouteResult until
    /// OnGoldenRouteResultFinished destroys it.
    /// </summary>
    void OnGoldenRouteResult(int _routeId, int _itemId)
    {
        loadScene.PlaySfx(23);
        if (onGoldenRouteFound != null)
            onGoldenRouteFound();

        Item item = DataManager.Instance.GetItem(_itemId);
        GoldenTradeRoute route = (GoldenTradeRoute)SavedDataManager.Instance.goldenTradeRoutes[_routeId];
        goldenRouteResult = InstantiateObject("UI/Widgets/Panel GoldenRouteResult", uiParent, Vector3.zero, Vector3.zero, Vector3.one, false);
        // The localized title is a format string filled with the item name and the route's from
        // and to fields.
        goldenRouteResult.GetComponent<UIMessageBoxNew>().guiTitle.text = string.Format(Language.Get("Golden Route Found"),
                                                                                        item.name, route.from, route.to);
        GameObject uiCamera = GameObject.FindWithTag("uiCamera");
        if (uiCamera != null)
        {
            UICamera camera = uiCamera.GetComponent<UICamera>();
            if (camera != null)
            {
                // Multi-touch is turned on only when a camera tagged uiCamera with a UICamera
                // component exists; otherwise this step is skipped.
                camera.allowMultiTouch = true;
            }
        }
    }

    /// <summary>
    /// Clearing the field after Destroy means a repeated call skips the destroy but still raises
    /// onGoldenRouteFoundFinished.
    /// </summary>
    void OnGoldenRouteResultFinished()
    {
        if (goldenRouteResult != null)
        {
            Destroy(goldenRouteResult);
            goldenRouteResult = null;
        }
        if (onGoldenRouteFoundFinished != null)
            onGoldenRouteFoundFinished();
    }

    /// <summary>
    /// Strips every part and every crew member from the given ship. currentShipInstanceId stays set
    /// to that ship afterwards, and later handlers use it.
    /// </summary>
    void UnequipAllHelper(int _currentShipInstanceId)
    {
        currentShipInstanceId = _currentShipInstanceId;
        Ship s = (Ship)SavedDataManager.Instance.ships[currentShipInstanceId];
        // Loops over facilityId's length and indexes crew with the same i, so the crew array must
        // be at least as long.
        for (int i = 0; i < s.facilityId.Length; i++)
        {
            ItemBought currentFittingEquipment = SavedDataManager.Instance.GetPositionEquipment(currentShipInstanceId, i);
            if (currentFittingEquipment != null)
            {
                // The ref lookup sets currentFittingEquipmentIndex, which
                // SetCurrentEquipmentToUnfitted reads.
                ItemBought item = SavedDataManager.Instance.GetEquipmentByUniqueId(currentFittingEquipment.type, currentFittingEquipment.uniqueId, ref currentFittingEquipmentIndex);
                if (item != null)
                {
                    // Unfit current equipment.
                    int savedFittingSlot = currentFittingSlot;
                    // SetCurrentEquipmentToUnfitted reads currentFittingSlot, so each slot is
                    // swapped in for the call and the caller's slot is restored afterwards.
                    currentFittingSlot = i;
                    SetCurrentEquipmentToUnfitted();
                    currentFittingSlot = savedFittingSlot;
                }

                // (Db optimization) Updates the unfitted equipment data to the db directly.
                currentFittingEquipment.fitted = false;
                currentFittingEquipment.shipInstanceId = -1;
                currentFittingEquipment.shipSlot = -1;
            }
            // Each crew member gets a fresh unfitted record under its id; a crew id with no
            // definition stays in the slot.
            if (s.crew[i] >= 0)
            {
                Crew crew = DataManager.Instance.GetCrew(s.crew[i]);
                if (crew != null)
                {
                    SavedDataManager.Instance.crew[crew.id] = new ItemBought(crew.id, (int)GameDefines.EquipmentType.Crew, 1, false, false, 0, 0, null, -1, -1, 1);
                    s.crew[i] = -1;
                }
            }
        }
        // One Recalculate at the end covers the crew changes; parts were already recalculated as
        // each was unfitted.
        s.Recalculate();
    }

    /// <summary>
    /// Moves the fitting screen to the next ship by slot: 1 goes to 2, 2 to 3 and 3 to 1, skipping
    /// slot 2 or 3 when no ship occupies it. Example: ships in slots 1 and 3 with the current ship
    /// in slot 1 give hasSlot2 false, so slot 3 is chosen and its ship opens. If the current ship
    /// is in none of these slots, slot stays 0 and nothing changes.
    /// </summary>
    void ChangeFittingShip()
    {
        int slot = 0;
        bool hasSlot2 = false;
        bool hasSlot3 = false;
        // The first pass only records whether slots 2 and 3 are taken.
        foreach (DictionaryEntry entry in SavedDataManager.Instance.ships)
        {
            Ship s = (Ship)entry.Value;
            switch (s.slot)
            {
                case 2:
                    hasSlot2 = true;
                    break;
                case 3:
                    hasSlot3 = true;
                    break;
            }
        }
        foreach (DictionaryEntry entry in SavedDataManager.Instance.ships)
        {
            Ship s = (Ship)entry.Value;
            Debug.Log(string.Format("{0} {1}", currentShipInstanceId, s.instanceId));
            switch (s.slot)
            {
                case 1:
                    if (s.instanceId == currentShipInstanceId)
                    {
                        // With neither 2 nor 3 taken, 3 is still chosen; the last search then
                        // finds no ship there, and the screen stays on the current ship.
                        if (hasSlot2)
                            slot = 2;
                        else
                            slot = 3;
                    }
                    break;
                case 2:
                    if (s.instanceId == currentShipInstanceId)
                    {
                        if (hasSlot3)
                            slot = 3;
                        else
                            slot = 1;
                    }
                    break;
                case 3:
                    if (s.instanceId == currentShipInstanceId)
                    {
                        slot = 1;
                    }
                    break;
            }
            // Stops as soon as the current ship's next slot is known.
            if (slot != 0)
                break;
        }

        if (slot != 0)
        {
            // Opens the first ship found in the chosen slot and reloads the fitting panel for it.
            foreach (DictionaryEntry entry in SavedDataManager.Instance.ships)
            {
                Ship s = (Ship)entry.Value;
                if (s.slot == slot)
                {
                    currentShipInstanceId = s.instanceId;
                    OnFitting();
                    break;
                }
            }
        }
    }
}

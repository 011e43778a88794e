/*
 * Runs the in-app purchase store, whose five tabs (package, credit, money, blueprints, friends)
 * share one uiItems/uiButtons pair, each tab owning a fixed slice of slots. Each public Load
 * method closes the detail dialogs and calls a helper that fills one page, records currentIapType
 * and currentBatch, sets the dot bar and then shows or hides the prev/next arrows. OnPrevBatch,
 * OnNextBatch and Refresh use those two fields to redraw the right page. Facebook events switch a
 * loading indicator and the login buttons on and off, and the blueprint detail view builds a ship
 * model under shipModelRoot.
 */
using Prime31;
using UnityEngine;

public class UIIapDialog : SceneController {
	const int PackageButtonCount = 1;

  /// <summary>
  /// Slots per credit page: credits fill uiItems 1-3, and OnPrevBatch/OnNextBatch move currentBatch
  /// by this many.
  /// </summary>
  const int CreditButtonCount = 3;

  /// <summary>
  /// Money fills uiItems 4-6, and paging moves currentBatch by three.
  /// </summary>
  const int MoneyButtonCount = 3;

  /// <summary>
  /// Blueprints fill uiItems 7-12 and also use extra buttons at uiButtons 13-18; paging moves by
  /// six.
  /// </summary>
  const int BlueprintButtonCount = 6;

  public GameObject[] tabs;

  public GameObject[] tabPanels;

  public GameObject navigationPanel;

  public GameObject uiFriendGrid;

  public GameObject packageDetailDlg;

  public GameObject blueprintDetailDlg;

  /// <summary>
  /// Indices are shared with uiItems: 0 buys the package, 1-3 credits, 4-6 money, 7-12 blueprint
  /// entries, 13-18 the blueprint extra buttons; 22 is shown while the Facebook session is valid
  /// and 23 otherwise.
  /// </summary>
  public UIButtonMessageProp[] uiButtons;

  public UIItem[] uiItems;

  public UIDotBar dotBar;

  /// <summary>
  /// Selects which helper paging and Refresh call.
  /// </summary>
  public IAPType currentIapType;

  public UIButtonMessageProp btnNext;

  public UIButtonMessageProp btnPrev;

  /// <summary>
  /// Index of the first entry on the shown page; for packages it is the package index itself.
  /// </summary>
  int currentBatch;

  public int[] blueprintIds;

  /// <summary>
  /// moneyDesc, moneyIapId and moneyPrice are read at the same index, and moneyDesc's length
  /// decides how many money entries exist.
  /// </summary>
  public string[] moneyDesc;

  public string[] moneyIapId;

  public string[] moneyPrice;

  /// <summary>
  /// Credit arrays follow the same rule, with creditDesc's length as the entry count.
  /// </summary>
  public string[] creditDesc;

  public string[] creditIapId;

  public string[] creditPrice;

  /// <summary>
  /// Package arrays are read at the package index, and packageDesc's length sets the page count.
  /// </summary>
  public string[] packageIapId;

  public string[] packageMoney;

  public string[] packageEquipment;

  public string[] packageDetail;

  public string[] packageDesc;

  public string[] packagePrice;

  public GameObject loadingIndicator;

  public bool productListReceived;

  public UIShipDetailFull shipDetailFullForPackage;

  /// <summary>
  /// True while the package detail dialog is open; LoadPackageHelper then leaves the panel and slot
  /// activation as they are.
  /// </summary>
  public bool showingDetail;

  public UIShipDetailFull shipDetailFullForBlueprint;

  public GameObject shipModelRoot;

  public GameObject shipModel;

  public UILabel blueprintShipName;

  public UITexture blueprintIcon;

  public UISprite blueprintShipType;

  public UISlicedSprite blueprintShipTypeBg;

  /// <summary>
  /// Indexed by ShipProperty.type in OnBlueprintDetail, so the six entries cover types 0-5;
  /// shipTypeBGs matches it index for index.
  /// </summary>
  string[] shipTypeIcons = new string[] {
    "u12_type_frigate",
    "u12_type_transport",
    "u12_type_destroyer",
    "u12_type_crusier",
    "u12_type_battleship",
    "u12_type_battlecrusier"
  };

  string[] shipTypeBGs = new string[] {
    "u18_ship_name_fg",
    "u18_ship_name_ts",
    "u18_ship_name_ds",
    "u18_ship_name_cs",
    "u18_ship_name_bs",
    "u18_ship_name_bc"
  };

  /// <summary>
  /// Indexed by entry position in LoadMoneyHelper, so icons exist for the first six money entries;
  /// creditIcons serves credits the same way.
  /// </summary>
  string[] moneyIcons = new string[] {
    "iap_icon_money001",
    "iap_icon_money004",
    "iap_icon_money002",
    "iap_icon_money005",
    "iap_icon_money003",
    "iap_icon_money006"
  };

  string[] creditIcons = new string[] {
    "iap_icon_credits001",
    "iap_icon_credits004",
    "iap_icon_credits002",
    "iap_icon_credits005",
    "iap_icon_credits003",
    "iap_icon_credits006"
  };
	
  public GameObject[] disableOnAndroid;
	
  /// <summary>
  /// Handlers go on static events here and are removed in OnDisable in the same pairs, so an
  /// inactive dialog stops reacting.
  /// </summary>
  void OnEnable() {
    FacebookManager.sessionOpenedEvent += facebookLoginSucceeded;
    FacebookManager.loginFailedEvent += facebookLoginFailed;
    FacebookController.loggedOutEvent += facebookDidLogoutEvent;

    FacebookController.asyncCallEnd += LoadingEnd;
    FacebookController.asyncCallStart += LoadingStart;
	}

  void OnDisable() {
    FacebookManager.sessionOpenedEvent -= facebookLoginSucceeded;
    FacebookManager.loginFailedEvent -= facebookLoginFailed;
    FacebookController.loggedOutEvent -= facebookDidLogoutEvent;

    FacebookController.asyncCallEnd -= LoadingEnd;
    FacebookController.asyncCallStart -= LoadingStart;
  }

	/// <summary>
	/// Locks input while a purchase is pending: the dialog and each object listed by a child
	/// DestroyObject get !_status, and the indicator gets _status.
	/// </summary>
	public void SetIAPLoading(bool _status) {
		Debug.Log(string.Format("SetIAPLoading {0}", _status));
		EnableWidget(gameObject, !_status);
		DestroyObject destroyObject = GetComponentInChildren<DestroyObject>();
		if (destroyObject != null) {
			for (int i = 0; i < destroyObject.objectsToDestroy.Length; i++) {
				EnableWidget(destroyObject.objectsToDestroy[i], !_status);
			}
		}
		loadingIndicator.SetActiveRecursively(_status);
	}
  public void SetFacebookLoading(bool _status) {
		loadingIndicator.SetActiveRecursively(_status);
	}
  /// <summary>
  /// Paired with LoadingStart around Facebook async calls; it turns the dialog back on and hides
  /// the indicator.
  /// </summary>
  private void LoadingEnd() {
		EnableWidget(gameObject, true);
		SetFacebookLoading(false);
	}
  private void LoadingStart() {
		EnableWidget(gameObject, false);
		SetFacebookLoading(true);
	}
  private void facebookLoginSucceeded() {
    Debug.Log("^^^^^^^^^^^^^^^^^^^^^FB LOGGED IN");
    // Swaps to the logged-in button without a full LoadFriends refresh.
    uiButtons[22].gameObject.SetActive(true);
    uiButtons[23].gameObject.SetActive(false);
	}
  private void facebookLoginFailed(P31Error error) {
    // A failed login ends the async state so the dialog is usable again.
    LoadingEnd();
	}
  private void facebookDidLogoutEvent(){
    Debug.Log("^^^^^^^^^^^^^^^^^^^^^FB LOGGED OUT");
    // Rebuilding the friends tab rereads session validity, which hides the grid and shows the
    // login button.
    LoadFriends();
  }
	
	#region PACKAGES
  public void LoadPackages() {
    currentIapType = IAPType.Package;
    navigationPanel.SetActiveRecursively(true);
    LoadPackageHelper(0);
    packageDetailDlg.SetActiveRecursively(false);
    blueprintDetailDlg.SetActiveRecursively(false);
	}
  /// <summary>
  /// Draws package i alone on page i: price, an icon whose name pads i+1 to two digits (i=0 loads
  /// u20_iap_ship_01a), the buy button's IAP id and the ship detail view.
  /// </summary>
  private void LoadPackageHelper(int i) {
    currentIapType = IAPType.Package;
    // With the detail dialog open, the panel switch and slot activation are skipped, while the
    // data underneath still changes.
    if (!showingDetail) {
      SetPanelActive(0);
    }
    IapPackage iapPackage = (IapPackage)DataManager.Instance.packages[i];
    if (!showingDetail) {
      uiItems[0].gameObject.SetActiveRecursively(true);
    }
    uiItems[0].text[3].text = packagePrice[i];
    uiItems[0].icon.material.SetTexture("_MainTex",(Texture2D) Resources.Load(string.Format("Main Game UI/Icon/u20_iap_ship_{0:00}a",i+1)));
    uiButtons[0].commandParamString = packageIapId[i];
    if (!showingDetail) {
      uiButtons[0].gameObject.SetActiveRecursively(true);
    }
    currentBatch = i;
    // One dot per package, so packageDesc.Length dots with dot i current.
    dotBar.SetBar(packageDesc.Length, i);
    UpdateButtonStatus();
    shipDetailFullForPackage.LoadShipModelDetail(iapPackage.shipId);
    StartCoroutine(UnloadResources());
  }
	#endregion

	#region CREDIT
  public void LoadCredits() {
    navigationPanel.SetActiveRecursively(true);
    packageDetailDlg.SetActiveRecursively(false);
    blueprintDetailDlg.SetActiveRecursively(false);
    LoadCreditsHelper(0);
	}
  /// <summary>
  /// Fills credit slots 1-3 from entries indexFrom to indexFrom+2, slot = i + 1 - indexFrom, and
  /// hides slots past the end of creditDesc. Example: 5 credits and indexFrom 3 show entries 3 and
  /// 4 in slots 1 and 2 and hide slot 3.
  /// </summary>
  private void LoadCreditsHelper(int indexFrom) {
    currentIapType = IAPType.Credit;
    SetPanelActive(1);
    int index = 1;
    for (int i = indexFrom; i < indexFrom + CreditButtonCount; i++) {
      if (i < creditDesc.Length) {
        uiItems[i + index - indexFrom].gameObject.SetActiveRecursively(true);
        uiItems[i + index - indexFrom].text[0].text = creditDesc[i];
        uiItems[i + index - indexFrom].text[2].text = creditPrice[i];
        uiButtons[i + index - indexFrom].commandParamString = creditIapId[i];
        uiItems[i + index - indexFrom].icon.material.SetTexture("_MainTex",(Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}", creditIcons[i])));
      }  else {
        uiItems[i + index - indexFrom].gameObject.SetActiveRecursively(false);
      }
			
    }
    currentBatch = indexFrom;
    // Page count rounds up and page index rounds down: 5 entries give ceil(5/3) = 2 pages, and
    // indexFrom 3 gives page 1.
    dotBar.SetBar((int) Mathf.Ceil(creditDesc.Length / 3.0f), (int) Mathf.Floor(currentBatch / 3.0f));
    UpdateButtonStatus();
    
    StartCoroutine(UnloadResources());
	}
	#endregion

	#region MONEY
  public void LoadMoney() {
    navigationPanel.SetActiveRecursively(true);
    packageDetailDlg.SetActiveRecursively(false);
    blueprintDetailDlg.SetActiveRecursively(false);
    LoadMoneyHelper(0);
	}
  public void LoadMoneyHelper(int indexFrom) {
    currentIapType = IAPType.Money;
    SetPanelActive(2);
    // Money slots start at 4, so entry i sits in uiItems[i + 4 - indexFrom].
    int index = 4;
    for (int i = indexFrom; i < indexFrom + MoneyButtonCount; i++) {
      if (i < moneyDesc.Length) {
        uiItems[i + index - indexFrom].gameObject.SetActiveRecursively(true);
        uiItems[i + index - indexFrom].text[0].text = moneyDesc[i];
        uiItems[i + index - indexFrom].text[2].text = moneyPrice[i];
        uiButtons[i + index - indexFrom].commandParamString = moneyIapId[i];
        uiItems[i + index - indexFrom].icon.material.SetTexture("_MainTex", (Texture2D)Resources.Load(string.Format("Main Game UI/Icon/{0}", moneyIcons[i])));
      }  else {
        uiItems[i + index - indexFrom].gameObject.SetActiveRecursively(false);
      }
			
    }
    currentBatch = indexFrom;
    dotBar.SetBar((int) Mathf.Ceil(moneyDesc.Length / 3.0f), (int) Mathf.Floor(currentBatch / 3.0f));
    UpdateButtonStatus();
    
    StartCoroutine(UnloadResources());
	}
	#endregion
	
	#region BLUEPRINTS
  public void LoadBlueprints() {
    navigationPanel.SetActiveRecursively(true);
    currentIapType = IAPType.Blueprints;
    // Clears any purchase lock before the page is drawn.
    SetIAPLoading(false);
    packageDetailDlg.SetActiveRecursively(false);
    blueprintDetailDlg.SetActiveRecursively(false);
    LoadBlueprintsHelper(0);
		
    // LoadBlueprintsHelper does not pick a panel itself, so the tab is switched here after the
    // page is filled.
    SetPanelActive(3);
	}
  /// <summary>
  /// Fills six blueprint slots from game item data: name, owned amount from saved items (0 if not
  /// owned), price in credits with thousands separators, and the item id on both the slot button
  /// and its extra button six places later. Example: indexFrom 6 puts entry 6 in uiItems[7],
  /// uiButtons[7] and uiButtons[13].
  /// </summary>
  private void LoadBlueprintsHelper(int indexFrom) {
		
    int index = 7;
    for (int i = indexFrom; i < indexFrom + 6; i++) {
      if (i < blueprintIds.Length) {
        Item item = DataManager.Instance.GetItem(blueprintIds[i]);
        uiItems[i + index - indexFrom].gameObject.SetActiveRecursively(true);
        uiItems[i + index - indexFrom].text[0].text = item.name;
        if (SavedDataManager.Instance.items.ContainsKey(blueprintIds[i])) {
          ItemBought itemBought = (ItemBought)SavedDataManager.Instance.items[blueprintIds[i]];
          uiItems[i + index - indexFrom].text[2].text = string.Format("{0}", itemBought.amount);
        } else {
          uiItems[i + index - indexFrom].text[2].text = "0";
        }
        uiItems[i + index - indexFrom].text[3].text = string.Format("{0:N0}", item.priceInCredit);
        uiButtons[i + index - indexFrom].commandParam = item.id;
        uiButtons[i + 6 + index - indexFrom].gameObject.SetActiveRecursively(true);
        uiButtons[i + 6 + index - indexFrom].commandParam = item.id;
        uiItems[i + index - indexFrom].icon.material.SetTexture("_MainTex",(Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}", item.icon)));
      }  else {
        uiItems[i + index - indexFrom].gameObject.SetActiveRecursively(false);
        uiButtons[i + 6 + index - indexFrom].gameObject.SetActiveRecursively(false);
      }
			
    }
    currentBatch = indexFrom;
    dotBar.SetBar(blueprintIds.Length / 6 + 1, (int) Mathf.Floor(currentBatch / 6.0f));
    UpdateButtonStatus();
    StartCoroutine(UnloadResources());
	}
	#endregion

	#region FRIENDS
  public void LoadFriends() {
    // The friends tab has no pages, so the prev/next panel is hidden.
    navigationPanel.SetActiveRecursively(false);
		
    // Session validity decides which login button shows and whether the friend grid is active.
    bool res = FacebookAndroid.isSessionValid();
    uiButtons[22].gameObject.SetActive(res);
    uiButtons[23].gameObject.SetActive(!res);
    uiFriendGrid.SetActiveRecursively(res);
			
    GameObject sceneMgr = GameObject.FindWithTag("GameController");
    if (sceneMgr != null && res) {
      // Credits are queried only with a valid session; DontRequireReceiver avoids an error when
      // nothing handles the message.
      sceneMgr.SendMessage("QueryCredits", SendMessageOptions.DontRequireReceiver);	
    }
    packageDetailDlg.SetActiveRecursively(false);
    blueprintDetailDlg.SetActiveRecursively(false);
    SetPanelActive(4);
	}
	#endregion

	#region GUI
  /// <summary>
  /// Marks the tab as set and activates only tabPanels[panelId], deactivating each other panel.
  /// </summary>
  private void SetPanelActive(int panelId) {
    Debug.Log(string.Format("SetPanelActive {0}", panelId));
    tabs[panelId].SendMessage("Set", true);
    for (int i = 0; i < tabPanels.Length; i++) {
      if (i == panelId) {
        SetWidgetActive(tabPanels[i], true);
      } else {
        SetWidgetActive(tabPanels[i], false);
      }
    }
	}
	
  /// <summary>
  /// Reads dotBar right after each helper's SetBar: the first page hides prev, the last hides next,
  /// and a single page hides both.
  /// </summary>
  void UpdateButtonStatus() {
    if (dotBar.current == 0) {
      btnPrev.gameObject.SetActiveRecursively(false);
    } else {
      btnPrev.gameObject.SetActiveRecursively(true);
    }
    if (dotBar.current == dotBar.count - 1) {
      btnNext.gameObject.SetActiveRecursively(false);
    } else {
      btnNext.gameObject.SetActiveRecursively(true);
    }
  }
  /// <summary>
  /// Steps back by one package or one page of slots for the current tab; the prev arrow is hidden
  /// on the first page.
  /// </summary>
  void OnPrevBatch() {
    switch (currentIapType) {
      case IAPType.Package:
        LoadPackageHelper(currentBatch - 1);
        break;
      case IAPType.Credit:
        LoadCreditsHelper(currentBatch - CreditButtonCount);
        break;
      case IAPType.Money:
        LoadMoneyHelper(currentBatch - MoneyButtonCount);
        break;
      case IAPType.Blueprints:
        LoadBlueprintsHelper(currentBatch - BlueprintButtonCount);
        break;
    }
  }
  /// <summary>
  /// Steps forward the same way; the next arrow is hidden on the last page.
  /// </summary>
  void OnNextBatch() {
    switch (currentIapType) {
      case IAPType.Package:
        LoadPackageHelper(currentBatch + 1);
        break;
      case IAPType.Credit:
        LoadCreditsHelper(currentBatch + CreditButtonCount);
        break;
      case IAPType.Money:
        LoadMoneyHelper(currentBatch + MoneyButtonCount);
        break;
      case IAPType.Blueprints:
        LoadBlueprintsHelper(currentBatch + BlueprintButtonCount);
        break;
    }
  }
	
  /// <summary>
  /// Redraws the current page in place, as ProductListReceived does once products arrive.
  /// </summary>
  public void Refresh() {
    switch (currentIapType) {
      case IAPType.Package:
        LoadPackageHelper(currentBatch);
        break;
      case IAPType.Credit:
        LoadCreditsHelper(currentBatch);
        break;
      case IAPType.Money:
        LoadMoneyHelper(currentBatch);
        break;
      case IAPType.Blueprints:
        LoadBlueprintsHelper(currentBatch);
        break;
    }
  }
	
	#endregion
	
  public void ProductListReceived() {
    productListReceived = true;
    Refresh();
  }
	#region UNITY IMPLEMENTATION
  void Start() {
		
    // During a tutorial mission a message is shown whose close action calls OnIAPClose.
    if (StoryController.getCurrentMission().isTutorial) {
      MessageDialog(Language.Get("IapDisabledOnTutorial"), Language.Get("IapDisabledOnTutorial_msg"), "OnIAPClose", null);
    }
		
    // Each object listed in disableOnAndroid is deactivated at start.
    foreach (GameObject go in disableOnAndroid) {
      go.SetActive(false);
    }
	}
  void Update () {
	}
	#endregion

  // The tutorial message's close action reaches this dialog; the store is closed by its controller.
  void OnIAPClose() {
    // Needs an object tagged GameController that handles OnIAPClose.
    GameObject.FindWithTag("GameController").SendMessage("OnIAPClose");
  }
	
  void OnPackageDetail() {
    // LoadPackageHelper reads this flag to keep the detail dialog's panel state while paging.
    showingDetail = true;
    packageDetailDlg.SetActiveRecursively(true);
  }
  void OnPackageDetailClose() {
    showingDetail = false;
    packageDetailDlg.SetActiveRecursively(false);
  }
  /// <summary>
  /// Shows a blueprint's ship: the previous model is destroyed so only one exists, the prefab named
  /// by the ship model is instantiated at shipModelRoot's pose, engine effects are switched off,
  /// each child is moved to layer 9, and the model is parented and scaled.
  /// </summary>
  void OnBlueprintDetail(int _blueprintId) {
    blueprintDetailDlg.SetActiveRecursively(true);
    if (shipModel != null) {
      DestroyObject(shipModel);
    }
    int shipId = DataManager.Instance.GetShipIdByBlueprint(_blueprintId);
    Item item = DataManager.Instance.GetItem(_blueprintId);
    ShipModel ss = DataManager.Instance.GetShipModel(shipId);
    ShipProperty sp = DataManager.Instance.GetShipProperty(shipId);
    shipModel = (GameObject)Instantiate((GameObject)Resources.Load("Ships/"+ss.prefabName) , shipModelRoot.transform.position, shipModelRoot.transform.rotation);
    EngineFire[] _engines = shipModel.GetComponentsInChildren<EngineFire>();
    for (int i = 0; i < _engines.Length; i++) {
      _engines[i].gameObject.SetActiveRecursively(false);
    }
    Transform[] transforms = shipModel.GetComponentsInChildren<Transform>();
    for (int i = 0; i < transforms.Length; i++) {
      transforms[i].gameObject.layer = 9;
    }
    shipModel.transform.parent = shipModelRoot.transform;
    // Scale is 60 divided by the model's camera distance: a distance of 30 gives scale 2, and 120
    // gives 0.5.
    shipModel.transform.localScale = Vector3.one * 60/ss.distanceFromCamera;

    blueprintShipName.text = sp.name;
    blueprintIcon.material.SetTexture("_MainTex",(Texture2D) Resources.Load(string.Format("Main Game UI/Icon/{0}", item.icon)));
    // The ship type indexes both sprite arrays.
    blueprintShipType.spriteName = shipTypeIcons[sp.type];
    blueprintShipTypeBg.spriteName = shipTypeBGs[sp.type];

    shipDetailFullForBlueprint.LoadShipModelDetail(shipId);
  }
  /// <summary>
  /// Closing destroys the ship model built by OnBlueprintDetail.
  /// </summary>
  void OnBlueprintDetailClose() {
    blueprintDetailDlg.SetActiveRecursively(false);
    if (shipModel != null) {
      DestroyObject(shipModel);
    }
  }
}

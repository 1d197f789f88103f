/*
 * Builds and refreshes the building info window. SetBuilding first clears the previous state
 * through Reset, then stores the building and spawns pooled row widgets from its BuildingType:
 * build resources, production slots, consumption goods, worker jobs and prisoners. It also
 * switches on the panels for that building type. While isActive is set, Update rewrites the values
 * every frame, rebuilds rows whose counts no longer match the building, and resizes the background
 * through ReArrangeWindow from whichever panels are active. Button handlers act on currentBuilding
 * and then refresh their panel. Holding the destroy button is timed in Update and destroys the
 * building after half a second.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PathologicalGames;
using I2.Loc;
using GameUtils;
using DarkTonic.MasterAudio;

/// <summary>
/// No public widget field below is assigned anywhere in this class. All of them must be set on the
/// component before Start and SetBuilding run, or the first access throws.
/// </summary>
public class BuildingProfileUI : MonoBehaviour
{

    /// <summary>
    /// Update writes the upper-cased translated title into titleUnfinished while the building is
    /// unfinished, and into titleFinished afterwards.
    /// </summary>
    public UILabel titleUnfinished;
    public UILabel titleFinished;
    public UILabel infoLabel;
    public UILabel processLabel;

    /// <summary>
    /// Filled to HitPoints divided by the type's hitPoints on every finished-building Update.
    /// </summary>
    public UISprite healthBar;

    public GameObject buildingFinishedUI;
    /// <summary>
    /// ReArrangeWindow sets this sprite's height to the computed window height. The paper sprite
    /// below gets the same height minus 5.
    /// </summary>
    public UISprite buildingFinishedBGWoodSprite;
    public UISprite buildingFinishedBGPaperSprite;

    public GameObject buildUpUI;
    public UISprite buildUpBuildingSprite;
    public UILabel buildUpProgress;
    public UITable buildUpResTable;

    /// <summary>
    /// Hidden for a Hall by SetUnfinishedPrioSprite, so a Hall under construction shows no priority
    /// control.
    /// </summary>
    public GameObject buildUpPrioGo;
    public UISprite buildUpPrioSprite;

    public UISprite finishedBuildingSprite;

    /// <summary>
    /// The two overlays below fill from 0 to 1 while the destroy button is held. They go back to 0
    /// in ReleaseDestroy.
    /// </summary>
    public GameObject destroyBtn;
    public UISprite destroyBtnOverlayUnfinished;
    public UISprite destroyBtnOverlay;

    public GameObject costIncomeInfo;

    public GameObject allWeaponsActiveBtn;
    public GameObject allWeaponsInactiveBtn;

    /// <summary>
    /// The Time.realtimeSinceStartup value when the destroy button went down. Zero means the button
    /// is not held, and Update relies on that value to skip the countdown.
    /// </summary>
    private float destroyTimeStart;

    public GameObject productionUI;
    public UITable productionTopTable;
    public UITable productionBottomTable;
    public UILabel productionEffectivityLabel;

    public BuildingSoilQualityIcon soilQualityIcon;
    public BuildingSupplementaryFeedingIcon supplementaryFeedingIcon;

    /// <summary>
    /// Parents for the two result icons. They are used only when the building type has more than
    /// one production result.
    /// </summary>
    public Transform productionLeftIconRoot;
    public Transform productionRightIconRoot;

    /// <summary>
    /// Only one of these two lane roots is active at a time. Which one depends on productionIdx in
    /// UpdateProductionResults.
    /// </summary>
    public GameObject productionLeftLaneRoot;
    public GameObject productionRightLaneRoot;

    /// <summary>
    /// Shown by AddProductionItems only when at least one production resource has an entity type
    /// other than None.
    /// </summary>
    public GameObject productionDedicatedLaborers;
    public UILabel productionDedicatedLaborersLabel;

    public GameObject personalUI;
    public UITable personalTable;
    public UILabel personalLineLabel;

    /// <summary>
    /// Top rows show production results and bottom rows show ingredients. Each list holds pooled
    /// "Gui" widgets that must be despawned before the list is cleared.
    /// </summary>
    private List<ProductionResourceItem> productionItemsTop = new List<ProductionResourceItem>();
    private List<ProductionResourceItem> productionItemsBottom = new List<ProductionResourceItem>();
    /// <summary>
    /// One row per entry in currentBuilding.jobs, created by AddProfileWorkerItems.
    /// </summary>
    private List<ProfileItem> profileItems = new List<ProfileItem>();
    /// <summary>
    /// Static and shared by every window. UpdateCircle and UpdateMovingCircle forward only to the
    /// row that equals this reference.
    /// </summary>
    public static ProfileItem currentCircleUpdate;

    public GameObject consumptionGoodsUI;
    public UITable consumptionGoodsTable;
    /// <summary>
    /// One row per consumption good of the building type. Update fills these rows from the
    /// ForConsumption storage slots.
    /// </summary>
    private List<ConsumptionGoodItem> consumptionGoodsItems = new List<ConsumptionGoodItem>();

    public GameObject imprisonedUI;
    public UITable imprisonedTable;
    public UIScrollView imprisonedScrollView;
    public UIScrollBar imprisonedScrollBar;
    private List<ImprisonedItem> imprisonedItems = new List<ImprisonedItem>();
    /// <summary>
    /// Count of occupied work positions whose human is in prison, recomputed each Update for a
    /// Sheriff. When it differs from imprisonedItems.Count, the prisoner rows are rebuilt.
    /// </summary>
    private int lastImprisonedAmount;

    public GameObject inhabitantsUI;
    public UILabel inhabitantsLineLabel;
    public UITable inhabitantsTable;
    private List<InhabitantItem> inhabitantsItems = new List<InhabitantItem>();
    public UIScrollView inhabitantsScrollView;
    public UIScrollBar inhabitantsScrollBar;

    public GameObject upgradeGO;
    public GUILocTooltip upgradeTooltip;
    public NeedResourceMiniItem planksAmount;
    public NeedResourceMiniItem stoneAmount;
    public NeedResourceMiniItem metalPartsAmount;

    public GameObject horsesInfoUI;
    public UILabel horsesInfoLabel;
    public GameObject sellHorsesBtn;
    public GUILocTooltip sellHorsesBtnTooltip;

    public GameObject digUpGraveyardBtn;
    public GUILocTooltip digUpGraveyardBtnTooltip;

    public GameObject hallTradingUIGO;
    public HallUI hallTradingUI;
    /// <summary>
    /// The hall last handed to hallTradingUI. SetBuilding nulls it so that Update binds a hall
    /// lazily once the building is finished.
    /// </summary>
    private Hall setHall;

    public UIButton expandTerritoryBtn;
    public ButtonClicker expandTerritorySound;
    public GUILocTooltip expandTerritoryTooltip;

    public UIButton settlerWagonBtn;
    public UIButton transportWagonBtn;
    public UIButton goToRoutesBtn;
    public UIButton hangBtn;

    public GameObject warehouseWaresUIGO;
    public GameObject warehouseBlacklistUIGO;
    public GameObject warehouseSlotlistUIGO;
    public WarehouseUI warehouseUI;
    /// <summary>
    /// Same lazy-binding pattern as setHall, but for warehouseUI.
    /// </summary>
    private Warehouse setWarehouse;

    public UIButton hotelUpgradeSettlerBtn;
    public UIButton hotelUpgradeMerchantsBtn;
    public GUILocTooltip hotelSettlerTooltipActive;
    public GUILocTooltip hotelSettlerTooltipDeactive;
    public GUILocTooltip hotelMerchantTooltipActive;
    public GUILocTooltip hotelMerchantTooltipDeactive;

    public UIToggle infoToggle;
    public UIToggle blackListToggle;
    public UIToggle slotListToggle;

    public GameObject unemployedUI;
    public UITable unemployedTable;

    public GUILocTooltip costIncomeTooltip;
    public UILabel costIncomeLabel;
    public GameObject costIncomeInSprite;
    public GameObject costIncomeOutSprite;

    public GameObject productionPauseBtn;
    public GameObject productionUnPauseBtn;
    public GameObject csPauseBtn;
    public GameObject csUnPauseBtn;
    public GameObject instantPickupBtn;

    public GameObject infoUI;
    public GameObject warehouseBlacklistTab;
    public GameObject warehouseSlotTab;

    public GameObject bankUI;
    public UILabel currentCreditLabel;
    public UILabel currentInterestLabel;
    public UILabel borrowedMoneyLabel;
    public UIButton decreaseBorrowedMoneyBtn;
    public UIButton increaseBorrowedMoneyBtn;

    public GameObject cropUI;
    public UILabel cropTypeLabel;
    public UIPopupList cropPopup;
    public UILabel cropSeasonLabel;

    public GameObject siloUI;
    public NeedResourceMiniItem siloMiniItem;

    public GameObject contractsIcon;

    /// <summary>
    /// Null after Reset. Most handlers check for null first, but some cast it directly to a
    /// concrete building type.
    /// </summary>
    public Building currentBuilding;
    /// <summary>
    /// Set in Awake. If several instances exist, the last one to wake is the one stored.
    /// </summary>
    public static BuildingProfileUI Instance;
    /// <summary>
    /// Static tab state. Reset sets it to Info. Update uses it to choose which warehouse panel is
    /// visible, and ReArrangeWindow uses it to pick the height.
    /// </summary>
    public static BuildingProfileTab currentTab;

    /// <summary>
    /// Build-up resource rows that exist only while the building is unfinished. ClearMiniItems
    /// returns them to the pool.
    /// </summary>
    private List<NeedResourceMiniItem> miniItems = new List<NeedResourceMiniItem>();

    /// <summary>
    /// Light circle added for the selected building's cruising radius. Reset removes it, so at most
    /// one circle is owned at a time.
    /// </summary>
    private LightCircle buildCircle;

    /// <summary>
    /// Gates Update entirely and also gates the worker-row rebuild inside it. While false,
    /// SetBuilding's own call to Update does nothing.
    /// </summary>
    public bool isActive;

    /// <summary>
    /// Stores this component as the static Instance before any Start runs.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The handlers below re-run NGUITools.MakePixelPerfect on the scroll views after drags,
        // momentum moves and stops, so rows moved by scrolling get pixel-perfect widget sizes
        // again.
        inhabitantsScrollView.onStoppedMoving += MakeInhabitantsPixelPerfect;
        inhabitantsScrollView.onDragFinished += MakeInhabitantsPixelPerfect;
        inhabitantsScrollView.onMomentumMove += MakeInhabitantsPixelPerfect;
        inhabitantsScrollView.onDragFinished += MakeInhabitantsPixelPerfect;
        imprisonedScrollView.onStoppedMoving += MakeImprisonedPixelPerfect;
        imprisonedScrollView.onDragFinished += MakeImprisonedPixelPerfect;
        imprisonedScrollView.onMomentumMove += MakeImprisonedPixelPerfect;
        imprisonedScrollView.onDragFinished += MakeImprisonedPixelPerfect;
    }

    /// <summary>
    /// Applies NGUITools.MakePixelPerfect to the inhabitants scroll view and everything under its
    /// transform. Update also calls it every frame for residential buildings.
    /// </summary>
    public void MakeInhabitantsPixelPerfect()
    {
        NGUITools.MakePixelPerfect(inhabitantsScrollView.transform);
    }

    public void MakeImprisonedPixelPerfect()
    {
        NGUITools.MakePixelPerfect(imprisonedScrollView.transform);
    }

    /// <summary>
    /// Main entry point for showing a building. After Reset, it builds either the construction
    /// layout (resource mini rows and pause buttons) or the finished layout (production,
    /// consumption, worker rows and the type-specific panel). It then calls Update and
    /// ReArrangeWindow so values and size are right before the next frame.
    /// </summary>
    public void SetBuilding(Building b)
    {
        // Reset despawns every row of the previous building and nulls currentBuilding. Without it,
        // pooled rows from the last selection would stay inside the tables.
        Reset();
        // Passing null leaves the window in its reset state, with no building and all optional
        // panels hidden.
        if (b == null)
        {
            return;
        }

        currentBuilding = b;
        // Clearing these bindings makes Update's lazy binding run again for a Hall or Warehouse.
        // It also stops a stale building from staying bound.
        setHall = null;
        setWarehouse = null;

        // The circle is created only when the type asks for it and has a positive radius. A radius
        // of 0 adds no circle.
        if (b.BuildingType.showFixCircleOnBuilding && b.BuildingType.cruisingRadius > 0f)
        {
            buildCircle = LightCircleManager.AddCircle(b.CachedTransform.position, b.BuildingType.cruisingRadius, 0, false);
        }

        // Construction layout. One mini row per entry of BuildingType.buildResources. Update later
        // fills each row with the amount already delivered.
        if (currentBuilding.Unfinished)
        {
            ClearMiniItems();
            SetUnfinishedPrioSprite();
            for (int i = 0; i < currentBuilding.BuildingType.buildResources.Length; i++)
            {
                // Each row is spawned under buildUpResTable and reset to unit scale at the origin,
                // so the table's reposition lays it out.
                Transform tr = PoolManager.Pools["Gui"].Spawn("NeedResource_mini", buildUpResTable.transform);
                tr.localScale = Vector3.one;
                tr.localPosition = Vector3.zero;
                NeedResourceMiniItem needResourceMiniItem = tr.GetComponent<NeedResourceMiniItem>();
                needResourceMiniItem.SetResource(currentBuilding.BuildingType.buildResources[i]);
                miniItems.Add(needResourceMiniItem);
            }
            // Asks the UITable to lay out the newly spawned rows.
            buildUpResTable.repositionNow = true;

            // Three-way choice: with no pause support both buttons are hidden; when out of service
            // csPauseBtn is shown; otherwise csUnPauseBtn is shown. Update repeats this choice
            // every frame.
            if (!currentBuilding.BuildingType.canPauseBuildUp)
            {
                csPauseBtn.SetActive(false);
                csUnPauseBtn.SetActive(false);
            }
            else if (currentBuilding.IsOutOfService)
            {
                csPauseBtn.SetActive(true);
                csUnPauseBtn.SetActive(false);
            }
            else
            {
                csPauseBtn.SetActive(false);
                csUnPauseBtn.SetActive(true);
            }
        }
        else
        {
            // Resets the warehouse tabs to the info tab whenever a finished building is selected.
            blackListToggle.Set(false, true);
            slotListToggle.Set(false, true);
            infoToggle.Set(true, true);

            // Hidden by default. The production rows and the Hall and CropField branches switch it
            // back on where it applies.
            instantPickupBtn.SetActive(false);
            // NPC buildings offer neither the destroy button nor the cost and income display.
            if (currentBuilding.BuildingType.isNPCBuilding)
            {
                destroyBtn.SetActive(false);
                costIncomeInfo.SetActive(false);
            }
            else
            {
                destroyBtn.SetActive(true);
                costIncomeInfo.SetActive(true);
            }

            // A Sheriff lists prisoners instead of production slots. Both paths clear production
            // rows first, so no production row survives from the previous building.
            if (currentBuilding is Sheriff)
            {
                ClearProductionItems();
                ClearImprisonedItems();
                AddImprisonedItems();
            }
            else
            {
                ClearProductionItems();
                AddProductionItems();
            }

            // Consumption rows are built only for non-NPC buildings that have consumption goods.
            // In every other case the list is emptied and its panel hidden.
            if (currentBuilding.BuildingType.consumptionGoods.Length > 0 && !currentBuilding.BuildingType.isNPCBuilding)
            {
                ClearConsumptionItems();
                AddConsumptionItems();
            }
            else
            {
                ClearConsumptionItems();
            }

            // Only the first matching type in this else-if chain gets its panel. A building
            // matching several checks only gets the earliest one; for example, a Silo is handled
            // before the Warehouse branch.
            if (currentBuilding is Hall)
            {

                setHall = (Hall)currentBuilding;
                settlerWagonBtn.gameObject.SetActive(true);
                expandTerritoryBtn.gameObject.SetActive(true);
                CheckSettlerWagonState();
                CheckExpandTerritoryState();
                hallTradingUI.SetHall(setHall);
                // Must come after ClearProductionItems above, which hides this button.
                instantPickupBtn.SetActive(true);
                CheckAllWeaponBtns();

            }
            else if (currentBuilding is Tradingpost)
            {
                transportWagonBtn.gameObject.SetActive(true);
                goToRoutesBtn.gameObject.SetActive(true);
                CheckTransportWagonState();
            }
            else if (currentBuilding is Bank)
            {
                RefreshBankUI();
                bankUI.SetActive(true);
            }
            else if (currentBuilding is TrainStation)
            {
                contractsIcon.SetActive(true);
                // Passes the linked main building's id to the contracts panel.
                ContractsUI.CityId = currentBuilding.linkedMainBuildingEntityId;
            }
            else if (currentBuilding is Hotel)
            {
                RefreshHotelUI();
            }
            else if (currentBuilding is Gibbet)
            {
                CheckGallowUI();
                hangBtn.gameObject.SetActive(true);

            }
            else if (currentBuilding is Silo)
            {
                // Clears the popup before refilling it, so options do not pile up over repeated
                // selections. The Silo list skips CropType.None; the CropField list below includes
                // it.
                cropPopup.Clear();

                foreach (CropType ct in System.Enum.GetValues(typeof(CropType)))
                {
                    if (ct == CropType.None)
                        continue;

                    // Each option is "<enum number>;<translated name>", for example "2;" followed
                    // by the text for that crop. OnCropTypePopupChange parses the number back from
                    // before the semicolon.
                    cropPopup.AddItem(((int)ct) + ";" + ScriptLocalization.Get("menu/crop_type/" + ct.ToString().ToLower()));
                }

                cropUI.SetActive(true);
                siloUI.SetActive(true);
                // Shows the silo's current crop and fill amount straight away.
                UpdateSiloUI();
            }
            else if (currentBuilding is Warehouse)
            {
                // Binds the warehouse panel here. Update's lazy binding then sees setWarehouse as
                // already set.
                setWarehouse = (Warehouse)currentBuilding;
                warehouseUI.SetWarehouse(setWarehouse);
                warehouseWaresUIGO.SetActive(true);

                // NPC warehouses show only the wares panel, with no blacklist or slot tabs.
                if (!currentBuilding.BuildingType.isNPCBuilding)
                {
                    warehouseBlacklistTab.SetActive(true);
                    warehouseSlotTab.SetActive(true);
                }
                else
                {
                    warehouseBlacklistTab.SetActive(false);
                    warehouseSlotTab.SetActive(false);
                }

                // Both list panels start hidden, matching the Info tab that Reset selected.
                warehouseBlacklistUIGO.SetActive(false);
                warehouseSlotlistUIGO.SetActive(false);
            }
            else if (currentBuilding is CropField)
            {
                // Unlike the Silo list, this list keeps CropType.None, so a field can be set back
                // to no crop.
                cropPopup.Clear();

                foreach (CropType ct in System.Enum.GetValues(typeof(CropType)))
                {
                    cropPopup.AddItem(((int)ct) + ";" + ScriptLocalization.Get("menu/crop_type/" + ct.ToString().ToLower()));
                }

                cropUI.SetActive(true);
                instantPickupBtn.SetActive(true);
                var cfb = (CropField)currentBuilding;
                CropType ctCrop = cfb.cropType;
                cropTypeLabel.text = ScriptLocalization.Get("menu/crop_type/" + ctCrop.ToString().ToLower());
                string season = ScriptLocalization.Get("weather/season/" +
                             CropField.GetCropSeason(ctCrop).ToString().ToLower());
                // With no crop the label shows "-". Outside the crop's season the season name is
                // wrapped in a colour tag closed by "[-]". Inside the season it is shown plain.
                cropSeasonLabel.text = (ctCrop != CropType.None) ? (cfb.IsCropSeason() ? season : "[B82626]" + season + "[-]") : "-";
                // The label colour switches together with the tagged text. The first hex colour
                // applies only when a crop is set and it is out of season.
                cropSeasonLabel.color = (ctCrop != CropType.None && !cfb.IsCropSeason()) ? ColorUtils.HexToColor("ffffff") : ColorUtils.HexToColor("472300");
            }

            // Both icons are hidden first. Farms and fields then show the soil icon, and cattle
            // and sheep farms show the feeding icon; other buildings show neither.
            soilQualityIcon.gameObject.SetActive(false);
            supplementaryFeedingIcon.gameObject.SetActive(false);
            if (currentBuilding is Cornfarm || currentBuilding is CropField)
            {
                soilQualityIcon.gameObject.SetActive(true);
                soilQualityIcon.SetBuilding(currentBuilding);
            }
            else if (currentBuilding is Cattlefarm || currentBuilding is Sheepfarm)
            {
                supplementaryFeedingIcon.gameObject.SetActive(true);
                supplementaryFeedingIcon.SetBuilding(currentBuilding);
            }

            // Worker rows are rebuilt from scratch for the newly selected building.
            ClearInhabitantItems();
            ClearProfileItems();
            AddProfileWorkerItems();
            ReArrangeWindow();
        }
        // Fills labels and values right away instead of waiting a frame. This runs only when
        // isActive is already true.
        Update();
        // Runs again after Update because Update may have switched panels on or off, which changes
        // the height.
        ReArrangeWindow();
    }

    /// <summary>
    /// Does nothing unless a Silo is selected. It refreshes the crop label and the single mini item
    /// that shows the stored amount.
    /// </summary>
    public void UpdateSiloUI()
    {
        if (!(currentBuilding is Silo))
            return;

        Silo s = (Silo)currentBuilding;
        cropTypeLabel.text = ScriptLocalization.Get("menu/crop_type/" + s.cropType.ToString().ToLower());

        // The crop entity is passed together with 200f as the item's second argument, and the
        // current silo amount is then set as its value.
        siloMiniItem.SetResource(s.GetCropEntity(), 200f);
        siloMiniItem.SetValue(s.GetSiloAmount());
    }

    /// <summary>
    /// Callback for the crop popup. UIPopupList.current is the popup that raised the change.
    /// </summary>
    public void OnCropTypePopupChange()
    {
        if (currentBuilding is CropField)
        {
            CropField cf = (CropField)currentBuilding;
            // Parses the number before the semicolon. For an option "3;..." this yields
            // (CropType)3.
            CropType ct = (CropType)int.Parse(UIPopupList.current.value.Split(';')[0]);
            cf.ChangeCrop(ct);
            cropTypeLabel.text = ScriptLocalization.Get("menu/crop_type/" + ct.ToString().ToLower());
            string season = ScriptLocalization.Get("weather/season/" +
                             CropField.GetCropSeason(ct).ToString().ToLower());
            // Same season label rules as in SetBuilding, applied to the newly chosen crop.
            cropSeasonLabel.text = (ct != CropType.None) ? (cf.IsCropSeason() ? season : "[B82626]" + season + "[-]") : "-";
            cropSeasonLabel.color = (ct != CropType.None && !cf.IsCropSeason()) ? ColorUtils.HexToColor("ffffff") : ColorUtils.HexToColor("472300");
        }
        else if (currentBuilding is Silo)
        {
            Silo s = (Silo)currentBuilding;
            CropType ct = (CropType)int.Parse(UIPopupList.current.value.Split(';')[0]);
            s.SetCrop(ct);
            cropTypeLabel.text = ScriptLocalization.Get("menu/crop_type/" + ct.ToString().ToLower());
            // The slots are updated before UpdateSiloUI reads the amount, so the displayed value
            // belongs to the new crop.
            s.UpdateSlots();
            UpdateSiloUI();
        }
    }

    /// <summary>
    /// Adds one borrowMoneyStep both to the cash and to the debt. The upper limit is enforced only
    /// through the increase button state in RefreshBankUI.
    /// </summary>
    public void BorrowMoney()
    {
        GameManager.Money += GameManager.Instance.borrowMoneyStep;
        GameManager.BorrowedMoney += GameManager.Instance.borrowMoneyStep;
        RefreshBankUI();
    }

    /// <summary>
    /// Repays one step unless that would drop cash below gameOverMoney. With Money 800, a step of
    /// 1000 and gameOverMoney 0, 800 - 1000 = -200 is below 0, so nothing changes.
    /// </summary>
    public void RepayMoney()
    {
        if (GameManager.Money - GameManager.Instance.borrowMoneyStep < GameManager.Instance.gameOverMoney)
            return;

        GameManager.Money -= GameManager.Instance.borrowMoneyStep;
        GameManager.BorrowedMoney -= GameManager.Instance.borrowMoneyStep;
        RefreshBankUI();
    }

    /// <summary>
    /// The hang button is enabled only when nobody hangs yet and GetCriminal returns someone.
    /// </summary>
    private void CheckGallowUI()
    {
        if (!(currentBuilding is Gibbet))
            return;

        Gibbet g = (Gibbet)currentBuilding;
        if (g.HungHuman == null && g.GetCriminal() != null)
        {
            hangBtn.isEnabled = true;
        }
        else
        {
            hangBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Level 0 offers the settler furnishing upgrade, level 1 the merchant upgrade, and any other
    /// level offers neither. In each case the button is disabled when the price would push Money
    /// below gameOverMoney or that population type is locked.
    /// </summary>
    private void RefreshHotelUI()
    {
        if (!(currentBuilding is Hotel))
            return;

        if (((Hotel)currentBuilding).upgradeLVL == 1)
        {
            hotelUpgradeMerchantsBtn.gameObject.SetActive(true);

            hotelUpgradeSettlerBtn.gameObject.SetActive(false);

            // Formats the upgrade topic with the price and the population name. Each is wrapped in
            // a colour tag when it is the reason the upgrade is blocked.
            hotelMerchantTooltipActive.topic =
                string.Format(ScriptLocalization.Get("menu/buildings/hotel/upgrade_furnishings"),
                              (GameManager.Money - GameManager.Instance.hotelUpgradePriceMerchant < GameManager.Instance.gameOverMoney) ?
                              "[FF0000]$" + GameManager.Instance.hotelUpgradePriceMerchant + "[-]" :
                              "$" + GameManager.Instance.hotelUpgradePriceMerchant,
                              GameCreatures.IsPopulationLocked(PopulationType.Merchant) ?
                              "[FF0000]" + ScriptLocalization.Get("population/merchant_pl") + "[-]" :
                              ScriptLocalization.Get("population/merchant_pl"));
            hotelMerchantTooltipActive.description =
                ScriptLocalization.Get("menu/buildings/hotel/upgrade_furnishings_merchant_desc");
            // The disabled-state tooltip reuses the same topic, so both states show identical
            // pricing text.
            hotelMerchantTooltipDeactive.topic =
                hotelMerchantTooltipActive.topic;
            hotelMerchantTooltipDeactive.description =
                ScriptLocalization.Get("menu/buildings/hotel/upgrade_furnishings_merchant_desc");

            if (GameManager.Money - GameManager.Instance.hotelUpgradePriceMerchant < GameManager.Instance.gameOverMoney ||
                GameCreatures.IsPopulationLocked(PopulationType.Merchant))
            {
                hotelUpgradeMerchantsBtn.isEnabled = false;
            }
            else
            {
                hotelUpgradeMerchantsBtn.isEnabled = true;
            }
        }
        else if (((Hotel)currentBuilding).upgradeLVL == 0)
        {
            hotelUpgradeMerchantsBtn.gameObject.SetActive(false);

            hotelUpgradeSettlerBtn.gameObject.SetActive(true);

            hotelSettlerTooltipActive.topic =
                string.Format(ScriptLocalization.Get("menu/buildings/hotel/upgrade_furnishings"),
                              (GameManager.Money - GameManager.Instance.hotelUpgradePriceSettler < GameManager.Instance.gameOverMoney) ?
                              "[FF0000]$" + GameManager.Instance.hotelUpgradePriceSettler + "[-]" :
                              "$" + GameManager.Instance.hotelUpgradePriceSettler,
                              GameCreatures.IsPopulationLocked(PopulationType.Settler) ?
                              "[FF0000]" + ScriptLocalization.Get("population/settler_pl") + "[-]" :
                              ScriptLocalization.Get("population/settler_pl"));
            // Same tooltip construction as the merchant branch, using the settler price and
            // population.
            hotelSettlerTooltipActive.description =
                ScriptLocalization.Get("menu/buildings/hotel/upgrade_furnishings_settler_desc");
            hotelSettlerTooltipDeactive.topic =
                hotelSettlerTooltipActive.topic;
            hotelSettlerTooltipDeactive.description =
                ScriptLocalization.Get("menu/buildings/hotel/upgrade_furnishings_settler_desc");

            if (GameManager.Money - GameManager.Instance.hotelUpgradePriceSettler < GameManager.Instance.gameOverMoney ||
                GameCreatures.IsPopulationLocked(PopulationType.Settler))
            {
                hotelUpgradeSettlerBtn.isEnabled = false;
            }
            else
            {
                hotelUpgradeSettlerBtn.isEnabled = true;
            }
        }
        else
        {
            // Any level other than 0 or 1 hides both upgrade buttons.
            hotelUpgradeMerchantsBtn.gameObject.SetActive(false);
            hotelUpgradeSettlerBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Upgrades the selected hotel and refreshes the hotel panel, which then shows the next level's
    /// button or none.
    /// </summary>
    public void HotelUpgrade()
    {
        if (currentBuilding == null)
            return;

        ((Hotel)currentBuilding).Upgrade();
        RefreshHotelUI();
    }

    /// <summary>
    /// Shows the borrowed amount on two labels and the hourly interest on a third, all formatted
    /// with "N0" thousand separators.
    /// </summary>
    private void RefreshBankUI()
    {
        currentCreditLabel.text = "$" + GameManager.BorrowedMoney.ToString("N0");
        borrowedMoneyLabel.text = "$" + GameManager.BorrowedMoney.ToString("N0");
        currentInterestLabel.text = "$" + GameManager.HourlyInterest.ToString("N0");

        // Repaying is blocked when there is no debt or when one step would drop cash below
        // gameOverMoney. This is the same test RepayMoney applies.
        if (GameManager.BorrowedMoney == 0 ||
            GameManager.Money - GameManager.Instance.borrowMoneyStep < GameManager.Instance.gameOverMoney)
        {
            decreaseBorrowedMoneyBtn.isEnabled = false;
        }
        else
        {
            decreaseBorrowedMoneyBtn.isEnabled = true;
        }

        // Borrowing is blocked only when BorrowedMoney equals borrowMoneyMax exactly.
        if (GameManager.BorrowedMoney == GameManager.Instance.borrowMoneyMax)
        {
            increaseBorrowedMoneyBtn.isEnabled = false;
        }
        else
        {
            increaseBorrowedMoneyBtn.isEnabled = true;
        }
    }

    /// <summary>
    /// Disables the settler wagon button when buying one would push Money below gameOverMoney.
    /// BuySettlerWagon applies the same test.
    /// </summary>
    private void CheckSettlerWagonState()
    {
        if (GameManager.Money - GameManager.Instance.settlerWagonCosts < GameManager.Instance.gameOverMoney)
        {
            settlerWagonBtn.enabled = false;
            settlerWagonBtn.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            settlerWagonBtn.enabled = true;
            // The state is returned to Normal only if it is Disabled, so a hover or pressed state
            // in progress is left alone.
            if (settlerWagonBtn.state == UIButtonColor.State.Disabled)
                settlerWagonBtn.SetState(UIButtonColor.State.Normal, true);
        }
    }

    /// <summary>
    /// Sets the hall's armResidents flag and swaps the two weapon buttons to match. UnarmResidents
    /// does the reverse.
    /// </summary>
    public void ArmResidents()
    {
        if (!(currentBuilding is Hall))
            return;

        ((Hall)currentBuilding).armResidents = true;
        CheckAllWeaponBtns();
    }

    public void UnarmResidents()
    {
        if (!(currentBuilding is Hall))
            return;

        ((Hall)currentBuilding).armResidents = false;
        CheckAllWeaponBtns();
    }

    /// <summary>
    /// Exactly one of the two weapon buttons is visible for a Hall. For other buildings Reset
    /// leaves both hidden.
    /// </summary>
    private void CheckAllWeaponBtns()
    {
        if (!(currentBuilding is Hall))
            return;

        if (((Hall)currentBuilding).armResidents)
        {
            allWeaponsActiveBtn.SetActive(true);
            allWeaponsInactiveBtn.SetActive(false);
        }
        else
        {
            allWeaponsActiveBtn.SetActive(false);
            allWeaponsInactiveBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Forwards to the hall. The button's enabled state comes from CheckExpandTerritoryState, which
    /// Update refreshes every frame.
    /// </summary>
    public void ExpandTerritory()
    {
        if (!(currentBuilding is Hall))
            return;

        ((Hall)currentBuilding).ExpandTerritory();
    }

    /// <summary>
    /// Decides the expand button state in three steps: at the last territory size or refused by
    /// CanExpandTerritory means disabled with the "unable" topic; too expensive means disabled with
    /// a colour-tagged price; otherwise enabled. With territorySizes of length 4 and
    /// territorySizeIdx 3, 3 &gt;= 3 means no expansion is possible.
    /// </summary>
    private void CheckExpandTerritoryState()
    {
        Hall h = (Hall)currentBuilding;

        // The price lookup at territorySizeIdx + 1 below is reached only when the index is below
        // the last territorySizes index.
        bool cantExpand = h.territorySizeIdx >= GameManager.Instance.territorySizes.Length - 1;
        if (!cantExpand)
            cantExpand = !h.CanExpandTerritory();

        if (cantExpand)
        {
            expandTerritoryBtn.enabled = false;
            expandTerritorySound.enabled = false;
            expandTerritoryBtn.SetState(UIButtonColor.State.Disabled, true);
            expandTerritoryTooltip.topic = ScriptLocalization.Get("menu/buildings/expand_territory_unable");
        }
        else if (GameManager.Money - GameManager.Instance.territoryPrices[h.territorySizeIdx + 1] < GameManager.Instance.gameOverMoney)
        {
            // Shows the next size's price with thousand separators inside a colour tag, because
            // the money test failed.
            expandTerritoryTooltip.topic = string.Format(ScriptLocalization.Get("menu/buildings/expand_territory"), "[FF0000]$" + GameManager.Instance.territoryPrices[h.territorySizeIdx + 1].ToString("N0") + "[-]");
            expandTerritoryBtn.enabled = false;
            expandTerritorySound.enabled = false;
            expandTerritoryBtn.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            // For example, with territorySizeIdx 1 the price shown and tested is
            // territoryPrices[2].
            expandTerritoryTooltip.topic = string.Format(ScriptLocalization.Get("menu/buildings/expand_territory"), "$" + GameManager.Instance.territoryPrices[h.territorySizeIdx + 1].ToString("N0"));
            expandTerritoryBtn.enabled = true;
            expandTerritorySound.enabled = true;
            if (expandTerritoryBtn.state == UIButtonColor.State.Disabled)
                expandTerritoryBtn.SetState(UIButtonColor.State.Normal, true);
        }
    }

    /// <summary>
    /// Same money test and state handling as the settler wagon, using transportWagonCosts.
    /// </summary>
    private void CheckTransportWagonState()
    {
        if (GameManager.Money - GameManager.Instance.transportWagonCosts < GameManager.Instance.gameOverMoney)
        {
            transportWagonBtn.enabled = false;
            transportWagonBtn.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            transportWagonBtn.enabled = true;
            if (transportWagonBtn.state == UIButtonColor.State.Disabled)
                transportWagonBtn.SetState(UIButtonColor.State.Normal, true);
        }
    }

    /// <summary>
    /// The tab setters only record the tab. Update then switches the warehouse panels and
    /// ReArrangeWindow picks the height.
    /// </summary>
    public void SetInfoTab()
    {
        currentTab = BuildingProfileTab.Info;
    }

    public void SetWarehouseBlacklistTab()
    {
        currentTab = BuildingProfileTab.Blacklist;
    }

    /// <summary>
    /// Refreshes the distribution slots when switching to the slot tab, so the list shows current
    /// values.
    /// </summary>
    public void SetWarehouseSlotlistTab()
    {
        currentTab = BuildingProfileTab.Slotlist;
        warehouseUI.UpdateDistributionSlots();
    }

    /// <summary>
    /// Returns every pooled row to the "Gui" pool, hides each optional panel, removes the light
    /// circle and sets currentBuilding to null. SetBuilding calls it before anything else.
    /// </summary>
    public void Reset()
    {
        ClearConsumptionItems();
        ClearProductionItems();
        ClearProfileItems();
        ClearImprisonedItems();

        hotelUpgradeSettlerBtn.gameObject.SetActive(false);

        hotelUpgradeMerchantsBtn.gameObject.SetActive(false);

        processLabel.text = string.Empty;

        bankUI.SetActive(false);
        unemployedUI.SetActive(false);
        inhabitantsUI.SetActive(false);

        upgradeGO.SetActive(false);
        warehouseWaresUIGO.SetActive(false);
        imprisonedUI.SetActive(false);

        cropUI.SetActive(false);

        contractsIcon.SetActive(false);

        siloUI.SetActive(false);

        allWeaponsActiveBtn.SetActive(false);
        allWeaponsInactiveBtn.SetActive(false);

        // Removes the circle owned by the previous selection and forgets it, so a later Reset does
        // not remove it twice.
        if (buildCircle != null)
        {
            LightCircleManager.RemoveCircle(buildCircle);
            buildCircle = null;
        }

        // A new selection always starts on the Info tab.
        currentTab = BuildingProfileTab.Info;
        currentBuilding = null;

        soilQualityIcon.gameObject.SetActive(false);
        supplementaryFeedingIcon.gameObject.SetActive(false);

        settlerWagonBtn.gameObject.SetActive(false);
        expandTerritoryBtn.gameObject.SetActive(false);
        goToRoutesBtn.gameObject.SetActive(false);
        transportWagonBtn.gameObject.SetActive(false);

        horsesInfoUI.SetActive(false);
        hangBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tells every worker row to abort moving its radius. Does nothing when no building is
    /// selected.
    /// </summary>
    public void StopCircleMoving()
    {
        if (currentBuilding == null)
            return;

        for (int i = 0; i < profileItems.Count; i++)
        {
            profileItems[i].AbortRadiusMoving();
        }
    }

    /// <summary>
    /// Only the row matching the static currentCircleUpdate is updated. Other rows keep their
    /// circles unchanged.
    /// </summary>
    public void UpdateMovingCircle()
    {
        if (currentBuilding == null)
            return;

        for (int i = 0; i < profileItems.Count; i++)
        {
            if (currentCircleUpdate == profileItems[i])
            {
                profileItems[i].UpdateMovingCircle();
            }
        }
    }

    /// <summary>
    /// Same single-row forwarding as UpdateMovingCircle, but calls UpdateCircle.
    /// </summary>
    public void UpdateCircle()
    {
        if (currentBuilding == null)
            return;

        for (int i = 0; i < profileItems.Count; i++)
        {
            if (currentCircleUpdate == profileItems[i])
            {
                profileItems[i].UpdateCircle();
            }
        }
    }

    /// <summary>
    /// Runs every frame, and once more from SetBuilding. It times the destroy hold, updates the
    /// balance, and then builds either the construction view or the finished view with its
    /// type-specific panel and live storage values.
    /// </summary>
    public void Update()
    {
        if (!isActive)
            return;

        if (currentBuilding == null)
            return;

        // The overlay fills over 0.5 seconds of real time. Pressed at 10.0 and read at 10.25, the
        // fill is 0.25 / 0.5 = 0.5.
        if (destroyTimeStart != 0)
        {
            destroyBtnOverlay.fillAmount = (Time.realtimeSinceStartup - destroyTimeStart) / 0.5f;
            destroyBtnOverlayUnfinished.fillAmount = destroyBtnOverlay.fillAmount;
            GameTooltip.Show(destroyBtnOverlayUnfinished.gameObject, ScriptLocalization.Get("menu/destroy"), ScriptLocalization.Get("menu/destroy_desc"));

            // At 0.5 seconds or more the building is destroyed, and Update returns so no further
            // refresh touches the destroyed building.
            if (destroyTimeStart + 0.5f <= Time.realtimeSinceStartup)
            {
                DestroyBuilding();
                return;
            }
        }

        // A positive balance shows the income sprite. Zero or negative shows the cost sprite with
        // the sign removed: a balance of -12 shows "12", and 0 shows "0" as costs.
        if (!currentBuilding.Unfinished)
        {
            int balance = currentBuilding.BuildingBalance;

            if (balance > 0)
            {
                costIncomeLabel.text = balance.ToString();
                costIncomeTooltip.topic = ScriptLocalization.Get("menu/buildings/balance");
                costIncomeTooltip.description = string.Format(ScriptLocalization.Get("menu/buildings/balance_income"), costIncomeLabel.text);

                costIncomeInSprite.SetActive(true);
                costIncomeOutSprite.SetActive(false);
            }
            else
            {
                costIncomeLabel.text = (balance * -1).ToString();
                costIncomeTooltip.topic = ScriptLocalization.Get("menu/buildings/balance");
                costIncomeTooltip.description = string.Format(ScriptLocalization.Get("menu/buildings/balance_costs"), costIncomeLabel.text);

                costIncomeInSprite.SetActive(false);
                costIncomeOutSprite.SetActive(true);
            }
        }

        // Construction view: every finished-building panel is hidden, and only the build-up panel,
        // its picture, progress and resource rows are shown.
        if (currentBuilding.Unfinished)
        {
            titleUnfinished.text = currentBuilding.BuildingType.TranslatedTitle.ToUpper();

            buildUpUI.SetActive(true);
            buildingFinishedUI.SetActive(false);
            productionUI.SetActive(false);
            productionDedicatedLaborers.SetActive(false);
            personalUI.SetActive(false);
            hallTradingUIGO.SetActive(false);
            warehouseWaresUIGO.SetActive(false);
            warehouseSlotlistUIGO.SetActive(false);
            warehouseBlacklistUIGO.SetActive(false);
            warehouseBlacklistTab.SetActive(false);
            warehouseSlotTab.SetActive(false);
            digUpGraveyardBtn.SetActive(false);

            buildUpBuildingSprite.spriteName = currentBuilding.BuildingType.SpritePicture;
            NGUITools.MakePixelPerfect(buildUpBuildingSprite.transform);
            // BuildProgress is shown with no decimals and a percent sign.
            buildUpProgress.text = currentBuilding.BuildProgress.ToString("N0") + "%";

            // Only resources already present in buildUpResources update their row. A row for a
            // resource not yet delivered keeps its previous value.
            for (int i = 0; i < miniItems.Count; i++)
            {
                if (currentBuilding.buildUpResources.ContainsKey(miniItems[i].resource.ResourceType.entityType))
                {
                    miniItems[i].SetValue((int)currentBuilding.buildUpResources[miniItems[i].resource.ResourceType.entityType]);
                }
            }

            // Same three-way pause button choice as in SetBuilding, re-evaluated each frame so
            // external changes show.
            if (!currentBuilding.BuildingType.canPauseBuildUp)
            {
                csPauseBtn.SetActive(false);
                csUnPauseBtn.SetActive(false);
            }
            else if (currentBuilding.IsOutOfService)
            {
                csPauseBtn.SetActive(true);
                csUnPauseBtn.SetActive(false);
            }
            else
            {
                csPauseBtn.SetActive(false);
                csUnPauseBtn.SetActive(true);
            }
        }
        else
        {
            // Finished buildings never show the construction pause buttons.
            csPauseBtn.SetActive(false);
            csUnPauseBtn.SetActive(false);

            // For example, 150 hit points of 200 give a fill of 0.75.
            healthBar.fillAmount = currentBuilding.HitPoints / (float)currentBuilding.BuildingType.hitPoints;

            // Anything that is not a warehouse, and a Silo in any case, gets the info panel with
            // the warehouse tabs and lists hidden.
            if (!(currentBuilding is Warehouse) || currentBuilding is Silo)
            {
                warehouseBlacklistUIGO.SetActive(false);
                warehouseSlotlistUIGO.SetActive(false);
                warehouseBlacklistTab.SetActive(false);
                warehouseSlotTab.SetActive(false);
                infoUI.SetActive(true);
            }

            finishedBuildingSprite.spriteName = currentBuilding.BuildingType.SpritePicture;
            NGUITools.MakePixelPerfect(finishedBuildingSprite.transform);

            titleFinished.text = currentBuilding.BuildingType.TranslatedTitle.ToUpper();

            sellHorsesBtn.SetActive(false);

            // Only one warning is shown, checked in this order: empty work area, full local
            // storage, then a fountain without water.
            if (currentBuilding.WorkAreaEmpty())
            {
                infoLabel.text = ScriptLocalization.Get("buildings/messages/working_area_empty_info");
                infoLabel.gameObject.SetActive(true);
            }
            else if (currentBuilding.StorageFull)
            {
                infoLabel.text = ScriptLocalization.Get("menu/message_types/local_storage_full");
                infoLabel.gameObject.SetActive(true);
            }
            else if (currentBuilding is Fountain && !((Fountain)currentBuilding).IsWaterLeft())
            {
                infoLabel.text = ScriptLocalization.Get("buildings/messages/well_empty_info");
                infoLabel.gameObject.SetActive(true);
            }
            else
            {
                infoLabel.gameObject.SetActive(false);
            }

            if (currentBuilding is Hall)
            {

                // Binds the hall the first time it is seen finished. This covers a hall that
                // finished while it was selected, because SetBuilding nulled setHall.
                if (setHall == null)
                {
                    setHall = (Hall)currentBuilding;
                    hallTradingUI.SetHall(setHall);
                }
                CheckSettlerWagonState();
                CheckExpandTerritoryState();
                // Turns the buttons on only when they are not active in the hierarchy, so
                // SetActive is not repeated every frame.
                if (!settlerWagonBtn.gameObject.activeInHierarchy)
                    settlerWagonBtn.gameObject.SetActive(true);
                if (!expandTerritoryBtn.gameObject.activeInHierarchy)
                    expandTerritoryBtn.gameObject.SetActive(true);

                buildingFinishedUI.SetActive(true);
                hallTradingUIGO.SetActive(true);
                warehouseBlacklistTab.SetActive(false);
                warehouseSlotlistUIGO.SetActive(false);
                warehouseSlotTab.SetActive(false);
                warehouseWaresUIGO.SetActive(false);
                warehouseBlacklistUIGO.SetActive(false);
                buildUpUI.SetActive(false);
                productionUI.SetActive(false);
                productionDedicatedLaborers.SetActive(false);
                personalUI.SetActive(false);
                imprisonedUI.SetActive(false);
                inhabitantsUI.SetActive(false);
                digUpGraveyardBtn.SetActive(false);
                productionPauseBtn.SetActive(false);
                productionUnPauseBtn.SetActive(false);
                ReArrangeWindow();

            }
            else if (currentBuilding is Warehouse && !(currentBuilding is Silo))
            {
                // Lazy binding for a warehouse, matching the Hall case. The tabs are shown only
                // for non-NPC warehouses.
                if (setWarehouse == null)
                {
                    setWarehouse = (Warehouse)currentBuilding;
                    warehouseUI.SetWarehouse(setWarehouse);
                    if (!currentBuilding.BuildingType.isNPCBuilding)
                    {
                        warehouseBlacklistTab.SetActive(true);
                        warehouseSlotTab.SetActive(true);
                    }
                    warehouseWaresUIGO.SetActive(true);
                    warehouseBlacklistUIGO.SetActive(false);
                    warehouseSlotlistUIGO.SetActive(false);
                }
                buildingFinishedUI.SetActive(true);
                buildUpUI.SetActive(false);
                hallTradingUIGO.SetActive(false);
                productionUI.SetActive(false);
                productionDedicatedLaborers.SetActive(false);
                personalUI.SetActive(false);
                imprisonedUI.SetActive(false);
                inhabitantsUI.SetActive(false);
                productionPauseBtn.SetActive(false);
                productionUnPauseBtn.SetActive(false);
                digUpGraveyardBtn.SetActive(false);
                if (!currentBuilding.BuildingType.isNPCBuilding)
                {
                    warehouseBlacklistTab.SetActive(true);
                    warehouseSlotTab.SetActive(true);
                }
                // The tab chooses the visible panel: Slotlist or Blacklist show their list and
                // hide the info panel; any other tab shows info only.
                if (currentTab == BuildingProfileTab.Slotlist)
                {
                    warehouseBlacklistUIGO.SetActive(false);
                    warehouseSlotlistUIGO.SetActive(true);
                    infoUI.SetActive(false);
                }
                else if (currentTab == BuildingProfileTab.Blacklist)
                {
                    warehouseBlacklistUIGO.SetActive(true);
                    warehouseSlotlistUIGO.SetActive(false);
                    infoUI.SetActive(false);
                }
                else
                {
                    warehouseBlacklistUIGO.SetActive(false);
                    warehouseSlotlistUIGO.SetActive(false);
                    infoUI.SetActive(true);
                }
                // Shows or hides the upgrade panel for warehouses too, not only residential
                // buildings.
                CheckUpgradeBtn();
                ReArrangeWindow();

            }
            else if (currentBuilding is Bank)
            {
                buildingFinishedUI.SetActive(true);
                buildUpUI.SetActive(false);
                hallTradingUIGO.SetActive(false);
                productionUI.SetActive(false);
                productionDedicatedLaborers.SetActive(false);
                personalUI.SetActive(false);
                imprisonedUI.SetActive(false);
                inhabitantsUI.SetActive(false);
                digUpGraveyardBtn.SetActive(false);
                bankUI.SetActive(true);
                RefreshBankUI();
                productionPauseBtn.SetActive(false);
                productionUnPauseBtn.SetActive(false);
                ReArrangeWindow();

            }
            else
            {
                buildingFinishedUI.SetActive(true);
                buildUpUI.SetActive(false);
                hallTradingUIGO.SetActive(false);
                warehouseBlacklistTab.SetActive(false);
                warehouseSlotTab.SetActive(false);
                warehouseWaresUIGO.SetActive(false);
                warehouseBlacklistUIGO.SetActive(false);
                warehouseSlotlistUIGO.SetActive(false);
                // Construction mini rows are returned to the pool once the building is finished.
                ClearMiniItems();

                digUpGraveyardBtn.SetActive(false);

                // Residential buildings show inhabitants instead of production. The rows are
                // rebuilt when there are none or when their count differs from ResidentsAmount.
                if (currentBuilding.BuildingType.isResidentialBuilding)
                {
                    productionUI.SetActive(false);
                    productionDedicatedLaborers.SetActive(false);
                    imprisonedUI.SetActive(false);
                    inhabitantsUI.SetActive(true);
                    productionPauseBtn.SetActive(false);
                    productionUnPauseBtn.SetActive(false);
                    if (inhabitantsItems.Count == 0)
                    {
                        AddInhabitantsItems();
                    }
                    else if (inhabitantsItems.Count != currentBuilding.ResidentsAmount)
                    {
                        ClearInhabitantItems();
                        AddInhabitantsItems();
                    }
                    CheckUpgradeBtn();

                    if (currentBuilding is Hotel)
                        RefreshHotelUI();

                    MakeInhabitantsPixelPerfect();
                }
                else if (currentBuilding is Silo)
                {
                    // Silo panels are switched on and refreshed every frame, so fill changes
                    // appear while the silo is selected.
                    cropUI.SetActive(true);
                    siloUI.SetActive(true);
                    UpdateSiloUI();
                }
                else if (currentBuilding is Stable)
                {
                    productionUI.SetActive(false);
                    productionDedicatedLaborers.SetActive(false);
                    inhabitantsUI.SetActive(false);
                    imprisonedUI.SetActive(false);
                    horsesInfoUI.SetActive(true);
                    productionPauseBtn.SetActive(false);
                    productionUnPauseBtn.SetActive(false);

                    // amountHorses counts horse positions inside the stable, and horsesCount those
                    // that are occupied with the horse on its point. For example, "2 / 5", and the
                    // sell button appears only when the first number is above 0.
                    int horsesCount = 0;
                    int amountHorses = 0;

                    foreach (OccupiePosition op in currentBuilding.occupiePositions)
                    {
                        if (op.type == OccupiedType.Horse && op.isInside)
                        {
                            amountHorses++;
                            if (op.Occupied && op.onPoint)
                            {
                                horsesCount++;
                            }
                        }
                    }
                    horsesInfoLabel.text = horsesCount + " / " + amountHorses;
                    sellHorsesBtnTooltip.topic = string.Format(ScriptLocalization.Get("menu/sell_horse"), GameManager.Instance.moneyForAbondenedHorse);
                    if (horsesCount > 0)
                    {
                        sellHorsesBtn.SetActive(true);
                    }
                    else
                    {
                        sellHorsesBtn.SetActive(false);
                    }
                }
                else if (currentBuilding is TrainStation)
                {
                    contractsIcon.SetActive(true);
                    ContractsUI.CityId = currentBuilding.linkedMainBuildingEntityId;
                }
                else if (currentBuilding is Gibbet)
                {
                    CheckGallowUI();
                }
                else if (currentBuilding is Sheriff)
                {
                    productionUI.SetActive(false);
                    productionDedicatedLaborers.SetActive(false);
                    inhabitantsUI.SetActive(false);
                    imprisonedUI.SetActive(true);
                    productionPauseBtn.SetActive(false);
                    productionUnPauseBtn.SetActive(false);
                    // Counts the humans in prison now, so a new prisoner makes the rows rebuild.
                    lastImprisonedAmount = currentBuilding.workPositions.Count(wp => wp.occupiedBy != null && ((Human)wp.occupiedBy).inPrison);
                    // Drops at most one released prisoner row per frame before the count
                    // comparison below.
                    CheckImprisonedItems();
                    // Builds rows when there are none, and rebuilds all of them when the row count
                    // no longer matches the freshly counted prisoners.
                    if (imprisonedItems.Count == 0)
                    {
                        AddImprisonedItems();
                    }
                    else if (imprisonedItems.Count != lastImprisonedAmount)
                    {
                        ClearImprisonedItems();
                        AddImprisonedItems();
                    }
                    MakeImprisonedPixelPerfect();
                }
                else if (currentBuilding is Cemetery)
                {
                    productionPauseBtn.SetActive(false);
                    productionUnPauseBtn.SetActive(false);
                    // The dig-up button appears only when CanDigUp allows it.
                    if (((Cemetery)currentBuilding).CanDigUp())
                    {
                        digUpGraveyardBtn.SetActive(true);
                        // The price is colour-tagged when BankruptMoney is below
                        // moneyForDigUpCemetery.
                        digUpGraveyardBtnTooltip.topic = string.Format(ScriptLocalization.Get("menu/dig_up_cemetery"), (GameManager.BankruptMoney < GameManager.Instance.moneyForDigUpCemetery) ? "[FF0000]$" + GameManager.Instance.moneyForDigUpCemetery + "[-]" : "$" + GameManager.Instance.moneyForDigUpCemetery);
                    }
                    else
                    {
                        digUpGraveyardBtn.SetActive(false);
                    }
                }
                else
                {
                    // Field progress is the mean loadStep over all work positions, scaled by
                    // 100/6.
                    if (currentBuilding is CropField)
                    {
                        //Progress
                        float progress = 0f;
                        for (int i = 0; i < currentBuilding.workPositions.Length; i++)
                        {
                            progress += currentBuilding.workPositions[i].loadStep;
                        }

                        // For example, two positions with loadStep 3 and 6 give a mean of 4.5, and
                        // 4.5 / 6 * 100 = 75, shown as "75%".
                        progress /= currentBuilding.workPositions.Length;
                        progress = progress / 6f * 100f;
                        processLabel.text = progress.ToString("N0") + "%";

                    }

                    if (!(currentBuilding is CropField))
                    {
                        // Production rows are rebuilt when either list is empty, for example after
                        // a building finished while selected. A CropField keeps no production
                        // rows.
                        if (productionItemsBottom.Count == 0 || productionItemsTop.Count == 0)
                        {
                            ClearProductionItems();
                            AddProductionItems();
                        }
                    }

                    inhabitantsUI.SetActive(false);
                    imprisonedUI.SetActive(false);
                    // Counts every human whose dedicatedEntityId equals this building's id.
                    productionDedicatedLaborersLabel.text = GameCreatures.Humans.Where(h => h.dedicatedEntityId == currentBuilding.EntityId).Count().ToString();
                    // ProductionEffectivity is shown as a percentage: 0.8 becomes "80%".
                    productionEffectivityLabel.text = (currentBuilding.ProductionEffectivity * 100f).ToString("N0") + "%";
                }

                // When the row count differs from jobs.Length, AddProfileWorkerItems spawns one
                // row per job and appends them to profileItems without clearing first.
                if (isActive && profileItems.Count != currentBuilding.jobs.Length)
                {
                    AddProfileWorkerItems();
                }

                if (currentBuilding.jobs.Length == 0)
                {
                    personalUI.SetActive(false);
                }
                else
                {
                    personalUI.SetActive(true);
                    // For example, the translated personal text followed by " (2/3)" when two of
                    // three job rows have a human.
                    personalLineLabel.text = ScriptLocalization.Get("menu/personal") + " (" + GetPersonalAmount() + "/" + currentBuilding.jobs.Length + ")";
                }

                // Ingredient rows read the ForCrafting storage, truncated to int. A row whose
                // resource type is None gets the fountain's remaining water instead, when the
                // building is a Fountain.
                for (int i = 0; i < productionItemsBottom.Count; i++)
                {
                    if (productionItemsBottom[i].resource.entityType != EntityType.None)
                    {
                        float amount = currentBuilding.GetAmountOfStorageResource(productionItemsBottom[i].resource.entityType, SlotType.ForCrafting);
                        productionItemsBottom[i].SetValue((int)amount);
                    }
                    else if (currentBuilding is Fountain)
                    {
                        productionItemsBottom[i].SetAllValue(((Fountain)currentBuilding).waterLeft);
                    }
                }

                for (int i = 0; i < productionItemsTop.Count; i++)
                {
                    if (productionItemsTop[i].resource.entityType != EntityType.None)
                    {
                        // Result rows read storage with GameManager.SlotTypeHighestBitMask cast to
                        // SlotType, rather than a single named slot type.
                        float amount = currentBuilding.GetAmountOfStorageResource(productionItemsTop[i].resource.entityType, (SlotType)GameManager.SlotTypeHighestBitMask);
                        productionItemsTop[i].SetValue((int)amount);
                    }
                }

                if (!currentBuilding.BuildingType.isNPCBuilding)
                {
                    // Builds consumption rows lazily when a non-NPC building has goods but no rows
                    // yet.
                    if (currentBuilding.BuildingType.consumptionGoods.Length > 0 && consumptionGoodsItems.Count == 0)
                    {
                        ClearConsumptionItems();
                        AddConsumptionItems();
                    }
                }

                // Refreshes every consumption row from the ForConsumption slots, then re-applies
                // pixel-perfect sizing to the table.
                if (consumptionGoodsItems.Count != 0 && !currentBuilding.BuildingType.isNPCBuilding)
                {
                    consumptionGoodsUI.SetActive(true);
                    for (int i = 0; i < consumptionGoodsItems.Count; i++)
                    {
                        float amount = currentBuilding.GetAmountOfStorageResource(consumptionGoodsItems[i].resource.resource.ResourceType.entityType, SlotType.ForConsumption);
                        consumptionGoodsItems[i].SetValue((int)amount);
                    }

                    NGUITools.MakePixelPerfect(consumptionGoodsTable.transform);
                }

                // Re-sizes the window every frame, so panels switched on above are accounted for.
                ReArrangeWindow();
            }
        }
    }

    /// <summary>
    /// Fills and shows the upgrade panel only when it is hidden and the building can upgrade, so
    /// the costs are computed once rather than every frame. It hides the panel once CanUpgrade
    /// turns false.
    /// </summary>
    private void CheckUpgradeBtn()
    {
        if (!upgradeGO.activeInHierarchy && currentBuilding.CanUpgrade)
        {
            planksAmount.gameObject.SetActive(false);
            stoneAmount.gameObject.SetActive(false);
            metalPartsAmount.gameObject.SetActive(false);
            // Only planks, stone and metal parts among the next type's build resources get a row.
            // Any other resource type is not shown.
            for (int i = 0; i < currentBuilding.BuildingType.nextUpgradeBuilding.buildResources.Length; i++)
            {
                if (currentBuilding.BuildingType.nextUpgradeBuilding.buildResources[i].ResourceType.entityType == EntityType.WoodenPlank)
                {
                    planksAmount.SetResource(EntityType.WoodenPlank, currentBuilding.BuildingType.nextUpgradeBuilding.buildResources[i].Amount);
                    planksAmount.gameObject.SetActive(true);
                }
                else if (currentBuilding.BuildingType.nextUpgradeBuilding.buildResources[i].ResourceType.entityType == EntityType.Stone)
                {
                    stoneAmount.SetResource(EntityType.Stone, currentBuilding.BuildingType.nextUpgradeBuilding.buildResources[i].Amount);
                    stoneAmount.gameObject.SetActive(true);
                }
                else if (currentBuilding.BuildingType.nextUpgradeBuilding.buildResources[i].ResourceType.entityType == EntityType.MetalParts)
                {
                    metalPartsAmount.SetResource(EntityType.MetalParts, currentBuilding.BuildingType.nextUpgradeBuilding.buildResources[i].Amount);
                    metalPartsAmount.gameObject.SetActive(true);
                }
            }

            upgradeTooltip.topic = string.Format(ScriptLocalization.Get("menu/buildings/upgrade"), currentBuilding.BuildingType.nextUpgradeBuilding.TranslatedTitle);
            // The description key is the next type's titleLocFile in lower case plus "_desc". It
            // is formatted with that type's dRentTenant value.
            upgradeTooltip.description = string.Format(ScriptLocalization.Get(currentBuilding.BuildingType.nextUpgradeBuilding.titleLocFile.ToString().ToLower() + "_desc"), currentBuilding.BuildingType.nextUpgradeBuilding.dRentTenant.Get());
            if (!upgradeGO.activeInHierarchy)
            {
                upgradeGO.SetActive(true);
            }

            // Rounds the three mini items' transforms through VectorUtils.Round after they are
            // shown.
            GameUtils.VectorUtils.Round(planksAmount.transform);
            GameUtils.VectorUtils.Round(stoneAmount.transform);
            GameUtils.VectorUtils.Round(metalPartsAmount.transform);
        }
        else if (upgradeGO.activeInHierarchy && !currentBuilding.CanUpgrade)
        {
            // Hides the panel once the building can no longer upgrade.
            upgradeGO.SetActive(false);
        }
    }

    /// <summary>
    /// Forwards to the building's own Upgrade. The panel hides on the next Update if CanUpgrade
    /// turns false.
    /// </summary>
    public void Upgrade()
    {
        if (currentBuilding == null)
            return;

        currentBuilding.Upgrade();
    }

    /// <summary>
    /// Frees the laborer assigned to this building by setting its dedicatedEntityId to 0. Does
    /// nothing when none is assigned.
    /// </summary>
    public void RemoveDedicatedLaborer()
    {
        if (currentBuilding == null)
            return;

        Human dedicatedLaborer = Human.GetAssignedLaborer(currentBuilding.EntityId);
        if (dedicatedLaborer == null)
            return;

        dedicatedLaborer.dedicatedEntityId = 0;
    }

    /// <summary>
    /// Takes an unassigned laborer belonging to the linked main building and dedicates them to this
    /// building by its EntityId.
    /// </summary>
    public void AddDedicatedLaborer()
    {
        if (currentBuilding == null)
            return;

        Human freeLaborer = Human.GetUnassignedLaborer(currentBuilding.linkedMainBuildingEntityId);
        if (freeLaborer == null)
            return;

        freeLaborer.dedicatedEntityId = currentBuilding.EntityId;
    }

    /// <summary>
    /// The button that triggers this is shown only for a Stable with at least one horse on its
    /// point.
    /// </summary>
    public void SellHorses()
    {
        ((Stable)currentBuilding).SellRandomHorse();
    }

    public void DigUpCemetery()
    {
        ((Cemetery)currentBuilding).DigUp();
    }

    /// <summary>
    /// Marks the building out of service and swaps both button pairs. The *PauseBtn objects are
    /// visible while paused and the *UnPauseBtn objects while running.
    /// </summary>
    public void PauseProduction()
    {
        currentBuilding.IsOutOfService = true;
        productionPauseBtn.SetActive(true);
        productionUnPauseBtn.SetActive(false);
        csPauseBtn.SetActive(true);
        csUnPauseBtn.SetActive(false);
    }

    public void UnpauseProduction()
    {
        currentBuilding.IsOutOfService = false;
        productionPauseBtn.SetActive(false);
        productionUnPauseBtn.SetActive(true);
        csPauseBtn.SetActive(false);
        csUnPauseBtn.SetActive(true);
    }

    /// <summary>
    /// Returns each build-up mini row to the "Gui" pool and empties the list. An empty list returns
    /// at once.
    /// </summary>
    private void ClearMiniItems()
    {
        if (miniItems.Count == 0)
            return;

        for (int i = 0; i < miniItems.Count; i++)
        {
            PoolManager.Pools["Gui"].Despawn(miniItems[i].transform, string.Empty, true, true);
        }
        miniItems.Clear();
    }

    /// <summary>
    /// Clears both production lists and hides the instant pickup button. Callers that need the
    /// button must show it again afterwards.
    /// </summary>
    private void ClearProductionItems()
    {
        for (int i = 0; i < productionItemsTop.Count; i++)
        {
            PoolManager.Pools["Gui"].Despawn(productionItemsTop[i].transform, string.Empty, true, true);
        }
        productionItemsTop.Clear();
        ClearProductionItemsBottom();

        instantPickupBtn.SetActive(false);
    }

    private void ClearProductionItemsBottom()
    {
        for (int i = 0; i < productionItemsBottom.Count; i++)
        {
            PoolManager.Pools["Gui"].Despawn(productionItemsBottom[i].transform, string.Empty, true, true);
        }
        productionItemsBottom.Clear();
    }

    /// <summary>
    /// Switches the active production result, then rebuilds only the ingredient rows, because
    /// ingredients depend on productionIdx.
    /// </summary>
    public void ChangeProductionResults(int idx)
    {
        UpdateProductionResults(idx);
        ClearProductionItemsBottom();
        AddBottomProductionItems();
    }

    /// <summary>
    /// Stores the index. With a single production result nothing else changes. With two results,
    /// the matching lane is shown and the other result icon gets a curtain.
    /// </summary>
    public void UpdateProductionResults(int idx)
    {
        currentBuilding.productionIdx = idx;

        if (currentBuilding.BuildingType.productionResults.Length == 1)
            return;

        // Assumes productionItemsTop holds the two result rows that AddProductionItems creates
        // when there is more than one result.
        if (currentBuilding.productionIdx == 0)
        {
            productionLeftLaneRoot.SetActive(true);
            productionRightLaneRoot.SetActive(false);

            productionItemsTop[0].ShowCurtain(false);
            productionItemsTop[1].ShowCurtain(true);
        }
        else if (currentBuilding.productionIdx == 1)
        {
            productionLeftLaneRoot.SetActive(false);
            productionRightLaneRoot.SetActive(true);

            productionItemsTop[0].ShowCurtain(true);
            productionItemsTop[1].ShowCurtain(false);
        }
    }

    /// <summary>
    /// Spawns one row per consumption good under the consumption table and shows the panel when
    /// there is at least one good.
    /// </summary>
    private void AddConsumptionItems()
    {
        if (currentBuilding.BuildingType.consumptionGoods.Length > 0)
        {
            consumptionGoodsUI.SetActive(true);
        }
        for (int i = 0; i < currentBuilding.BuildingType.consumptionGoods.Length; i++)
        {
            Transform tr = PoolManager.Pools["Gui"].Spawn("WoodSlotConsumptionItem", consumptionGoodsTable.transform);
            // The row name is "0", the index and the entity type: for example, "01" plus the type
            // name for index 1.
            tr.name = "0" + i.ToString() + currentBuilding.BuildingType.consumptionGoods[i].resource.ResourceType.entityType.ToString();
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            ConsumptionGoodItem consumptionGoodItem = tr.GetComponent<ConsumptionGoodItem>();
            consumptionGoodItem.SetResource(currentBuilding.BuildingType.consumptionGoods[i]);
            consumptionGoodsItems.Add(consumptionGoodItem);
        }
        consumptionGoodsTable.repositionNow = true;
        NGUITools.MakePixelPerfect(consumptionGoodsTable.transform);
    }

    /// <summary>
    /// Despawns every consumption row, empties the list and hides the panel. SetBuilding, Reset and
    /// Update all rely on this leaving the panel closed.
    /// </summary>
    private void ClearConsumptionItems()
    {
        for (int i = 0; i < consumptionGoodsItems.Count; i++)
        {
            PoolManager.Pools["Gui"].Despawn(consumptionGoodsItems[i].transform, string.Empty, true, true);
        }
        consumptionGoodsItems.Clear();
        consumptionGoodsUI.SetActive(false);
    }

    /// <summary>
    /// With no ingredients, the production panel stays hidden and only the pause buttons are set,
    /// following canShutDown and IsOutOfService. Otherwise it builds the ingredient rows, one or
    /// two result rows, and the laborer and pickup controls.
    /// </summary>
    private void AddProductionItems()
    {
        if (currentBuilding.BuildingType.productionIngredients.Length == 0)
        {
            productionUI.SetActive(false);
            productionDedicatedLaborers.SetActive(false);

            if (!currentBuilding.BuildingType.canShutDown)
            {
                productionPauseBtn.SetActive(false);
                productionUnPauseBtn.SetActive(false);
            }
            else if (currentBuilding.IsOutOfService)
            {
                productionPauseBtn.SetActive(true);
                productionUnPauseBtn.SetActive(false);
            }
            else
            {
                productionPauseBtn.SetActive(false);
                productionUnPauseBtn.SetActive(true);
            }
            instantPickupBtn.SetActive(false);
            return;
        }

        // Becomes true when any ingredient or result has a type other than None. That decides
        // whether the dedicated laborers and instant pickup controls appear.
        bool isAmountGreaterThanZero = false;

        isAmountGreaterThanZero = AddBottomProductionItems();

        // Two or more results get exactly two top rows, one under each icon root, built from the
        // first resource of results 0 and 1.
        if (currentBuilding.BuildingType.productionResults.Length > 1)
        {
            Transform tr = PoolManager.Pools["Gui"].Spawn("WoodSlotProductionItem", productionTopTable.transform);
            tr.name = "01" + currentBuilding.BuildingType.productionResults[0].productionResources[0].entityType.ToString();
            // Re-parented from the top table to the left icon root, so the table does not lay this
            // row out.
            tr.parent = productionLeftIconRoot;
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            ProductionResourceItem productionResourceItem = tr.GetComponent<ProductionResourceItem>();
            productionResourceItem.SetResource(currentBuilding.BuildingType.productionResults[0].productionResources[0]);
            productionResourceItem.productionIdx = 0;
            productionItemsTop.Add(productionResourceItem);
            // Deactivating and reactivating runs the row's OnDisable and OnEnable handlers after
            // the re-parenting.
            tr.gameObject.SetActive(false);
            tr.gameObject.SetActive(true);

            Transform tr2 = PoolManager.Pools["Gui"].Spawn("WoodSlotProductionItem", productionTopTable.transform);
            tr2.name = "02" + currentBuilding.BuildingType.productionResults[1].productionResources[0].entityType.ToString();
            tr2.parent = productionRightIconRoot;
            tr2.localScale = Vector3.one;
            tr2.localPosition = Vector3.zero;
            ProductionResourceItem productionResourceItem2 = tr2.GetComponent<ProductionResourceItem>();
            productionResourceItem2.SetResource(currentBuilding.BuildingType.productionResults[1].productionResources[0]);
            productionResourceItem2.productionIdx = 1;
            productionItemsTop.Add(productionResourceItem2);
            tr2.gameObject.SetActive(false);
            tr2.gameObject.SetActive(true);

            // Applies the current productionIdx, so the lanes and curtains match the stored
            // choice.
            UpdateProductionResults(currentBuilding.productionIdx);

            if (currentBuilding.BuildingType.productionResults[0].productionResources[0].entityType != EntityType.None)
            {
                isAmountGreaterThanZero = true;
            }

            if (currentBuilding.BuildingType.productionResults[1].productionResources[0].entityType != EntityType.None)
            {
                isAmountGreaterThanZero = true;
            }

        }
        else
        {
            // A single result lists all of its resources as top rows in the table, and both lanes
            // are hidden.
            for (int i = 0; i < currentBuilding.BuildingType.productionResults[currentBuilding.productionIdx].productionResources.Length; i++)
            {
                Transform tr = PoolManager.Pools["Gui"].Spawn("WoodSlotProductionItem", productionTopTable.transform);
                tr.name = "0" + i.ToString() + currentBuilding.BuildingType.productionResults[currentBuilding.productionIdx].productionResources[i].entityType.ToString();
                tr.localScale = Vector3.one;
                tr.localPosition = Vector3.zero;
                ProductionResourceItem productionResourceItem = tr.GetComponent<ProductionResourceItem>();
                productionResourceItem.SetResource(currentBuilding.BuildingType.productionResults[currentBuilding.productionIdx].productionResources[i]);
                // Every row here gets productionIdx 0. Ingredient rows get -1, and the two-result
                // rows get 0 and 1.
                productionResourceItem.productionIdx = 0;
                productionItemsTop.Add(productionResourceItem);

                if (currentBuilding.BuildingType.productionResults[currentBuilding.productionIdx].productionResources[i].entityType != EntityType.None)
                {
                    isAmountGreaterThanZero = true;
                }
            }

            productionLeftLaneRoot.SetActive(false);
            productionRightLaneRoot.SetActive(false);
        }
        // The tables are re-laid out and toggled, so their components run OnDisable and OnEnable
        // with the new rows.
        productionTopTable.repositionNow = true;

        productionTopTable.gameObject.SetActive(false);
        productionTopTable.gameObject.SetActive(true);

        productionBottomTable.gameObject.SetActive(false);
        productionBottomTable.gameObject.SetActive(true);

        productionUI.SetActive(true);

        if (isAmountGreaterThanZero)
        {
            productionDedicatedLaborers.SetActive(true);
            instantPickupBtn.SetActive(true);
        }
        else
        {
            productionDedicatedLaborers.SetActive(false);
            instantPickupBtn.SetActive(false);
        }

        // Same convention as PauseProduction: out of service shows the pause button, running shows
        // the unpause button.
        if (currentBuilding.IsOutOfService)
        {
            productionPauseBtn.SetActive(true);
            productionUnPauseBtn.SetActive(false);
        }
        else
        {
            productionPauseBtn.SetActive(false);
            productionUnPauseBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns one ingredient row per resource of the current productionIdx. It returns true when
    /// any of them has a type other than None.
    /// </summary>
    private bool AddBottomProductionItems()
    {

        bool isAmountGreaterThanZero = false;
        for (int i = 0; i < currentBuilding.BuildingType.productionIngredients[currentBuilding.productionIdx].productionResources.Length; i++)
        {
            Transform tr = PoolManager.Pools["Gui"].Spawn("WoodSlotProductionItem", productionBottomTable.transform);
            tr.name = "0" + i.ToString() + currentBuilding.BuildingType.productionIngredients[currentBuilding.productionIdx].productionResources[i].entityType.ToString();
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            ProductionResourceItem productionResourceItem = tr.GetComponent<ProductionResourceItem>();
            productionResourceItem.SetResource(currentBuilding.BuildingType.productionIngredients[currentBuilding.productionIdx].productionResources[i]);
            // -1 marks these rows as ingredients, apart from result rows, which carry 0 or 1.
            productionResourceItem.productionIdx = -1;
            productionItemsBottom.Add(productionResourceItem);

            if (currentBuilding.BuildingType.productionIngredients[currentBuilding.productionIdx].productionResources[i].entityType != EntityType.None)
            {
                isAmountGreaterThanZero = true;
            }
        }
        productionBottomTable.repositionNow = true;

        return isAmountGreaterThanZero;
    }

    /// <summary>
    /// Spawns one profile row per job in the order of currentBuilding.jobs, then writes the
    /// "filled/total" line. A building with no jobs returns before touching the label.
    /// </summary>
    private void AddProfileWorkerItems()
    {
        if (currentBuilding.jobs.Length == 0)
        {
            return;
        }

        for (int i = 0; i < currentBuilding.jobs.Length; i++)
        {
            Transform tr = PathologicalGames.PoolManager.Pools["Gui"].Spawn("ProfileItem", personalTable.transform);
            // The object name starts with the job index, for example "0_profileItem" for the first
            // job.
            tr.gameObject.name = i + "_profileItem";
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            ProfileItem profileItem = tr.GetComponent<ProfileItem>();
            profileItem.SetJob(currentBuilding.jobs[i], currentBuilding);
            profileItems.Add(profileItem);
        }

        personalTable.repositionNow = true;

        // Toggled so its components run OnDisable and OnEnable after the rows are added.
        personalTable.gameObject.SetActive(false);
        personalTable.gameObject.SetActive(true);


        personalLineLabel.text = ScriptLocalization.Get("menu/personal") + " (" + GetPersonalAmount() + "/" + currentBuilding.jobs.Length + ")";
    }

    /// <summary>
    /// Counts rows whose human is set. With three rows and one human missing, it returns 2.
    /// </summary>
    private int GetPersonalAmount()
    {
        int amount = 0;
        for (int i = 0; i < profileItems.Count; i++)
        {
            if (profileItems[i].human != null)
            {
                amount++;
            }
        }
        return amount;
    }

    /// <summary>
    /// Calls Reset on each row before despawning it, then sets the label back to the plain
    /// translated personal text.
    /// </summary>
    private void ClearProfileItems()
    {
        if (profileItems.Count > 0)
        {
            for (int i = 0; i < profileItems.Count; i++)
            {
                profileItems[i].Reset();
                PoolManager.Pools["Gui"].Despawn(profileItems[i].transform, string.Empty, true, true);
            }
            profileItems.Clear();
        }

        personalLineLabel.text = ScriptLocalization.Get("menu/personal");
    }

    /// <summary>
    /// Finds the first row whose human has left prison, removes it from the list and despawns it.
    /// Only one row is handled per call.
    /// </summary>
    private void CheckImprisonedItems()
    {
        ImprisonedItem imprisonedItemToDelete = null;
        for (int i = 0; i < imprisonedItems.Count; i++)
        {
            if (!imprisonedItems[i].human.inPrison)
            {
                imprisonedItemToDelete = imprisonedItems[i];
                // Breaking here keeps the list unchanged while it is being iterated; the removal
                // happens after the loop.
                break;
            }
        }

        if (imprisonedItemToDelete != null)
        {
            imprisonedItems.Remove(imprisonedItemToDelete);
            RemoveImprisonedItem(imprisonedItemToDelete);
        }
    }

    /// <summary>
    /// Despawns every prisoner row, then clears the list once, after the loop.
    /// </summary>
    private void ClearImprisonedItems()
    {
        if (imprisonedItems.Count > 0)
        {
            for (int i = 0; i < imprisonedItems.Count; i++)
            {
                RemoveImprisonedItem(imprisonedItems[i]);
            }
            imprisonedItems.Clear();
        }
    }

    private void RemoveImprisonedItem(ImprisonedItem item)
    {
        PoolManager.Pools["Gui"].Despawn(item.transform, string.Empty, true, true);
    }

    private void ClearInhabitantItems()
    {
        if (inhabitantsItems.Count > 0)
        {
            for (int i = 0; i < inhabitantsItems.Count; i++)
            {
                PoolManager.Pools["Gui"].Despawn(inhabitantsItems[i].transform, string.Empty, true, true);
            }
            inhabitantsItems.Clear();
            inhabitantsLineLabel.text = ScriptLocalization.Get("menu/inhabitants");
        }
    }

    /// <summary>
    /// Adds a row for each occupied work position whose human is in prison. Empty positions and
    /// occupants not in prison are skipped.
    /// </summary>
    private void AddImprisonedItems()
    {
        if (!currentBuilding.HasOccupiedWorkPosition())
        {
            return;
        }

        for (int i = 0; i < currentBuilding.workPositions.Length; i++)
        {

            if (currentBuilding.workPositions[i].occupiedBy == null)
                continue;

            // occupiedBy is cast to Human here, so prison work positions are expected to hold
            // humans.
            if (!((Human)currentBuilding.workPositions[i].occupiedBy).inPrison)
                continue;

            Transform tr = PathologicalGames.PoolManager.Pools["Gui"].Spawn("ImprisonedItem", imprisonedTable.transform);
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            ImprisonedItem imprisonedItem = tr.GetComponent<ImprisonedItem>();
            imprisonedItem.SetHuman((Human)currentBuilding.workPositions[i].occupiedBy);
            imprisonedItems.Add(imprisonedItem);
        }
        imprisonedTable.repositionNow = true;

        imprisonedTable.gameObject.SetActive(false);
        imprisonedTable.gameObject.SetActive(true);

        // The string must match the method name below. After 0.1 seconds it resets the prisoner
        // scroll bar to the top.
        Invoke("MakePixelPerfectImprisoned", 0.1f);
    }

    /// <summary>
    /// Only resets the scroll bar value to 0.
    /// </summary>
    private void MakePixelPerfectImprisoned()
    {
        imprisonedScrollBar.value = 0f;
    }

    /// <summary>
    /// Spawns a row for each inhabitant slot holding a humanId that still resolves to a human.
    /// Slots with id 0 are skipped.
    /// </summary>
    private void AddInhabitantsItems()
    {
        if (currentBuilding.inhabitants.Length == 0)
        {
            return;
        }

        for (int i = 0; i < currentBuilding.inhabitants.Length; i++)
        {
            if (currentBuilding.inhabitants[i].humanId == 0)
            {
                continue;
            }

            Human h = WorldEventHandler.Instance.GetCreatures.Get().HumansById(currentBuilding.inhabitants[i].humanId);

            // An id that no longer resolves is set to 0 on the building, so later lookups skip
            // that slot.
            if (h == null)
            {
                currentBuilding.inhabitants[i].humanId = 0;
                continue;
            }

            Transform tr = PathologicalGames.PoolManager.Pools["Gui"].Spawn("InhabitantItem", inhabitantsTable.transform);
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            InhabitantItem inhabitantItem = tr.GetComponent<InhabitantItem>();
            inhabitantItem.SetHuman(h);
            inhabitantsItems.Add(inhabitantItem);
        }
        // The label shows rows against slots: four humans in six slots read "(4/6)".
        inhabitantsLineLabel.text = ScriptLocalization.Get("menu/inhabitants") + " (" + inhabitantsItems.Count + "/" + currentBuilding.inhabitants.Length + ")";

        inhabitantsScrollBar.value = 0f;
        // With four rows or fewer the mouse wheel does not scroll the list. With five or more it
        // scrolls at factor 1.
        if (inhabitantsItems.Count <= 4)
        {
            inhabitantsScrollView.scrollWheelFactor = 0f;
        }
        else
        {
            inhabitantsScrollView.scrollWheelFactor = 1f;
        }

        inhabitantsTable.repositionNow = true;

        inhabitantsTable.gameObject.SetActive(false);
        inhabitantsTable.gameObject.SetActive(true);

    }

    /// <summary>
    /// Chooses the priority icon: priorities 1 to 3 get their own sprite, and any other value uses
    /// "icon_buildprio_null".
    /// </summary>
    private void SetUnfinishedPrioSprite()
    {
        if (currentBuilding == null)
            return;

        if (currentBuilding is Hall)
        {
            buildUpPrioGo.SetActive(false);
        }
        else
        {
            buildUpPrioGo.SetActive(true);
        }

        string sprite = "icon_buildprio_null";

        if (currentBuilding.priority == 1)
        {
            sprite = "icon_buildprio_1";
        }
        else if (currentBuilding.priority == 2)
        {
            sprite = "icon_buildprio_2";
        }
        else if (currentBuilding.priority == 3)
        {
            sprite = "icon_buildprio_3";
        }

        buildUpPrioSprite.spriteName = sprite;
        buildUpPrioSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Cycles priority 0 → 1 → 2 → 3 → 0 and refreshes the icon.
    /// </summary>
    public void UpThePrio()
    {
        if (currentBuilding.priority == 3)
        {
            currentBuilding.priority = 0;
        }
        else
        {
            currentBuilding.priority += 1;
        }

        SetUnfinishedPrioSprite();
    }

    /// <summary>
    /// Forwards to the building's InstantPickup when one is selected.
    /// </summary>
    public void InstantPickup()
    {
        if (currentBuilding == null)
            return;

        currentBuilding.InstantPickup();
    }

    /// <summary>
    /// Starts the timed hold that Update completes after 0.5 seconds. The ticker sound starts only
    /// if that sound group is not already playing.
    /// </summary>
    public void PressDestroy()
    {
        destroyTimeStart = Time.realtimeSinceStartup;

        if (!MasterAudio.IsSoundGroupPlaying("destroyticker"))
            MasterAudio.PlaySoundAndForget("destroyticker");
    }

    /// <summary>
    /// Cancels the hold. Resetting destroyTimeStart to 0 stops Update's countdown, and both
    /// overlays return to empty.
    /// </summary>
    public void ReleaseDestroy()
    {
        destroyTimeStart = 0;
        destroyBtnOverlay.fillAmount = 0;
        destroyBtnOverlayUnfinished.fillAmount = 0;

        MasterAudio.StopAllOfSound("destroyticker");
    }

    /// <summary>
    /// Destroys the building and then cancels the hold state, so the timer and ticker do not carry
    /// over to the next selection.
    /// </summary>
    public void DestroyBuilding()
    {
        if (currentBuilding == null)
            return;

        currentBuilding.DestroyBuilding(false);
        ReleaseDestroy();
    }

    /// <summary>
    /// Applies the same money test as CheckSettlerWagonState before buying.
    /// </summary>
    public void BuySettlerWagon()
    {
        if (currentBuilding is Hall && GameManager.Money - GameManager.Instance.settlerWagonCosts >= GameManager.Instance.gameOverMoney)
        {
            ((Hall)currentBuilding).BuySettlerWagon();
        }
    }

    /// <summary>
    /// Applies the same money test as CheckTransportWagonState before buying.
    /// </summary>
    public void BuyTransportWagon()
    {
        if (currentBuilding is Tradingpost && GameManager.Money - GameManager.Instance.transportWagonCosts >= GameManager.Instance.gameOverMoney)
        {
            ((Tradingpost)currentBuilding).BuyTransportWagon();
        }
    }

    /// <summary>
    /// Hangs someone only while the gibbet's HungHuman slot is empty.
    /// </summary>
    public void Hang()
    {
        if (currentBuilding is Gibbet)
        {
            Gibbet g = (Gibbet)currentBuilding;
            if (g.HungHuman == null)
            {
                g.HangSomeone();
            }
        }
    }

    /// <summary>
    /// Computes the background height from the visible panels and the building type, and moves some
    /// panels and the pickup button. For example, a plain production building with workers and no
    /// warning gets 145 + 124 + 210 = 479, with paper at 474.
    /// </summary>
    private void ReArrangeWindow()
    {

        // Base height before any optional panel is added.
        int newHeightWood = 145;

        if (personalUI.activeSelf)
        {
            newHeightWood += 124;
        }

        // The personal panel's y is 125 for a CropField, 182 when neither production nor prisoners
        // are shown, and 0 otherwise.
        if (currentBuilding is CropField)
        {
            Vector3 middlePos = personalUI.transform.localPosition;
            middlePos.y = 125f;
            personalUI.transform.localPosition = middlePos;
            instantPickupBtn.transform.localPosition = new Vector3(75, -159, 0);
        }
        else if (!productionUI.activeSelf && !imprisonedUI.activeSelf)
        {
            Vector3 middlePos = personalUI.transform.localPosition;
            middlePos.y = 182f;
            personalUI.transform.localPosition = middlePos;
        }
        else
        {
            Vector3 middlePos = personalUI.transform.localPosition;
            middlePos.y = 0f;
            personalUI.transform.localPosition = middlePos;
        }

        // Consumption adds 95 when the personal panel is also visible and 104 when it is alone.
        if (personalUI.activeSelf && consumptionGoodsUI.activeSelf)
        {
            newHeightWood += 95;
        }
        else if (consumptionGoodsUI.activeSelf)
        {
            newHeightWood += 104;
        }

        // The consumption panel's y follows which panels sit above it. When none of these
        // conditions holds, its position is left unchanged.
        if (inhabitantsUI.activeSelf)
        {
            consumptionGoodsUI.transform.localPosition = new Vector3(0, -83, 0);
        }
        else if (personalUI.activeSelf && consumptionGoodsUI.activeSelf && !productionUI.activeSelf)
        {
            consumptionGoodsUI.transform.localPosition = new Vector3(0, -85, 0);
        }
        else if (personalUI.activeSelf && !productionUI.activeSelf)
        {
            consumptionGoodsUI.transform.localPosition = new Vector3(0, -75, 0);
        }

        // Only the first matching case adds its height. Inhabitants with an upgrade add 190 and
        // move the upgrade panel to -215; without an upgrade they add 115.
        if (inhabitantsUI.activeSelf && currentBuilding.CanUpgrade)
        {
            upgradeGO.transform.localPosition = upgradeGO.transform.localPosition.ToY(-215);
            newHeightWood += 190;
        }
        else if (inhabitantsUI.activeSelf)
        {
            newHeightWood += 115;
        }
        else if (productionUI.activeSelf)
        {
            newHeightWood += 210;
        }
        else if (imprisonedUI.activeSelf || hallTradingUIGO.activeSelf)
        {
            newHeightWood += 198;
        }
        else if (warehouseWaresUIGO.activeSelf && currentBuilding.CanUpgrade)
        {
            // A warehouse that can upgrade moves the upgrade panel to -250 and adds 330 on the
            // Info tab, or 260 on the other tabs.
            upgradeGO.transform.localPosition = upgradeGO.transform.localPosition.ToY(-250);

            if (currentTab != BuildingProfileTab.Info)
            {
                newHeightWood += 260;
            }
            else
            {
                newHeightWood += 330;
            }
        }
        else if (warehouseWaresUIGO.activeSelf)
        {
            // Without an upgrade, a WarehouseBig adds 460 on Info and 260 on other tabs, and any
            // other warehouse adds 245.
            if (currentBuilding is WarehouseBig)
            {
                if (currentTab != BuildingProfileTab.Info)
                {
                    newHeightWood += 260;
                }
                else
                {
                    newHeightWood += 460;
                }
            }
            else
            {
                newHeightWood += 245;
            }
        }
        else if (warehouseBlacklistUIGO.activeSelf || warehouseSlotlistUIGO.activeSelf)
        {
            newHeightWood += 250;
        }

        // These two flags are the same conditions Update uses to show the warning label.
        bool showDestroy = currentBuilding.WorkAreaEmpty();
        bool showFountain = (currentBuilding is Fountain && !((Fountain)currentBuilding).IsWaterLeft());
        // Adds a fixed extra height for each building type with its own panel. Only the earliest
        // matching type applies.
        if (currentBuilding is Hall)
        {
            newHeightWood += 60;

            instantPickupBtn.transform.localPosition = new Vector3(75, -233, 0);

        }
        else if (currentBuilding is Hotel)
        {
            // Hotel levels below 2 still show an upgrade button and add 80. Higher levels add 20.
            if (((Hotel)currentBuilding).upgradeLVL < 2)
            {
                newHeightWood += 80;
            }
            else
            {
                newHeightWood += 20;
            }

        }
        else if (currentBuilding is TrainStation)
        {
            newHeightWood += 140;
        }
        else if (currentBuilding is Bank)
        {
            newHeightWood += 160;
        }
        else if (currentBuilding is Tradingpost)
        {
            newHeightWood += 80;
        }
        else if (currentBuilding is Stable)
        {
            newHeightWood += 60;
        }
        else if (currentBuilding is Gibbet)
        {
            newHeightWood += 75;
        }
        else if (currentBuilding is CropField)
        {
            newHeightWood += 60;
        }
        else if (currentBuilding is Silo)
        {
            newHeightWood += 120;
        }
        else
        {
            // Other buildings move the instant pickup button 40 lower when a warning line is
            // shown.
            bool showFillRate = (showDestroy || showFountain || currentBuilding.StorageFull);

            instantPickupBtn.transform.localPosition = !showFillRate ? new Vector3(26f, -309f, 0f) : new Vector3(26f, -349f, 0f);
        }

        // A visible warning line adds 40 in every case.
        if (showDestroy || showFountain || currentBuilding.StorageFull)
        {
            newHeightWood += 40;
        }

        // The paper sprite is kept 5 shorter than the wood background.
        buildingFinishedBGWoodSprite.height = newHeightWood;
        buildingFinishedBGPaperSprite.height = newHeightWood - 5;
    }
}

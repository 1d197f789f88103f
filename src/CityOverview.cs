/*
 * Drives the city overview window: it tracks one selected city hall and fills tabs for finances
 * and mood, wares, production caps, inhabitants and prisoners from that hall and the world's
 * buildings and humans. OnEnable picks a city and refreshes, Update refreshes again every half
 * unit of game time, and switching city or tab goes through SetHall and RefreshCity. Pooled "Gui"
 * items for trade slots, wares and production caps are spawned once and reused. Inhabitant,
 * prisoner and need items are despawned and spawned again on each rebuild. Trade slot callbacks
 * edit the hall's sendResources list directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using I2.Loc;

public class CityOverview : MonoBehaviour
{
    public GameObject noCity;
    public GameObject yesCity;
    public UIInput cityName;
    public UIButton tabInfo;
    public GameObject overViewRoot;
    public GameObject waresRoot;
    public GameObject maxProductionRoot;
    public GameObject tablesRoot;
    public GameObject inhabitantsRoot;
    public GameObject imprisonedRoot;

    public UIScrollView inhabitantsScrollView;
    public UIScrollBar inhabitantsScrollBar;
    public UITable inhabitantsTable;
    public UILabel inhabitantsTypeLabel;
    public UIGrid inhabitantsNeedsGrid;

    public UIScrollView imprisonedScrollView;
    public UIScrollBar imprisonedScrollBar;
    public UITable imprisonedTable;

    public UIScrollBar cityMood;
    public UIScrollBar cityCrime;
    public Animation cityMoodAnimation;
    public Animation cityCrimeAnimation;

    public UILabel tradingLabel;
    public UILabel buildingsLabel;
    public UILabel rentalLabel;
    public UILabel creditLabel;
    public UILabel totalLabel;
    public UILabel unitsLabel;

    public GUILocTooltip moodTooltip;
    public GUILocTooltip crimeTooltip;
    public UIToggle infoToggle;
    public UIToggle waresToggle;
    public UIToggle maxProductionToggle;
    public UIToggle inhabitantsToggle;
    public UIToggle imprisonedToggle;
    public UIGrid waresGrid;
    public UITable waresTable;
    public UIScrollView maxProductionScrollView;
    public UITable maxProductionTable;

    public List<WareOverviewItem> waresItems = new List<WareOverviewItem>();
    public List<MaxGoodSlotItem> maxProductionItems = new List<MaxGoodSlotItem>();
    /// <summary>
    /// Set in Awake so static helpers such as ResetTradeSlotBySlotIdx can reach the live window.
    /// </summary>
    public static CityOverview Instance;
    /// <summary>
    /// Backing store for CurrentCity; methods in this class write it directly, which bypasses the
    /// setter's guard.
    /// </summary>
    public static Hall cCity;
    public List<SaleSlotItem> slotItems = new List<SaleSlotItem>();
    public UIGrid slotGrid;
    public Transform[] slotPositions;
    /// <summary>
    /// Parallel to slotPositions: entry i is the storage slot index given to the trade slot spawned
    /// at slotPositions[i], so it needs at least as many entries.
    /// </summary>
    public int[] storagePositions;

    private List<InhabitantItem> inhabitantsItems = new List<InhabitantItem>();
    private List<ImprisonedItem> imprisonedItems = new List<ImprisonedItem>();
    private List<RoundButton> inhabitantsNeedButtons = new List<RoundButton>();

    /// <summary>
    /// Game time of the last periodic refresh in Update.
    /// </summary>
    private float timer;
    private Tab currentTab;
    /// <summary>
    /// Index into GameCreatures.gc.populations for the inhabitants tab; SetHall resets it to 0.
    /// </summary>
    private int currentInhabitantIdx;
    /// <summary>
    /// Crime bar value from the previous refresh, used to decide whether the crime arrow should
    /// play.
    /// </summary>
    private float lastCrimeValue;

    public static Hall CurrentCity
    {
        get
        {
            return cCity;
        }
        // Outside code cannot switch cities while the window is enabled and a city is already
        // shown; the assignment is then silently ignored.
        set
        {
            if (CityOverview.Instance != null &&
                CityOverview.Instance.enabled &&
                cCity != null)
            {
                return;
            }
            cCity = value;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        inhabitantsScrollView.onStoppedMoving += MakeInhabitantsPixelPerfect;
        inhabitantsScrollView.onDragFinished += MakeInhabitantsPixelPerfect;
        inhabitantsScrollView.onMomentumMove += MakeInhabitantsPixelPerfect;
        inhabitantsScrollView.onDragFinished += MakeInhabitantsPixelPerfect;

        imprisonedScrollView.onStoppedMoving += MakeImprisonedPixelPerfect;
        imprisonedScrollView.onDragFinished += MakeImprisonedPixelPerfect;
        imprisonedScrollView.onMomentumMove += MakeImprisonedPixelPerfect;
        imprisonedScrollView.onDragFinished += MakeImprisonedPixelPerfect;

        maxProductionScrollView.onStoppedMoving+= MakeMaxProductionPixelPerfect;
        maxProductionScrollView.onDragFinished += MakeMaxProductionPixelPerfect;
        maxProductionScrollView.onMomentumMove += MakeMaxProductionPixelPerfect;
        maxProductionScrollView.onDragFinished += MakeMaxProductionPixelPerfect;

    }

    /// <summary>
    /// Rounds each production cap item's transform and pins its local x to 28 so rows stay aligned
    /// after scrolling.
    /// </summary>
    public void MakeMaxProductionPixelPerfect()
    {
        for (int i = 0; i < maxProductionItems.Count; i++)
        {
            GameUtils.VectorUtils.Round(maxProductionItems[i].transform);
            maxProductionItems[i].transform.localPosition = GameUtils.VectorUtils.ToX(maxProductionItems[i].transform.localPosition, 28);
        }
    }

    public void MakeInhabitantsPixelPerfect()
    {
        NGUITools.MakePixelPerfect(inhabitantsScrollView.transform);
    }

    public void MakeImprisonedPixelPerfect()
    {
        NGUITools.MakePixelPerfect(imprisonedScrollView.transform);
    }

    /// <summary>
    /// Lazily builds the pooled trade slots and ware rows the first time only; later calls do
    /// nothing, so event handlers are attached exactly once per slot.
    /// </summary>
    private void SetupSlotItems()
    {
        if (slotItems.Count == 0)
        {
            for (int i = 0; i < slotPositions.Length; i++)
            {
                Transform item = PoolManager.Pools["Gui"].Spawn("SalesSlotItem", slotPositions[i].transform);
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
                SaleSlotItem si = item.GetComponent<SaleSlotItem>();
                si.slotIdx = storagePositions[i];
                slotItems.Add(si);
            }
            for (int i = 0; i < slotItems.Count; i++)
            {
                slotItems[i].OnAdd += OnAddSlotItem;
                slotItems[i].OnReset += OnResetSlotItem;
                slotItems[i].OnCanSetResource += OnSetResource;
                slotItems[i].OnSliderChanged += OnSliderChanged;
                slotItems[i].OnSliderDragFinished += OnSliderDragFinished;
            }
        }

        if (waresItems.Count == 0)
        {
            foreach (ResourceType r in GameResources.GetAllTypes())
            {
                // Only resources flagged for the picker get a ware row.
                if (!r.showInPicker)
                    continue;

                Transform item = PoolManager.Pools["Gui"].Spawn("WareOverviewItemSlot", waresGrid.transform);
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
                WareOverviewItem wosi = item.GetComponent<WareOverviewItem>();
                wosi.resType = r;
                wosi.RenderWare();
                waresItems.Add(wosi);
            }
            NGUITools.MakePixelPerfect(waresTable.transform);
        }

    }

    void OnEnable()
    {
        // Together with the direct RefreshCity below, the next timed refresh waits until game time
        // passes 1.0.
        timer = 0.5f;
        CityOverview.cCity =  GameBuildings.CurrentCity;
        if (CityOverview.cCity == null)
        {
            // With no current city from GameBuildings, the first hall is used; with no halls at
            // all, cCity stays null and the no-city panel is shown.
            if (GameBuildings.halls.Count != 0)
            {
                CityOverview.cCity = GameBuildings.halls[0];
            }
        }
        RefreshCity();
        // Every opening starts on the info tab.
        SetInfoTab();
    }

    public void Update()
    {
        if (!this.enabled)
            return;

        // Refreshes at most once per half unit of game time: with timer at 10, the next refresh
        // happens once GameTimeGone exceeds 10.5.
        if (timer + 0.5f < GameManager.GameTimeGone)
        {
            timer = GameManager.GameTimeGone;
            RefreshCity();
        }
    }


    /// <summary>
    /// Cycles forward through the halls with wrap-around: with 3 halls and the current one at index
    /// 2, the first hall is chosen. If the current city is not in the list, nothing changes.
    /// </summary>
    public void NextCity()
    {
        for (int i = 0; i < GameBuildings.halls.Count; i++)
        {
            if (GameBuildings.halls[i] == CityOverview.CurrentCity)
            {
                if (i + 1 >= GameBuildings.halls.Count)
                {
                    CityOverview.cCity = GameBuildings.halls[0];
                }
                else
                {
                    CityOverview.cCity = GameBuildings.halls[i + 1];
                }
                // Writes cCity directly rather than through CurrentCity, so the setter's guard
                // does not block the switch while the window is open.
                SetHall(CityOverview.cCity);
                AddInhabitantsItems();
                AddImprisonedItems();
                break;
            }
        }
    }

    /// <summary>
    /// Mirror of NextCity: from index 0 it wraps to the last hall.
    /// </summary>
    public void PreviousCity()
    {
        for (int i = 0; i < GameBuildings.halls.Count; i++)
        {
            if (GameBuildings.halls[i] == CityOverview.CurrentCity)
            {
                if (i == 0)
                {
                    CityOverview.cCity = GameBuildings.halls[GameBuildings.halls.Count - 1];
                }
                else
                {
                    CityOverview.cCity = GameBuildings.halls[i - 1];
                }
                SetHall(CityOverview.cCity);
                AddInhabitantsItems();
                AddImprisonedItems();
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the parts of the window that depend on the selected city; only the active tab's
    /// data is recomputed.
    /// </summary>
    private void RefreshCity()
    {
        if (CityOverview.CurrentCity != null)
        {
            yesCity.SetActive(true);
            noCity.SetActive(false);
            cityName.gameObject.SetActive(true);

            // The name is copied in only while the input field is not focused, so typing is not
            // overwritten. SetHall calls back into RefreshCity, which stops recursing because the
            // names now match.
            if ((cityName.value != CityOverview.CurrentCity.cityName) && (UIInput.selection != cityName))
            {
                cityName.value = CityOverview.CurrentCity.cityName;
                SetHall(CityOverview.CurrentCity);
            }

            // Trade slots are rebuilt from the hall on every refresh, whatever tab is open.
            SetupExistingSendResources(CityOverview.CurrentCity);

            if (currentTab == Tab.CityInfo)
            {
                int buildingBalance = 0;
                int rentalBalance = 0;

                for (int i = 0; i < WorldEventHandler.Instance.Buildings.Get().Count; i++)
                {
                    Building b = WorldEventHandler.Instance.Buildings.Get()[i];
                    if (b.linkedMainBuildingEntityId != CityOverview.CurrentCity.EntityId)
                        continue;
                    // Unfinished buildings are ignored unless they are being upgraded.
                    if (b.Unfinished && !b.IsInUpgrade)
                        continue;

                    if (b.BuildingType.isResidentialBuilding)
                    {
                        rentalBalance = rentalBalance + b.BuildingBalance;
                    }
                    else
                    {
                        buildingBalance = buildingBalance + b.BuildingBalance;
                    }
                }

                int unitList = CityOverview.CurrentCity.PersonalSalary;

                SetBalanceLabel(buildingsLabel, buildingBalance);
                SetBalanceLabel(rentalLabel, rentalBalance);
                // Total is rental + buildings + personal salary minus hourly interest: with
                // buildings 500, rental 200, PersonalSalary -300 and HourlyInterest 50, it shows
                // 350.
                SetBalanceLabel(totalLabel, rentalBalance + buildingBalance + unitList + (GameManager.HourlyInterest * -1));
                SetBalanceLabel(tradingLabel, 0);
                SetBalanceLabel(unitsLabel, unitList);
                SetBalanceLabel(creditLabel, GameManager.HourlyInterest * -1);

                // h is a net trend count: +1 for each inhabitant with noMalus, -1 for each other;
                // its sign picks the mood arrow direction.
                int h = 0;
                float moodSum = 0f;
                float divMood = 0f;

                for (int i = 0; i < WorldEventHandler.Instance.Humans.Get().Count; i++)
                {
                    Human human = WorldEventHandler.Instance.Humans.Get()[i];
                    if (human.homeTownEntityId != CityOverview.CurrentCity.EntityId)
                        continue;

                    if (human.noMalus)
					{
                        h++;
                    }
                    else
					{
                        h--;
                    }
                    moodSum += human.Mood;
                    divMood++;
                }

                // Bar shows the average mood of all humans whose home town is this city.
                cityMood.value = moodSum / divMood;

                if (h < 0)
				{
                    cityMoodAnimation.gameObject.SetActive(true);
                    if (!cityMoodAnimation.IsPlaying("moodarrow_left"))
					{
                        cityMoodAnimation.Play("moodarrow_left");
                    }
                }
                else if (h > 0)
                {
                    cityMoodAnimation.gameObject.SetActive(true);
                    if (!cityMoodAnimation.IsPlaying("moodarrow_right"))
					{
                        cityMoodAnimation.Play("moodarrow_right");
                    }
                }
                else if (cityMood.value == 1f || h == 0)
                {
                    cityMoodAnimation.gameObject.SetActive(false);
                }
                // The crime bar is inverted, so a full bar means no crime: Crime 0.25 gives a bar
                // value of 0.75.
                cityCrime.value = 1f - CityOverview.CurrentCity.Crime;

                // The right arrow plays when the bar rose since the last refresh, meaning crime
                // fell; at a full bar the arrow is hidden, otherwise it is left as it was.
                if (lastCrimeValue < cityCrime.value)
				{
                    cityCrimeAnimation.gameObject.SetActive(true);
                    if (!cityCrimeAnimation.IsPlaying("moodarrow_right"))
                    {
                        cityCrimeAnimation.Play("moodarrow_right");
                    }
                }
                else if (cityCrime.value == 1f)
				{
                    cityCrimeAnimation.gameObject.SetActive(false);
                }

                lastCrimeValue = cityCrime.value;

                moodTooltip.topic = ScriptLocalization.Get("human/attributes/mood") + " " + ((cityMood.value * 100).ToString("F0")) + "/100";
                moodTooltip.description = ScriptLocalization.Get("human/attributes/mood_desc");
                // Converts the inverted bar back to the crime level, so a bar of 0.75 reads
                // "25/100".
                crimeTooltip.topic = ScriptLocalization.Get("menu/city_crime") + " " + (((1f - cityCrime.value) * 100).ToString("F0")) + "/100";
                crimeTooltip.description = ScriptLocalization.Get("menu/city_crime_desc");
            }
		    else if (currentTab == Tab.Wares)
		    {
                // Resource totals are recomputed before reading them so the rows show current
                // stock with buy and sell prices.
                CityOverview.CurrentCity.RefreshResourceAmountInCity();
                for (int i = 0; i < waresItems.Count; i++)
                {
                    waresItems[i].RenderAmount(CityOverview.CurrentCity.GetResourceAmount(waresItems[i].resType.entityType), GameManager.GetBuyTradePrice(waresItems[i].resType), GameManager.GetSellTradePrice(waresItems[i].resType));
                }
                NGUITools.MakePixelPerfect(waresTable.transform);
            }
            else if (currentTab == Tab.Inhabitants)
		    {
                RefreshNeedButtons();
		    }
		    else if (currentTab == Tab.MaxProduction)
		    {
                RefreshNeedButtons();
		    }
        }
        else
        {
            noCity.SetActive(true);
            yesCity.SetActive(false);
            cityName.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Selects a hall for the trade slots and production caps and resets the inhabitant type to the
    /// first population.
    /// </summary>
    public void SetHall(Hall h)
    {
        currentInhabitantIdx = 0;

        SetupSlotItems();
        UpdateMaxProduction();

        for (int i = 0; i < slotItems.Count; i++)
        {
            slotItems[i].sendResource = null;
            slotItems[i].slot = null;
            slotItems[i].building = h;
            slotItems[i].Render();
            slotItems[i].Hide(false);
            slotItems[i].name = "Slot" + (i + 1);
        }
        RefreshCity();
    }

    /// <summary>
    /// On the first call spawns one cap row per resource flagged showInBlacklist; later calls only
    /// rebind the existing rows to the current city and reload their amounts.
    /// </summary>
    public void UpdateMaxProduction()
    {
        if (maxProductionItems.Count == 0)
        {
            foreach (ResourceType r in GameResources.GetAllTypes())
            {
                if (!r.showInBlacklist)
                    continue;

                Transform item = PoolManager.Pools["Gui"].Spawn("MaxGoodSlotItem", maxProductionTable.transform);
                item.localScale = Vector3.one;
                item.localPosition = Vector3.zero;
                MaxGoodSlotItem mgi = item.GetComponent<MaxGoodSlotItem>();
                mgi.cityHall = CityOverview.CurrentCity;
                mgi.Set(r);
                mgi.SetAmount(CityOverview.CurrentCity.GetMaxProductionAmount(r.entityType));
                maxProductionItems.Add(mgi);
            }
        }
        else
        {
            for (int i = 0; i < maxProductionItems.Count; i++)
            {
                maxProductionItems[i].cityHall = CityOverview.CurrentCity;
                maxProductionItems[i].SetAmount(CityOverview.CurrentCity.GetMaxProductionAmount(maxProductionItems[i].resType.entityType));
            }
        }
        // Asks the table to lay out the rows again.
        maxProductionTable.repositionNow = true;
    }

    /// <summary>
    /// Steps to the next population type without wrapping; at the last type it does nothing.
    /// </summary>
    public void NextInhabitantType()
    {
        if ((currentInhabitantIdx + 1) >= GameCreatures.gc.populations.Length)
            return;

        currentInhabitantIdx++;
        AddInhabitantsItems();
        inhabitantsScrollBar.value = 0f;
    }

    /// <summary>
    /// Steps back one population type; at index 0 it does nothing.
    /// </summary>
    public void PreviousInhabitantType()
    {
        if ((currentInhabitantIdx - 1) < 0)
            return;

        currentInhabitantIdx--;
        AddInhabitantsItems();
        inhabitantsScrollBar.value = 0f;
    }

    public void OpenPopulationLevelOverview()
    {
        WorldEventHandler.Instance.HideInfo.Start(0f);
        WorldEventHandler.Instance.ShowPopulationInfo.TryStart(true);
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
        }
    }

    /// <summary>
    /// Rebuilds the inhabitant list for the current population type, sorted by job name and then by
    /// person name, and rebuilds the need buttons to match.
    /// </summary>
    private void AddInhabitantsItems()
    {
        ClearInhabitantItems();
        List<Human> humans = GameCreatures.gc.HumansByTownId(CityOverview.CurrentCity.EntityId, true);
        Population currentPop = GameCreatures.gc.populations[currentInhabitantIdx];
        inhabitantsTypeLabel.text = currentPop.TranslatedNamePlural;
        humans.RemoveAll(h => h.Population != currentPop);

        humans = humans.OrderBy(h => h.Job.ToString()).ThenBy(h => h.humanName).ToList();
        
        for (int i = 0; i < humans.Count; i++)
        {
            // Dead humans get no row, but they keep their place in the index used for row names.
            if (humans[i].IsDead)
                continue;
            Transform item = PoolManager.Pools["Gui"].Spawn("InhabitantItem", inhabitantsTable.transform);
            // Zero-padded index names, e.g. 7 becomes "0007", so sorting rows by name keeps the
            // list order.
            item.name = i.ToString().PadLeft(4, '0');
            item.localScale = Vector3.one;
            item.localPosition = Vector3.zero;
            InhabitantItem it = item.GetComponent<InhabitantItem>();
            it.SetHuman(humans[i], true);
            inhabitantsItems.Add(it);
        }

        inhabitantsScrollBar.value = 0f;
        inhabitantsTable.repositionNow = true;
        inhabitantsTable.gameObject.SetActive(false);
        inhabitantsTable.gameObject.SetActive(true);
        AddNeedButtons();
    }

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

    private void AddImprisonedItems()
    {
        ClearImprisonedItems();
        List<Human> humans = GameCreatures.gc.HumansByTownId(CityOverview.CurrentCity.EntityId, true);
        // Only humans of this city who are in prison are listed, sorted by name.
        humans.RemoveAll(h => (!h.inPrison));

        humans = humans.OrderBy(h => h.humanName).ToList();

        for (int i = 0; i < humans.Count; i++)
        {
            Transform item = PoolManager.Pools["Gui"].Spawn("ImprisonedItem", imprisonedTable.transform);
            item.localScale = Vector3.one;
            item.localPosition = Vector3.zero;
            ImprisonedItem it = item.GetComponent<ImprisonedItem>();
            it.SetHuman(humans[i]);
            imprisonedItems.Add(it);
        }

        imprisonedScrollBar.value = 0f;
        imprisonedTable.repositionNow = true;
        imprisonedTable.gameObject.SetActive(false);
        imprisonedTable.gameObject.SetActive(true);
    }

    /// <summary>
    /// Despawns every need button; the grid is repositioned now and flagged to reposition again.
    /// </summary>
    private void ClearNeedButtons()
    {
        for (int i = 0; i < inhabitantsNeedButtons.Count; i++)
        {
            PoolManager.Pools["Gui"].Despawn(inhabitantsNeedButtons[i].transform, string.Empty, true, true);
        }
        inhabitantsNeedButtons.Clear();
        inhabitantsNeedsGrid.Reposition();
        inhabitantsNeedsGrid.repositionNow = true;
    }

    /// <summary>
    /// Spawns one round icon per need of the current population type; resource needs and building
    /// needs take their icon and title from different fields.
    /// </summary>
    private void AddNeedButtons()
    {
        ClearNeedButtons();

        Population currentPop = GameCreatures.gc.populations[currentInhabitantIdx];

        for (int i = 0; i < currentPop.needs.Length; i++)
        {
            Transform item = PoolManager.Pools["Gui"].Spawn("RoundIcon", inhabitantsNeedsGrid.transform);
            item.name = "0" + i + "_" + currentPop.needs[i].name;
            item.localScale = Vector3.one;
            item.localPosition = Vector3.zero;
            RoundButton roundButton = item.GetComponent<RoundButton>();
            string needIcon = string.Empty;
            string title = string.Empty;

            if (currentPop.needs[i] is ResourceType)
            {
                ResourceType rt = (ResourceType)currentPop.needs[i];
                needIcon = rt.SpriteIconSmall;
                if (rt.iconNeedSmall != null)
                {
                    // A dedicated small need icon, when present, replaces the normal small icon.
                    needIcon = rt.SpriteIconNeedSmall;
                }
                title = rt.TranslatedName;

                // Resources not yet produced are shown as deactivated with -1 and an empty fill.
                if (!GameResources.ResourceAlreadyProduced(rt))
                {
                    roundButton.Value = -1f;
                    roundButton.SetCircleColor(GameManager.Instance.roundButtonDeactive);
                    roundButton.SetFillAmount(0f);
                }
            }
            else if (currentPop.needs[i] is BuildingType)
            {
                BuildingType bt = (BuildingType)currentPop.needs[i];
                needIcon = bt.SpriteIconSmall;
                title = bt.TranslatedTitle;
            }
            roundButton.id = currentPop.needs[i].name;
            roundButton.title = title;
            roundButton.description = string.Empty;
            roundButton.SetIcon(needIcon);
            inhabitantsNeedButtons.Add(roundButton);
        }
        RefreshNeedButtons();
    }

    /// <summary>
    /// Sets each need button to the average value of that need over the city's humans of the
    /// current population type.
    /// </summary>
    private void RefreshNeedButtons()
    {
        List<Human> humans = GameCreatures.gc.HumansByTownId(CityOverview.CurrentCity.EntityId, true);
        Population currentPop = GameCreatures.gc.populations[currentInhabitantIdx];
        humans.RemoveAll(h => h.Population != currentPop);

        for (int i = 0; i < inhabitantsNeedButtons.Count; i++)
        {
            // Buttons whose need id is not yet produced keep the values set in AddNeedButtons.
            if (!GameResources.ResourceAlreadyProduced(inhabitantsNeedButtons[i].id))
            {
                continue;
            }

            float sum = 0f;
            for (int j = 0; j < humans.Count; j++)
            {
                for (int k = 0; k < humans[j].needsList.Count; k++)
                {
                    if (humans[j].needsList[k].name == inhabitantsNeedButtons[i].id)
                    {
                        // Humans without this need add nothing but still count in the divisor:
                        // values 0.4, 0.8 and a missing need give 1.2 / 3 = 0.4.
                        sum += humans[j].needsList[k].Value;
                        break;
                    }
                }
            }
            float mood = sum / humans.Count;
            // With no humans of this type the value is 0.
            inhabitantsNeedButtons[i].Value = (float)humans.Count != 0 ? mood : 0f;
        }
    }

    /// <summary>
    /// Resets every trade slot to empty for hall h, then attaches the hall's send orders by their
    /// uiSlotIdx and the hall's storage entries by PositionIndex.
    /// </summary>
    private void SetupExistingSendResources(Hall h)
    {
        //clean up
        for (int i = 0; i < slotItems.Count; i++)
        {
            slotItems[i].sendResource = null;
            slotItems[i].slot = null;
            slotItems[i].building = h;
            slotItems[i].Render();
            slotItems[i].Hide(false);
            slotItems[i].name = "Slot" + (i + 1);
        }

        for (int i = 0; i < h.sendResources.Count; i++)
        {
            for (int j = 0; j < slotItems.Count; j++)
            {
                // uiSlotIdx holds a position in slotItems, as stored by OnAddSlotItem.
                if (h.sendResources[i].uiSlotIdx == slotItems.IndexOf(slotItems[j]))
                {
                    slotItems[j].building = h;
                    slotItems[j].sendResource = h.sendResources[i];
                    // Each attached order is pointed back at the hall that owns it.
                    slotItems[j].sendResource.cachedBuilding = h;
                    slotItems[j].Render();
                    slotItems[j].Hide(false);
                    break;
                }
            }
        }

        for (int i = 0; i < slotItems.Count; i++)
        {
            for (int j = 0; j < h.storage.Count; j++)
            {
                // Trade slots are matched to storage through the slotIdx taken from
                // storagePositions.
                if (slotItems[i].slotIdx == h.storage[j].PositionIndex)
                {
                    slotItems[i].slot = h.storage[j];
                    slotItems[i].Render();
                    slotItems[i].Hide(false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lets outside code clear the trade slot with the given storage index; does nothing when no
    /// window instance exists, and only the first match is reset.
    /// </summary>
    public static void ResetTradeSlotBySlotIdx(int slotIdx)
    {
        if (Instance == null)
        {
            return;
        }

        for (int i = 0; i < Instance.slotItems.Count; i++)
        {
            if (Instance.slotItems[i].slotIdx == slotIdx)
            {
                Instance.ResetSlot(Instance.slotItems[i]);
                break;
            }
        }
    }

    public void JumpToCurrentCity()
    {
        if (CurrentCity == null)
            return;

        // Closes the info panel before moving the camera to the city.
        WorldEventHandler.Instance.HideInfo.Start(0f);
        CameraController.GoTo(CurrentCity.CachedTransform.position);
    }

    public void SetInfoTab()
    {
        HideAllCategories();
        imprisonedToggle.Set(false, true);
        inhabitantsToggle.Set(false, true);
        waresToggle.Set(false, true);
        maxProductionToggle.Set(false, true);
        infoToggle.Set(true, true);
        overViewRoot.SetActive(true);
        currentTab = Tab.CityInfo;
    }

    public void SetWaresTab()
    {
        HideAllCategories();
        currentTab = Tab.Wares;
        RefreshCity();
        waresRoot.SetActive(true);
    }

    public void SetMaxProductionTab()
    {
        HideAllCategories();
        currentTab = Tab.MaxProduction;
        RefreshCity();
        maxProductionRoot.SetActive(true);
    }

    public void SetInhabitantsTab()
    {
        HideAllCategories();
        if (CityOverview.CurrentCity != null)
        {
            AddInhabitantsItems();
        }
        inhabitantsRoot.SetActive(true);
        currentTab = Tab.Inhabitants;
        inhabitantsScrollBar.value = 0f;
    }

    public void SetImprisonedTab()
    {
        HideAllCategories();
        if (CityOverview.CurrentCity != null)
        {
            AddImprisonedItems();
        }
        imprisonedRoot.SetActive(true);
        currentTab = Tab.Imprisoned;
        imprisonedScrollBar.value = 0f;
    }

    public void ChangeCityName()
    {
        if (CityOverview.CurrentCity == null)
            return;

        // UIInput.current is the input that fired the change event.
        CityOverview.CurrentCity.cityName = UIInput.current.value;
    }

    #region Trade UI Methods

    /// <summary>
    /// Registers a new send order with the current city, recording its slot position so
    /// SetupExistingSendResources can put it back in the same slot.
    /// </summary>
    private void OnAddSlotItem(SaleSlotItem si)
    {
        si.sendResource.uiSlotIdx = slotItems.IndexOf(si);
        si.sendResource.cachedBuilding = CityOverview.CurrentCity;
        CityOverview.CurrentCity.sendResources.Add(si.sendResource);
        slotGrid.Reposition();
        RecalculateAmounts(si);
    }

    private void OnResetSlotItem(SaleSlotItem si)
    {
        ResetSlot(si);
        // Also clears the HallUI trade slot that has the same storage index.
        HallUI.ResetTradeSlotBySlotIdx(si.slotIdx);
    }

    /// <summary>
    /// Removes the slot's send order from the current city, if it has one, and redraws the slot.
    /// </summary>
    public void ResetSlot(SaleSlotItem si)
    {
        if (si == null)
        {
            return;
        }

        if (si.sendResource != null)
        {
            CityOverview.CurrentCity.sendResources.Remove(si.sendResource);
            si.sendResource = null;
        }
        si.Render();
    }

    /// <summary>
    /// Refuses a resource if another slot already has it with the opposite buy flag; the same
    /// resource in the same direction is allowed.
    /// </summary>
    private bool OnSetResource(SaleSlotItem si, ResourceType type, bool buyRes)
    {
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].sendResource != null &&
                slotItems[i].sendResource.ResourceType == type &&
                slotItems[i].sendResource.BuyResource != buyRes)
            {
                return false;
            }
        }
        return true;
    }

    private void OnSliderChanged(SaleSlotItem si)
    {
        RecalculateAmounts(si);
    }

    /// <summary>
    /// Keeps the summed SendAmount of all slots within SaleSlotItem.MaxAmount by taking one unit at
    /// a time from the other slots in turn. Slots already at 1 or less are not lowered; those units
    /// go to overflow and are taken from the changed slot.
    /// </summary>
    private void RecalculateAmounts(SaleSlotItem si)
    {
        int sum = 0;
        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].sendResource != null)
            {
                sum += (int)slotItems[i].sendResource.SendAmount;
            }
        }

        if (sum > SaleSlotItem.MaxAmount)
        {
            int overflow = 0;
            while (sum > SaleSlotItem.MaxAmount)
            {
                for (int i = 0; i < slotItems.Count; i++)
                {
                    if (sum == SaleSlotItem.MaxAmount)
                    {
                        break;
                    }

                    if (slotItems[i].sendResource != null && slotItems[i] != si)
                    {
                        if (slotItems[i].sendResource.SendAmount > 1f)
                        {
                            slotItems[i].sendResource.SendAmount--;
                        }
                        else
                        {
                            // Example with MaxAmount 10: changed slot at 10 and another at 1 gives
                            // sum 11; the other slot cannot drop, so overflow becomes 1 and the
                            // changed slot ends at 9.
                            overflow++;
                        }
                        sum--;
                    }
                }
            }
            si.sendResource.SendAmount = si.sendResource.SendAmount - overflow;

            // Sliders are updated only when capping took place.
            for (int i = 0; i < slotItems.Count; i++)
            {
                if (slotItems[i].sendResource != null)
                {
                    slotItems[i].SetValue(slotItems[i].sendResource.SendAmount);
                }
            }
        }
    }

    private void OnSliderDragFinished(SaleSlotItem si)
    {
    }

    #endregion
    
    /// <summary>
    /// Hides every tab root; the Set...Tab methods then show one.
    /// </summary>
    void HideAllCategories()
    {
        maxProductionRoot.SetActive(false);
        overViewRoot.SetActive(false);
        waresRoot.SetActive(false);
        tablesRoot.SetActive(false);
        inhabitantsRoot.SetActive(false);
        imprisonedRoot.SetActive(false);
    }

    /// <summary>
    /// Formats with thousand separators; zero counts as positive and gets the positive color.
    /// </summary>
    void SetBalanceLabel(UILabel label, int amount)
    {
        label.text = "$ " + amount.ToString("N0");
        if (amount < 0)
        {
            label.color = GUIManager.Instance.balanceNegativeColor;
        }
        else
        {
            label.color = GUIManager.Instance.balancePositiveColor;
        }
    }

    private enum Tab
    {
        CityInfo,
        Wares,
        Inhabitants,
        Imprisoned,
        MaxProduction
    }
}

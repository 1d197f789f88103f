/*
 * Drives the selected-unit panel. SetUnit or ShowEntities picks which sub-panel is visible. Update
 * then polls every 0.1 game time to refresh a transport wagon's cargo slots, nearby ground stacks
 * and route play/pause buttons, and to switch the AI and stance buttons for a multi-selection of
 * humans. Button handlers act on the single shown unit when one is set, or on the entities in
 * InputController.SelectedEntities. Ground stack rows are kept in static lists reached through the
 * static Instance set in Awake, so RemoveGroundSlot and CheckGroundStacks can be called from the
 * row and slot items.
 */
using I2.Loc;
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitProfile : MonoBehaviour
{
    public GameObject settlerWagonUI;
    public GameObject transportWagonUI;

    public GameObject selectedEntitiesUI;
    public GameObject startAIButton;
    public GameObject stopAIButton;
    public GameObject stopStartAIButton;
    public GameObject offensiveButton;
    public GameObject defensiveButton;
    public GameObject offDefButton;

    public UILabel nameLabel;
    public UILabel routeNameLabel;

    public GameObject wagonPlayButton;
    public GameObject wagonPauseButton;
    public GameObject wagonStopButton;

    public UIGrid groundGrid;
    public GameObject groundUI;

    public Transform[] slotPositions;
    /// <summary>
    /// Filled once by SetupSlotItems with one pooled item per slotPositions entry and reused for
    /// every later transport wagon; each item's position in this list equals its slotIdx.
    /// </summary>
    public List<WagonSlotItem> slotItems = new List<WagonSlotItem>();

    /// <summary>
    /// The single unit shown; null after UnsetUnit, in which case StopMoving acts on the whole
    /// selection and Update skips the wagon refresh.
    /// </summary>
    private Unit unit;
    /// <summary>
    /// Game time of the last refresh in Update, which runs at most once per 0.1 game time.
    /// </summary>
    private float timer;

    /// <summary>
    /// Static, so the rows outlive a single wagon and can be removed through the static
    /// RemoveGroundSlot; CheckGroundStacks adds new rows only while fewer than 6 exist.
    /// </summary>
    private static List<GroundStackItem> groundStacks = new List<GroundStackItem>();
    /// <summary>
    /// Scratch list of rows found out of range, cleared at the start of each sweep in
    /// CheckGroundStacks.
    /// </summary>
    private static List<GroundStackItem> groundStacksToRemove = new List<GroundStackItem>();

    /// <summary>
    /// Real time (Time.time) of the last ground scan; CheckGroundStacks rescans at most every 2
    /// seconds unless forced.
    /// </summary>
    private float groundTimer;
    private Collider[] groundColliders;
    private const string stackTag = "ResourceStack";

    /// <summary>
    /// Assigned in Awake; if several UnitProfile objects wake, the last one is kept.
    /// </summary>
    public static UnitProfile Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the name of u and, for a settler or transport wagon, switches to that wagon's panel;
    /// for any other unit type only the name label changes. For a transport wagon every cargo slot
    /// is first cleared and shown, then refilled from the wagon's storage, so slots left from a
    /// previously shown wagon do not remain.
    /// </summary>
    public void SetUnit(Unit u)
    {
        unit = u;
        nameLabel.text = unit.UnitName;

        if (u is SettlerWagon)
        {
            settlerWagonUI.SetActive(true);
            transportWagonUI.SetActive(false);
            selectedEntitiesUI.SetActive(false);
        }
        else if (u is TransportWagon)
        {
            SetupSlotItems();

            // The stop button ends up hidden for transport wagons here whether or not a route is
            // set.
            wagonStopButton.SetActive(false);

            for (int i = 0; i < slotItems.Count; i++)
            {
                slotItems[i].slot = null;
                slotItems[i].Render();
                slotItems[i].Hide(false);
            }

            TransportWagon tw = (TransportWagon)u;
            SetupExistingSendResources(tw);

            TransportRoute r = tw.Route;

            if (r != null)
            {
                routeNameLabel.text = r.routeName;
            }
            else
            {
                routeNameLabel.text = string.Empty;
                wagonStopButton.SetActive(false);
            }

            settlerWagonUI.SetActive(false);
            transportWagonUI.SetActive(true);
            selectedEntitiesUI.SetActive(false);
        }
    }

    /// <summary>
    /// Only drops the reference; the panels stay as they are, and Update stops refreshing wagon
    /// data.
    /// </summary>
    public void UnsetUnit()
    {
        unit = null;
    }

    /// <summary>
    /// Switches to the group panel. When more than one entity is selected and the first is a wagon,
    /// all AI and stance buttons are hidden; the group is judged by its first entity only.
    /// Otherwise the buttons keep whatever Update last set.
    /// </summary>
    public void ShowEntities()
    {
        nameLabel.text = ScriptLocalization.Get("menu/units");

        settlerWagonUI.SetActive(false);
        transportWagonUI.SetActive(false);
        selectedEntitiesUI.SetActive(true);

        if (InputController.SelectedEntities.Count > 1)
        {
            GameEntity e = InputController.SelectedEntities.First();
            if (e is Wagon)
            {
                offensiveButton.SetActive(false);
                defensiveButton.SetActive(false);
                offDefButton.SetActive(false);
                startAIButton.SetActive(false);
                stopAIButton.SetActive(false);
                stopStartAIButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hands each selected hired human back to its AI by clearing player control; unhired humans
    /// are left unchanged. Every selected entity is cast to Human.
    /// </summary>
    public void StartAI()
    {
        foreach (GameEntity ent in InputController.SelectedEntities)
        {
            Human h = (Human)ent;
            if (h.hired)
            {
                h.SetPlayerControlled(false);
            }
        }
    }

    /// <summary>
    /// Puts every selected human under player control, hired or not.
    /// </summary>
    public void StopAI()
    {
        foreach (GameEntity ent in InputController.SelectedEntities)
        {
            Human h = (Human)ent;
            h.SetPlayerControlled(true);
        }
    }

    /// <summary>
    /// With a single unit shown, only that unit stops. Otherwise each selected human is put under
    /// player control and then stopped, each selected wagon is stopped, and other entity types are
    /// skipped.
    /// </summary>
    public void StopMoving()
    {
        if (unit != null)
        {
            unit.StopMoving();
        }
        else
        {
            foreach (GameEntity ent in InputController.SelectedEntities)
            {
                if (ent is Human)
                {
                    Human h = (Human)ent;
                    h.SetPlayerControlled(true);
                    h.StopMoving(false);
                }
                else if(ent is Wagon)
                {
                    Wagon w = (Wagon)ent;
                    w.StopMoving();
                }
            }
        }
    }

    /// <summary>
    /// Sets every selected entity, cast to Human, to the offensive stance; on its next refresh
    /// Update swaps the visible stance button.
    /// </summary>
    public void StanceOffensive()
    {
        foreach (GameEntity ent in InputController.SelectedEntities)
        {
            Human h = (Human)ent;
            h.SetStance(HumanStance.Offensive);
        }
    }

    public void StanceDefensive()
    {
        foreach (GameEntity ent in InputController.SelectedEntities)
        {
            Human h = (Human)ent;
            h.SetStance(HumanStance.Defensive);
        }
    }

    /// <summary>
    /// Linear search of the shared row list by resource stack id; returns the matching row or null.
    /// </summary>
    private GroundStackItem IsStackAlreadyInList(int id)
    {
        for (int i = 0; i < groundStacks.Count; i++)
        {
            if (groundStacks[i].stack.id == id)
                return groundStacks[i];
        }
        return null;
    }

    /// <summary>
    /// Mark-and-sweep refresh of the ground stack rows around the shown wagon. Every row is first
    /// marked out of range. Colliders on layer 28 within 8 units are scanned: rows for
    /// ResourceStack-tagged stacks that came from the ground are re-marked and re-rendered, and new
    /// ones are spawned into groundGrid. Rows left unmarked are then despawned. Requires unit to be
    /// a TransportWagon. Example: 7 matching stacks in range with none listed gives 6 rows, and the
    /// seventh waits until a row frees up.
    /// </summary>
    public void CheckGroundStacks(bool force = false)
    {
        // Throttle: with the last scan at 10.0 s, calls before 12.0 s return early unless force is
        // true.
        if (groundTimer + 2f > Time.time && !force)
            return;

        for (int i = 0; i < groundStacks.Count; i++)
        {
            groundStacks[i].stillInRange = false;
        }

        // 1 << 28 is a layer mask that selects only layer 28.
        groundColliders = Physics.OverlapSphere(unit.CachedTransform.position, 8f, 1 << 28);

        for (int i = 0; i < groundColliders.Length; i++)
        {
            if (groundColliders[i].CompareTag(stackTag))
            {
                ResourceStackBaker stack = groundColliders[i].gameObject.GetComponent<ResourceStackBaker>();

                if (stack == null)
                    continue;

                if (!stack.fromGround)
                    continue;

                GroundStackItem g = IsStackAlreadyInList(stack.id);
                // Existing row: it is rebound to the current wagon because the rows are shared
                // across wagons.
                if (g != null)
                {
                    g.wagon = (TransportWagon)unit;
                    g.Render();
                    g.stillInRange = true;
                }
                else
                {
                    // Cap of 6 rows; further new stacks found in this pass are skipped.
                    if (groundStacks.Count >= 6)
                        continue;

                    Transform t = PoolManager.Pools["Gui"].Spawn("GroundStackItem", groundGrid.transform);
                    t.localPosition = Vector3.zero;
                    t.localScale = Vector3.one;

                    GroundStackItem gsi = t.GetComponent<GroundStackItem>();
                    gsi.stack = stack;
                    gsi.wagon = (TransportWagon)unit;
                    gsi.Render();
                    gsi.stillInRange = true;

                    groundStacks.Add(gsi);

                }
            }
        }

        // Stale rows are collected first and removed afterwards, because RemoveGroundSlot removes
        // from groundStacks and would shift the indices of a loop over it.
        groundStacksToRemove.Clear();

        for (int i = 0; i < groundStacks.Count; i++)
        {
            if (!groundStacks[i].stillInRange)
            {
                groundStacksToRemove.Add(groundStacks[i]);
            }
        }

        for (int i = 0; i < groundStacksToRemove.Count; i++)
        {
            RemoveGroundSlot(groundStacksToRemove[i]);
        }

        // Makes the grid lay out its rows again after additions and removals.
        groundGrid.repositionNow = true;

        if (groundStacks.Count > 0)
        {
            groundUI.SetActive(true);
        }
        else
        {
            groundUI.SetActive(false);
        }

        groundTimer = Time.time;
    }

    /// <summary>
    /// Ctrl+K on a shown settler wagon is checked every frame. Everything else runs at most once
    /// per 0.1 game time.
    /// </summary>
    public void Update()
    {
        if (!enabled)
            return;

        if (unit != null)
        {
            if (unit is SettlerWagon)
            {
                // Either Control key must be held at the moment K is released.
                if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
                {
                    if (Input.GetKeyUp(KeyCode.K))
                    {
                        Settle();
                    }
                }
            }
        }

        // This 0.1 interval runs on game time, while CheckGroundStacks adds its own 2-second
        // real-time throttle on top.
        if (timer + 0.1f < GameManager.GameTimeGone)
        {
            timer = GameManager.GameTimeGone;

            // check wagon inventory
            if (unit != null)
            {
                if (unit is TransportWagon)
                {
                    TransportWagon w = (TransportWagon)unit;

                    CheckGroundStacks();

                    SetupExistingSendResources(w);

                    // With no route, neither play nor pause is shown.
                    if (w.Route == null)
                    {
                        wagonPlayButton.SetActive(false);
                        wagonPauseButton.SetActive(false);
                    }

                    // Pause shows while the route runs and play while it doesn't.
                    if (w.Route != null && w.routeStarted)
                    {
                        wagonPlayButton.SetActive(false);
                        wagonPauseButton.SetActive(true);
                    }
                    else if (w.Route != null && !w.routeStarted)
                    {
                        wagonPlayButton.SetActive(true);
                        wagonPauseButton.SetActive(false);
                    }

                }
            }

            // The AI and stance buttons are driven only for multi-selections whose first entity is
            // a human; every selected entity is then cast to Human.
            if (InputController.SelectedEntities.Count > 1)
            {
                GameEntity e = InputController.SelectedEntities.First();
                if (e is Human)
                {
                    bool someActive = false;
                    bool someInactive = false;
                    bool someOffensive = false;
                    bool someDefensive = false;

                    foreach (GameEntity ent in InputController.SelectedEntities)
                    {
                        Human h = (Human)ent;
                        if (h.isPlayerControlled.Value)
                        {
                            someActive = true;
                        }
                        else
                        {
                            someInactive = true;
                        }

                        // Any stance other than Offensive counts as defensive here.
                        if (h.stance == HumanStance.Offensive)
                        {
                            someOffensive = true;
                        }
                        else
                        {
                            someDefensive = true;
                        }
                    }

                    // Equal flags mean a mix, because with two or more humans at least one flag is
                    // set, so the combined toggle shows. Example: two player-controlled humans and
                    // one AI-run human set both flags and show stopStartAIButton. All AI-run shows
                    // stopAIButton, and all player-controlled shows startAIButton.
                    if (someInactive == someActive)
                    {
                        startAIButton.SetActive(false);
                        stopAIButton.SetActive(false);
                        stopStartAIButton.SetActive(true);
                    }
                    else if (someInactive == true)
                    {
                        startAIButton.SetActive(false);
                        stopAIButton.SetActive(true);
                        stopStartAIButton.SetActive(false);
                    }
                    else if (someActive == true)
                    {
                        startAIButton.SetActive(true);
                        stopAIButton.SetActive(false);
                        stopStartAIButton.SetActive(false);
                    }

                    // Same rule for stance: all defensive shows the offensive button, all
                    // offensive shows the defensive one, and a mix shows the combined one.
                    if (someOffensive == someDefensive)
                    {
                        offensiveButton.SetActive(false);
                        defensiveButton.SetActive(false);
                        offDefButton.SetActive(true);
                    }
                    else if (someDefensive == true)
                    {
                        offensiveButton.SetActive(true);
                        defensiveButton.SetActive(false);
                        offDefButton.SetActive(false);
                    }
                    else if (someOffensive == true)
                    {
                        offensiveButton.SetActive(false);
                        defensiveButton.SetActive(true);
                        offDefButton.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the row to the Gui pool and drops it from the shared list; uses Instance, so a
    /// UnitProfile must have woken.
    /// </summary>
    public static void RemoveGroundSlot(GroundStackItem wsi)
    {
        PoolManager.Pools["Gui"].Despawn(wsi.transform);
        groundStacks.Remove(wsi);
        Instance.groundGrid.repositionNow = true;
    }

    /// <summary>
    /// Binds each storage slot of u to the cargo item whose position in slotItems equals the slot's
    /// PositionIndex, then clears every item whose slotIdx has no storage slot. Storage slots whose
    /// index has no item are not shown. Example: storage at PositionIndex 0 and 2 fills items 0 and
    /// 2, and item 1 is reset to blank wood.
    /// </summary>
    private void SetupExistingSendResources(TransportWagon u)
    {
        for (int i = 0; i < u.storage.Count; i++)
        {
            for (int j = 0; j < slotItems.Count; j++)
            {
                if (u.storage[i].PositionIndex == slotItems.IndexOf(slotItems[j]))
                {
                    slotItems[j].slot = u.storage[i];
                    slotItems[j].Render();
                    slotItems[j].Hide(false);
                    slotItems[j].wagon = u;
                    break;
                }
            }
        }

        for (int i = 0; i < slotItems.Count; i++)
        {
            StorageSlot s = u.GetStorageSlotByIndex(slotItems[i].slotIdx);
            if (s == null)
            {
                ResetSlot(slotItems[i]);
            }
        }
    }

    /// <summary>
    /// Empties the item and redraws it; the item stays visible.
    /// </summary>
    public void ResetSlot(WagonSlotItem ws)
    {
        ws.slot = null;
        ws.Render();
    }

    /// <summary>
    /// Spawns the items only on first use; later calls keep the existing items, so changes to
    /// slotPositions after that have no effect.
    /// </summary>
    private void SetupSlotItems()
    {
        if (slotItems.Count == 0)
        {
            for (int i = 0; i < slotPositions.Length; i++)
            {
                Transform t = PoolManager.Pools["Gui"].Spawn("WagonStorageSlotItem", slotPositions[i].transform);
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;

                WagonSlotItem wsi = t.GetComponent<WagonSlotItem>();
                wsi.slotIdx = i;

                slotItems.Add(wsi);
            }
        }
    }

    /// <summary>
    /// Puts the player into placing a hall: the choose-entity mode is stopped, given the hall
    /// building type, and started again.
    /// </summary>
    public void Settle()
    {
        WorldEventHandler.Instance.ChooseEntity.Stop();
        PlaceHelper.choosenGameType = GameBuildings.GetBuildingTypeByEntityType(EntityType.Hall);
        WorldEventHandler.Instance.ChooseEntity.Start();
    }

    /// <summary>
    /// These transport button handlers cast the shown unit to TransportWagon.
    /// </summary>
    public void StartTransport()
    {
        TransportWagon w = (TransportWagon)unit;
        w.StartRoute();
    }

    public void PauseTransport()
    {
        TransportWagon w = (TransportWagon)unit;
        w.PauseRoute();
    }

    /// <summary>
    /// Besides stopping the route, clears the route name label.
    /// </summary>
    public void StopTransport()
    {
        TransportWagon w = (TransportWagon)unit;
        w.StopRoute();
        routeNameLabel.text = string.Empty;
    }
}

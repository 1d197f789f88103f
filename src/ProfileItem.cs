/*
 * Drives one worker slot in a building's profile panel. SetJob binds the slot to a job and its
 * building, and Update then polls the job every frame: it resolves the employee, switches between
 * the hired and empty views, shows the hire, auto-scan or unlock controls, and keeps the job's
 * work-area circle and its connecting line in step. The work area is moved by SetRadius, followed
 * by UpdateMovingCircle, and then committed by UpdateCircle or undone by AbortRadiusMoving. The
 * idle-worker list and its refresh state are static, so all slots share a single list.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using I2.Loc;
using GameUtils;
using Vectrosity;

public class ProfileItem : MonoBehaviour
{
    /// <summary>
    /// Static, so one slot opening the list marks it shown for every slot, and Reset on any slot
    /// clears it.
    /// </summary>
    public static bool unemployedListShown = false;
    public GameObject hireButton;
    public GameObject disableHireButton;
    public GameObject fireButton;
    public GameObject setUI;
    public GameObject unsetUI;
    public GameObject zoneButton;
    public GameObject rotateArrow;
    public GameObject unlockBtn;
    public GUILocTooltip unlockBtnTooltip;

    public UILabel numberLabel;
    public ProfileGenerator profileGenerator;

    /// <summary>
    /// Resolved lazily in Update from job.employeeId, and set back to null when the job has no
    /// employee.
    /// </summary>
    public Human human;
    
    HumanJob job;
    Building building;

    LightCircle circle;
    /// <summary>
    /// Circle position saved when a drag starts, restored by AbortRadiusMoving.
    /// </summary>
    Vector3 oldPosition;
    Vector3 movePosition;
    /// <summary>
    /// True from SetRadius until the drag is committed by UpdateCircle or cancelled by
    /// AbortRadiusMoving.
    /// </summary>
    bool circleMoving;

    VectorLine lineInfo;

    /// <summary>
    /// Static, so only one idle-worker list exists across all slots. The slot that opened it fills
    /// it and refreshes it in its Update.
    /// </summary>
    static List<UnemployedItem> unemployedItems = new List<UnemployedItem>();
    /// <summary>
    /// The slot whose Update refreshes the shared list; only that slot's timer check runs.
    /// </summary>
    static ProfileItem unemployedListOwner;
    static float unemployedListCheckCD = 0;

    public void SetJob(HumanJob j, Building b)
    {
        job = j;
        building = b;
        // A circle is drawn only for a staffed, unlocked job on a building with a work radius,
        // where the job either has its own offset or the building type puts a default circle on
        // the building.
        if (j.HasEmployee)
        {
            if (building.BuildingType.cruisingRadius != 0 && (job.relativePosition != Vector3.zero || building.BuildingType.defaultCircleOnBuilding))
            {
                if (false == job.locked)
                {
                    AddCircle();
                }
            }
        }
        if (building.BuildingType.cruisingRadius != 0 && building.BuildingType.canChangeCruisingRadius && job.employeeId != 0)
        {
            zoneButton.SetActive(true);
            // Registers a pin tip on the zone button each time a slot is bound to such a job.
            GamePinTip.Add("workarea", zoneButton, ScriptLocalization.Get("menu/changezone_tip"), Vector3.up * -0.01f, UIWidget.Pivot.Right);
        }
        else
        {
            zoneButton.SetActive(false);
        }
        
        // Binding a slot cancels any drag carried over from an earlier job.
        circleMoving = false;
    }

    void Update()
    {
        if (null == job)
        {
            return;
        }
        
        // An employee id of 0 means an empty slot, so any cached human is dropped.
        if (null != job && job.employeeId == 0)
        {
            human = null;
        }
        
        //check hired
        if (null == human && job.employeeId != 0)
        {
            Human h = GameCreatures.gc.HumansById(job.employeeId);
            if (null == h)
            {
                // The id points to no living human, so the slot is cleared rather than looked up
                // again every frame.
                job.employeeId = 0;
            }
            else
            {
                SetHuman(h);
            }
        }

        if (null != human)
        {
            setUI.SetActive(true);
            unsetUI.SetActive(false);
        }
        else
        {
            setUI.SetActive(false);
            unsetUI.SetActive(true);
        }

        // The same conditions as in SetJob except the lock check, so here the circle follows
        // staffing changes made elsewhere.
        if (building.BuildingType.cruisingRadius != 0 && (job.relativePosition != Vector3.zero || building.BuildingType.defaultCircleOnBuilding) && job.HasEmployee)
        {
            AddCircle();
        }
        else
        {
            RemoveCircle();
        }

        if (null == human)
        {
            // While auto-scan is on, the rotating arrow replaces the hire button and the disabled
            // hire button is shown.
            if (job.autoScan)
            {
                rotateArrow.SetActive(true);
                hireButton.SetActive(false);
                disableHireButton.SetActive(true);
            }
            else
            {
                rotateArrow.SetActive(false);
                hireButton.SetActive(true);
                disableHireButton.SetActive(false);
            }

            if (false == job.locked)
            {
                unlockBtn.SetActive(false);
            }
            else
            {
                // A locked slot hides all hire controls and shows only the unlock button.
                unlockBtn.SetActive(true);
                rotateArrow.SetActive(false);
                hireButton.SetActive(false);
                disableHireButton.SetActive(false);
                // The unlock price shows in red through NGUI colour markup when BankruptMoney is
                // below 250; Mathf.Min with 250 leaves the comparison the same as BankruptMoney >=
                // 250.
                unlockBtnTooltip.topic = string.Format(ScriptLocalization.Get("menu/unlock_worker_slot"), Mathf.Min(250, GameManager.BankruptMoney) >= 250 ? "$250" : "[FF0000]$250[-]");
            }
        }

        if (building.BuildingType.cruisingRadius != 0 && building.BuildingType.canChangeCruisingRadius && job.employeeId != 0)
        {
            zoneButton.SetActive(true);
        }
        else
        {
            zoneButton.SetActive(false);
        }

        if (unemployedListShown && unemployedListOwner == this)
        {
            // The idle-worker list is rebuilt about once a second rather than every frame, by the
            // slot that opened it.
            if (unemployedListCheckCD >= 1.0f)
            {
                ShowUnemployedList();
                unemployedListCheckCD = 0f;
            }
            // The timer is static and counts frame time only for the owning slot, so a reopened
            // list is rebuilt on the owner's next pass once it reaches 1.
            unemployedListCheckCD += Time.deltaTime;
        }
    }

    public void SetHuman(Human h)
    {
        human = h;
        profileGenerator.SetHuman(human);
        numberLabel.text = string.Empty;
    }

    public void UnlockSlot()
    {
        // Affordability is checked against BankruptMoney, while the 250 is taken from Money.
        if (job.locked && GameManager.BankruptMoney >= 250)
        {
            GameManager.Money -= 250;
            job.locked = false;
        }
    }
    
    public void AddLaborer()
    {
        //add hunter
        Human h = null;
        // Hunters need a laborer with a rifle; lawman jobs and any watchtower slot first try
        // GetUnassignedLaborer with true; every other case, and a failed first try, falls back to
        // GetUnassignedLaborer with false.
        if (job.type == JobType.Hunter)
        {
            h = Human.GetUnassignedLaborerWithRifle(building.linkedMainBuildingEntityId);

        }
        else if (job.type == JobType.Lawman || building is Watchtower)//add watch man
        {
            h = Human.GetUnassignedLaborer(building.linkedMainBuildingEntityId, true);
        }
        if (null == h)
        {
            h = Human.GetUnassignedLaborer(building.linkedMainBuildingEntityId, false);
        }
        
        if (null != h)
        {
            h.ChangeJob(job.type);
            // The job's position in building.jobs is passed as the slot index.
            h.AddToJob(building, job.type, System.Array.IndexOf(building.jobs, job));
        }

        // Auto-scan is switched on even when no laborer was found, so the slot shows the rotating
        // arrow instead of the hire button.
        job.autoScan = true;
    }

    public void DisableHire()
    {
        job.autoScan = false;
    }
    
    public void ShowProfile()
    {
        if (null == human)
        {
            return;
        }
        
        InputController.SelectedEntities.Clear();
        InputController.SelectedEntities.Add(human);
    }
    
    public void SetRadius()
    {
        // In NGUI a touch id of -1 is the left mouse button, so only a left click starts a drag.
        if(UICamera.currentTouchID == -1)
        {
            AddCircle();
            oldPosition = circle.transform.position;
            circleMoving = true;
            // Registers this slot as the one whose circle the panel moves during the drag.
            BuildingProfileUI.currentCircleUpdate = this;
            WorldEventHandler.Instance.MoveCircle.TryStart(true);
        }
    }

    public void ResetWorkArea()
    {
        job.relativePosition = Vector3.zero;
        if (null != circle)
        {
            circle.transform.position = building.CachedTransform.position;
            // The circle sits at height 10, the same height the drag code uses.
            circle.transform.position = circle.transform.position.ToY(10);
        }
        // With no offset and no default circle on the building the circle is not wanted, so it is
        // removed here rather than waiting for Update.
        if (false == building.BuildingType.defaultCircleOnBuilding)
        {
            if (null != circle)
            {
                LightCircleManager.RemoveCircle(circle);
            }
            circle = null;
        }
    }
    
    public void OnClick()
    {
        // A right click, touch id -2 in NGUI, resets the work area to the building.
        if (UICamera.currentTouchID == -2)
        {
            ResetWorkArea();
        }
    }
    
    public void AbortRadiusMoving()
    {
        // Without a building the old circle and line cannot be restored, so the drag is only
        // ended.
        if (null == building)
        {
            circleMoving = false;
        }
        if (circleMoving)
        {
            if (null != circle)
            {
                circle.transform.position = oldPosition;
            }
            DrawCircleLine(oldPosition);
            circleMoving = false;

            // The circle is removed after cancelling when the building has no default circle;
            // Update adds it again next frame if the job still has an offset.
            if (false == building.BuildingType.defaultCircleOnBuilding)
            {
                if (null != circle)
                {
                    LightCircleManager.RemoveCircle(circle);
                }
                circle = null;
            }
        }
    }
    
    public void UpdateMovingCircle()
    {
        if (WorldEventHandler.Instance.MoveCircle.Active)
        {
            if (null != circle)
            {
                // The circle follows the input surface point at height 10 while the MoveCircle
                // event is active, and the line is redrawn to it.
                movePosition = WorldEventHandler.Instance.InputSurfaceVector.Get();
                movePosition.y = 10;
                circle.transform.position = movePosition;

                DrawCircleLine(movePosition);
            }
        }
    }
    public void UpdateCircle()
    {
        if (circleMoving)
        {
            movePosition = WorldEventHandler.Instance.InputSurfaceVector.Get();
            movePosition.y = 10;
            // Stores the drop point as an offset from the building, so the area follows the
            // building's position; its y is 10 minus the building's y.
            job.relativePosition = movePosition - building.CachedTransform.position;
            circleMoving = false;
        }
    }
    
    public void GoToHuman()
    {
        InputController.SelectedEntities.Clear();
        InputController.SelectedEntities.Add(human);
        WorldEventHandler.Instance.LockedOnEntity.Set(true);
    }
    public void ToggleHirement()
    {
        // human must be set here; a hired human is fired and auto-scan turned off so the slot is
        // not refilled at once.
        if (human.hired)
        {
            job.autoScan = false;
            human.Fire();
        }

        // Cleared even when not hired; Update looks the human up again if the job still holds an
        // employee id.
        human = null;
    }

    void DrawCircleLine(Vector3 toPosition)
    {
        // Only one line exists per slot, so any previous one is destroyed first.
        DestroyCircleLine();
        List<Vector3> points = new List<Vector3>();
        // Both ends sit at height 11, one unit above the circle, running from the building to the
        // work-area centre.
        points.Add(building.CachedTransform.position.ToY(11));
        points.Add(toPosition.ToY(11));
        VectorLine.SetCamera3D(SkyCam.SkyCamera);
        // The name joins the building's entity id with the slot index.
        lineInfo = new VectorLine("linewa" + building.EntityId + System.Array.IndexOf(building.jobs, job), points, 1, LineType.Discrete);
        lineInfo.layer = 0;
        lineInfo.points3 = points;
        lineInfo.Draw3D();
    }

    void DestroyCircleLine()
    {
        if (null == lineInfo)
        {
            return;
        }
        VectorLine.Destroy(ref lineInfo);
    }

    void AddCircle()
    {
        if (null == circle)
        {
            // The circle shows the job's slot number, index plus one, and is drawn as empty when
            // the job is empty.
            circle = LightCircleManager.AddCircle(building.CachedTransform.position + job.relativePosition,
                building.BuildingType.cruisingRadius, System.Array.IndexOf(building.jobs, job) + 1, job.empty);

            if (null == lineInfo)
            {
                DrawCircleLine(building.CachedTransform.position + job.relativePosition);
            }
        }
        else
        {
            // An existing circle and line only have their empty or selected colour updated, so
            // calling this every frame creates nothing new.
            circle.SetEmpty(job.empty);
            
            if (null != lineInfo)
            {
                lineInfo.material.SetColor("_Color", job.empty ? GameManager.Instance.circleOuterEmptyColor : GameManager.Instance.circleOuterSelectColor);
                lineInfo.Draw3D();
            }
        }
		if (null != circle) {
			var slotIndex = System.Array.IndexOf(building.jobs, job);

	        var slotNumber= slotIndex+ 1;
	        // Slot numbers 1 and 2 give "I" and "II"; any other number gives "III".
	        var roman= slotNumber == 1 ? "I" : (slotNumber == 2 ? "II" : "III");
	        numberLabel.text = roman;
		}
    }

    void RemoveCircle()
    {
        if (null != circle)
        {
            LightCircleManager.RemoveCircle(circle);
            circle = null;
        }
        DestroyCircleLine();
    }

    /// <summary>
    /// Returns the slot to its unbound state and marks the shared idle-worker list as hidden.
    /// </summary>
    public void Reset()
    {
        RemoveCircle();
        human = null;
        unemployedListShown = false;
    }

    public void ShowUnemployedList()
    {
        // Rebuilding from scratch each time keeps the list in step with workers who were hired or
        // died since the last pass.
        if (unemployedListShown)
        {
            ClearUnemployedItems();
        }

        AddUnemployedItems();
        BuildingProfileUI.Instance.unemployedUI.SetActive(true);
        unemployedListShown = true;
        unemployedListOwner = this;
    }

    public void HideUnemployedList()
    {
        ClearUnemployedItems();
        unemployedListShown = false;
    }

    void AddUnemployedItems()
    {
        if (unemployedItems.Count != 0)
        {
            ClearUnemployedItems();
        }
        // Takes the humans of the town this building is linked to, then keeps those who are
        // neither hired nor dead and whose Job matches this slot's job type.
        List<Human> humanList = WorldEventHandler.Instance.GetCreatures.Get().HumansByTownId(building.linkedMainBuildingEntityId, true);
        if (0 == humanList.Count)
        {
            return;
        }
        for(int i=0; i<humanList.Count; ++i)
        {
            if (humanList[i].hired || humanList[i].IsDead)
            {
                continue;
            }
            if (humanList[i].Job != job.type)
            {
                continue;
            }
            // Each entry is a pooled "UnemployedItem" placed in the panel's table and recorded in
            // the static list, so any slot can despawn it.
            Transform slot = PoolManager.Pools["Gui"].Spawn("UnemployedItem", BuildingProfileUI.Instance.unemployedTable.transform); 
            slot.localScale = Vector3.one;
            slot.localPosition = Vector3.zero;
            UnemployedItem item = slot.GetComponent<UnemployedItem>();
            item.SetHuman(humanList[i], job);
            unemployedItems.Add(item);
        }
        BuildingProfileUI.Instance.unemployedTable.repositionNow = true;

        //Refresh
        BuildingProfileUI.Instance.unemployedTable.gameObject.SetActive(false);
        BuildingProfileUI.Instance.unemployedTable.gameObject.SetActive(true);
    }

    void ClearUnemployedItems()
    {
        for (int i = 0; i < unemployedItems.Count; ++i)
        {
            PoolManager.Pools["Gui"].Despawn(unemployedItems[i].transform);
        }
        unemployedItems.Clear();
    }
    
    void OnTooltip(bool show)
    {
        if (show && null != human)
        {
            GameTooltip.Show(gameObject, human.humanName, ScriptLocalization.Get("human/professions/" + human.Job.ToString().ToLower()));
        }
        else
        {
            GameTooltip.Hide();
        }
    }
    
    void OnTooltipUpdate()
    {
        // Keeps the tooltip current while it stays open; nothing is shown for an empty slot.
        if (null == human)
        {
            return;
        }
        GameTooltip.Show(gameObject, human.humanName, ScriptLocalization.Get("human/professions/" + human.Job.ToString().ToLower()));
    }
}

/*
 * A slot in a wagon-transfer window that moves one resource type between a Warehouse and the wagon
 * storage slot at slotIdx. Choosing a resource moves one unit into the wagon. After that, slider
 * drags and clicks call SetValue with a signed amount: positive loads into the wagon and negative
 * unloads into the building. For an NPC building that can trade, GameManager.Money falls by price
 * / 2 per unit loaded and rises by twice sellPrice per unit unloaded. The slider spans 0 to 50
 * units.
 */
using UnityEngine;
using System.Collections.Generic;
public class TransferSlotItem : WoodenSlotItem
{
    public delegate void OnChangeEvent(TransferSlotItem i);
    public delegate bool OnCanSetResourceEvent(TransferSlotItem i, ResourceType type, bool leaveResource);
    public event OnChangeEvent OnReset;
    public Warehouse building;
    public TransportWagon wagon;
    public StorageSlot slot;
    public int slotIdx;
    public GameObject chooseButton;
    /// <summary>
    /// Amount shown while dragging, 50 times the slider value; compared with slot.Amount when the
    /// drag ends.
    /// </summary>
    private float slotAmount;


    protected void Awake()
    {
        AmountSlider.onDragFinished = SliderDragFinished;
        EventDelegate.Add(AmountSlider.onChange, SliderValueChanged);
    }

    public override void SetResourceFromGUI(ResourceType resType, bool unloadResource = false)
    {
        // With no unit in stock, the first transport for this resource from this building that is
        // not Occupied is removed before taking the unit. If every such transport is occupied, the
        // call returns with nothing changed.
        if (!building.ResourceIsAvailable(resType.entityType, 1f, resType.defaultSlotType, false))
        {
            List<GameTransport> transports = GameTransports.GetTransportsByFromEntityId(resType.entityType, building.EntityId);
            GameTransport selectedTransport = null;

            foreach (GameTransport t in transports)
            {
                if (!t.Occupied)
                {
                    selectedTransport = t;
                    break;
                }
            }
            if (selectedTransport == null) return;
            GameTransports.RemoveTransportById(selectedTransport.TransportId);
        }


        building.TakeResource(resType.entityType, 1f, resType.defaultSlotType, -1, false);
        wagon.AddResource(resType.entityType, 1, slotIdx);
        if (building.BuildingType.isNPCBuilding && building.CanTrade)
        {
            GameManager.Money -= resType.price / 2;
            building.OnTransferHappened();
        }

        // Read after AddResource so the slot reflects the unit just added.
        slot = wagon.GetStorageSlotByIndex(slotIdx);

        GameTransports.ResetCanSearch();
        Render();
        RenderSlider();
        amountLabel.text = slot.Amount.ToString();
    }

    public void SliderValueChanged()
    {
        slotAmount = 50f * UIProgressBar.current.value;
        amountLabel.text = slotAmount.ToString("0");
    }

    /// <summary>
    /// Unloading is capped by the building's free space, with negative space treated as 0. Asking
    /// to unload 30 with 12 free moves 12, and with sellPrice 3 it adds 3 * 2 * 12 = 72 money; with
    /// no space the slider is just re-rendered.
    /// </summary>
    public void SetValue(float value)
    {
        //value > 0 then we move into the wagon
        //value < 0 then we move from the wagon to the storage
        if (value < 0f)
        {
            float free = building.SpaceAmountForResourceWithoutBlacklist(slot.ResourceType.entityType, slot.ResourceType.defaultSlotType);
            float amountToTransfer = value * -1;
            if (free < 0)
            {
                free = 0;
            }
            if(free < amountToTransfer)
            {
                amountToTransfer = free;
            }
            if (amountToTransfer == 0f)
            {
                RenderSlider();
                return;
            }          
            wagon.TakeResource(slot.ResourceType.entityType, amountToTransfer, slotIdx);
            building.AddResource(null, slot.ResourceType.entityType, amountToTransfer, slot.ResourceType.defaultSlotType, -1);
            
            GameTransports.ResetCanSearch();
            

            if(building.BuildingType.isNPCBuilding && building.CanTrade)
            {
                GameManager.Money += slot.ResourceType.sellPrice * 2 * (int)amountToTransfer;
                building.OnTransferHappened();
            }
            // An emptied slot is reset through the OnReset subscriber and the method stops there.
            if (slot.Amount == 0)
            {
                Reset();
                return;
            }
        }
        else
        {
            // Loading takes stock first, then frees transports for the rest. Asking for 20 with 15
            // in stock takes 15, leaving 5. It then removes up to 5 unoccupied transports for this
            // resource from this building and takes one more unit for each one removed.
            float amountAvailable = building.ResourceAmountIsAvailable(slot.ResourceType.entityType, slot.ResourceType.defaultSlotType, false);
            float amountToMove = value;
            if (amountAvailable > 0f)
            {
                if (amountAvailable >=  amountToMove)
                {
                    building.TakeResource(slot.ResourceType.entityType, amountToMove, slot.ResourceType.defaultSlotType, -1, false);
                    wagon.AddResource(slot.ResourceType.entityType, amountToMove, slotIdx);
                    if (building.BuildingType.isNPCBuilding && building.CanTrade)
                    {
                        GameManager.Money -= slot.ResourceType.price / 2 * (int)amountToMove;
                        building.OnTransferHappened();
                        
                    }
                    return;

                }
                amountToMove -= amountAvailable;
                
                building.TakeResource(slot.ResourceType.entityType, amountAvailable, slot.ResourceType.defaultSlotType, -1, false);
                wagon.AddResource(slot.ResourceType.entityType, amountAvailable, slotIdx);
                if (building.BuildingType.isNPCBuilding && building.CanTrade)
                {
                    GameManager.Money -= slot.ResourceType.price / 2 * (int)amountAvailable;
                    building.OnTransferHappened();
                    
                }
            }


            List<GameTransport> transports = GameTransports.GetTransportsByFromEntityId(slot.ResourceType.entityType, building.EntityId);
            float foundSourceAmount = 0;
            
            foreach (GameTransport gT in transports)
            {
                if (amountToMove <= 0f)
                {
                    break;
                }
                
                if (!gT.Occupied)
                {
                    foundSourceAmount++;
                    amountToMove--;
                    GameTransports.RemoveTransportById(gT.TransportId);
                    
                }

            }
            
            if (foundSourceAmount > 0)
            {
                building.TakeResource(slot.ResourceType.entityType, foundSourceAmount, slot.ResourceType.defaultSlotType, -1, false);
                wagon.AddResource(slot.ResourceType.entityType, foundSourceAmount, slotIdx);
            }
        }
        RenderSlider();
    }
    /// <summary>
    /// Turns the drag into a signed change. A slider at 0.5 gives 25; with 10 in the slot,
    /// SetValue(15) runs. Equal amounts do nothing.
    /// </summary>
    public void SliderDragFinished()
    {
        if (slot == null)
            return;
        if (slot.Amount == slotAmount)
            return;
            
        float amount = slotAmount - slot.Amount;
        int roundedAmount = Mathf.RoundToInt(amount);
        SetValue(roundedAmount);
    }

    public void ChooseRes()
    {
        if (WorldEventHandler.Instance.ResourcePicker.Active)
        {
            WorldEventHandler.Instance.ResourcePicker.TryStop(true);
        }
        // In NGUI a touch ID of -1 is the left mouse button, so only a left click opens the
        // picker.
        if (UICamera.currentTouchID == -1)
        {
            GUIManager.ResourcePickerBuilding = building;
            GUIManager.ResourcePickerType = ResourcePickerType.Storage;
            WorldEventHandler.Instance.ResourcePicker.TryStart<TransferSlotItem>(this);
        }
    }

    public void Render()
    {
        if (slot == null)
        {
            RenderBlankWood(string.Empty);
            chooseButton.SetActive(true);
        }
        else
        {
            chooseButton.SetActive(false);
            RenderSprite(IconSprite, slot.ResourceType.SpriteIcon);
            amountBackground.SetActive(true);
            glassBackground.SetActive(true);

            AmountSlider.gameObject.SetActive(true);
            amountLabel.cachedGameObject.SetActive(true);
            cargoBox.SetActive(true);
        }
    }

    public void RenderAmountLabel()
    {
        amountLabel.text = slot.Amount.ToString();
    }

    public void RenderSlider()
    {
        // Maps the amount onto the 0..1 slider, so 50 units fill it.
        AmountSlider.value = slot.Amount / 50f;
    }

    public void Reset()
    {
        // Leaves the reset to the OnReset subscriber.
        OnReset(this);
    }

    public void UpdateTransports()
    {
    }



    /// <summary>
    /// A left click fills the slot up to StackAmount; with a stack of 50 and 20 held, it loads 30.
    /// Any other click unloads everything in the slot.
    /// </summary>
    protected void OnClick()
    {
        if (slot == null)
        {
            return;
        }

        //load in
        if(UICamera.currentTouchID == -1)
        {
            SetValue((slot.ResourceType.StackAmount - (int)slot.Amount));
        }
        else //load out
        {
            SetValue((int)slot.Amount * -1);
        }
    }

    /// <summary>
    /// A tooltip shows only once a resource is chosen.
    /// </summary>
    void OnTooltip(bool show)
    {
        if (slot == null)
            return;

        if (show)
            GameTooltip.Show(gameObject, slot.ResourceType.TranslatedName, I2.Loc.ScriptLocalization.Get("menu/wagon_transfer_desc"));
        else
            GameTooltip.Hide();
    }

    public void Hide(bool hide = true)
    {
        gameObject.SetActive(!hide);
    }
}

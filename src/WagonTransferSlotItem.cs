/*
 * A row showing one wagon's cargo slots at a warehouse for transfers. SetWagon must be called
 * first: it spawns the slot items once, binds them to the warehouse and wagon, clears them, and
 * fills them from the wagon's storage. It then draws the slider and amount on the filled items.
 * After that, Update refills the items every 0.5 game time, and any item raising OnReset is
 * cleared through ResetSlot.
 */
using System.Collections.Generic;
using UnityEngine;

public class WagonTransferSlotItem : MonoBehaviour
{
    public TransportWagon wagon;
    public Warehouse warehouse;

    public UILabel positionLabel;

    public Transform[] slotPositions;
    /// <summary>
    /// Storage position for each slotPositions entry, matched by index; it needs at least as many
    /// entries as slotPositions.
    /// </summary>
    public int[] storagePositions;
    public List<TransferSlotItem> slotItems = new List<TransferSlotItem>();

    private float timer;

    /// <summary>
    /// Labels the row like WagonItem does: 7 gives "#7" and the object name "0007".
    /// </summary>
    public void SetPosition(int position)
    {
        positionLabel.text = I2.Loc.ScriptLocalization.Get("units/wagon") + " #" + position;
        transform.name = position.ToString("0000");
    }

    /// <summary>
    /// Dereferences wagon, so the row must already have been given one through SetWagon.
    /// </summary>
    private void Update()
    {
        if (!enabled)
            return;

        if (timer + 0.5f < GameManager.GameTimeGone)
        {
            timer = GameManager.GameTimeGone;
            SetupExistingSlots(wagon);
        }
    }

    private void SetupSlotItems()
    {
        if (slotItems.Count == 0)
        {
            for (int i = 0; i < slotPositions.Length; i++)
            {
                Transform t = PathologicalGames.PoolManager.Pools["Gui"].Spawn("TransferSlotItem", slotPositions[i].transform);
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;

                TransferSlotItem wsi = t.GetComponent<TransferSlotItem>();
                // Items map to the storage positions in storagePositions, not to their list order.
                wsi.slotIdx = storagePositions[i];
                slotItems.Add(wsi);
            }

            for (int i = 0; i < slotItems.Count; i++)
            {
                // Subscribed only when the items are created, so each handler is attached once
                // however often SetWagon runs.
                slotItems[i].OnReset += OnResetSlotItem;
            }
        }
    }

    public void SetWagon(TransportWagon w, Warehouse house)
    {
        wagon = w;
        warehouse = house;

        SetupSlotItems();
        for (int i = 0; i < slotItems.Count; i++)
        {
            // attach to warehouse
            slotItems[i].building = warehouse;
            slotItems[i].wagon = wagon;

            slotItems[i].slot = null;
            slotItems[i].Render();
            slotItems[i].Hide(false);
        }
        SetupExistingSlots(wagon);

        for (int i = 0; i < slotItems.Count; i++)
        {
            if (slotItems[i].slot != null)
            {
                slotItems[i].RenderSlider();
                slotItems[i].RenderAmountLabel();
            }
        }
    }

    /// <summary>
    /// Binds each storage slot of u to the item with the same slotIdx and rebinds that item to the
    /// warehouse and wagon. Storage slots with no matching item stay hidden, and items with no
    /// storage slot are cleared.
    /// </summary>
    private void SetupExistingSlots(TransportWagon u)
    {
        for (int i = 0; i < u.storage.Count; i++)
        {
            for (int j = 0; j < slotItems.Count; j++)
            {
                if (u.storage[i].PositionIndex == slotItems[j].slotIdx)
                {
                    slotItems[j].building = warehouse;
                    slotItems[j].wagon = u;
                    slotItems[j].slot = u.storage[i];
                    slotItems[j].Render();
                    slotItems[j].Hide(false);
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

    private void OnResetSlotItem(TransferSlotItem ti)
    {
        ResetSlot(ti);
    }

    public void ResetSlot(TransferSlotItem ws)
    {
        ws.slot = null;
        ws.Render();
    }
}

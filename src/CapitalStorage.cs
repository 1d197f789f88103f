/*
 * A Storage that, after the base Start, appends three ForStorage slots of 100 each: stone, log and
 * wooden plank.
 */
using UnityEngine;

public class CapitalStorage : Storage {
    /// <summary>
    /// Returns this instance typed as CapitalStorage; subclasses can override it.
    /// </summary>
    protected virtual CapitalStorage OnValue_CapitalStorage
    {
        get { return this; }
    }

    protected override void Start() {
		base.Start();
		// The slots are appended after base.Start has run.
		var plankSlot = new StorageSlot(EntityType.Stone, SlotType.ForStorage);
		plankSlot.Amount = 100;
		storage.Add(plankSlot);

		var logSlot = new StorageSlot(EntityType.Log, SlotType.ForStorage);
		logSlot.Amount = 100;
		storage.Add(logSlot);
		
		var stoneSlot = new StorageSlot(EntityType.WoodenPlank, SlotType.ForStorage);
		stoneSlot.Amount = 100;
		storage.Add(stoneSlot);

	}

}

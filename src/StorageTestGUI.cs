/*
 * Debug panel for a Storage. It shows one line per slot with type and amount, and its buttons add
 * or take logs and planks in the amounts typed into the text fields. After each action the info
 * text is rebuilt from the slots, and any leftover or shortfall message is appended.
 */
using UnityEngine;

public class StorageTestGUI : BaseClass
{
	public Storage storage;

	private string info = string.Empty;

	private float logsAmount = 2f;

	private float plankAmount = 2f;

	protected override void Start()
	{
		BuildString();
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, 200f, 100f), info);

		logsAmount = float.Parse(GUI.TextField(new Rect(10f, 120f, 40f, 20f), logsAmount.ToString(), 5));
		if (GUI.Button(new Rect(10f, 140f, 100f, 50f), "Add Logs"))
		{
			GameResource gameResource = new GameResource(EntityType.Log)
			{
				Amount = logsAmount
			};
			string message = string.Empty;
			// On a false result, the message reports the resource's Amount as read after the
			// AddResource call.
			if (!storage.AddResource(null, gameResource, SlotType.ForStorage, -1))
			{
				message = message + "Full, left: " + gameResource.Amount;
			}
			BuildString();
			info += message;
		}
		if (GUI.Button(new Rect(110f, 140f, 100f, 50f), "Remove Logs"))
		{
			// The returned value is the amount TakeResource could not supply, and a positive value
			// is reported as missing.
			float missing = storage.TakeResource(EntityType.Log, logsAmount, SlotType.ForStorage, -1);
			string message = string.Empty;
			if (missing > 0f)
			{
				message = message + "Missing logs: " + missing;
			}
			BuildString();
			info += message;
		}
		plankAmount = int.Parse(GUI.TextField(new Rect(10f, 200f, 40f, 20f), plankAmount.ToString(), 5));
		if (GUI.Button(new Rect(10f, 220f, 100f, 50f), "Add Planks"))
		{
			GameResource gameResource = new GameResource(EntityType.WoodenPlank)
			{
				Amount = plankAmount
			};
			string message = string.Empty;
			if (!storage.AddResource(null, gameResource, SlotType.ForStorage, -1))
			{
				message = message + "Full, left: " + gameResource.Amount;
			}
			BuildString();
			info += message;
		}
		if (GUI.Button(new Rect(110f, 220f, 100f, 50f), "Remove Planks"))
		{
			float missing = storage.TakeResource(EntityType.WoodenPlank, plankAmount, SlotType.ForStorage, -1);
			string message = string.Empty;
			if (missing > 0f)
			{
				message = message + "Missing Planks: " + missing;
			}
			BuildString();
			info += message;
		}
	}

	/// <summary>
	/// Clears and rebuilds the label text, so callers append their message after calling this or it
	/// would be wiped.
	/// </summary>
	private void BuildString()
	{
		info = string.Empty;
		foreach (StorageSlot slot in storage.storage)
		{
			info = info + slot.ResourceType.entityType + ": " + slot.Amount + "\n";
		}
	}
}

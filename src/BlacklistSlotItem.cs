/*
 * Slot that shows one resource type for a warehouse and lets the player toggle it on that
 * warehouse's blacklist. An X sprite marks listed resources.
 */
using I2.Loc;
using UnityEngine;

public class BlacklistSlotItem : WoodenSlotItem
{
	public ResourceType resType;

	public Warehouse warehouse;

	public GameObject xSprite;

	private bool onList;

	/// <summary>
	/// Without a warehouse, the slot shows blank wood and its tooltip stays silent.
	/// </summary>
	public void Render()
	{
		if (warehouse == null)
		{
			RenderBlankWood(string.Empty);
		}
		else
		{
			RenderSprite(IconSprite, resType.SpriteIconSmall);
		}
	}

	public void Hide(bool hide = true)
	{
		base.gameObject.SetActive(!hide);
	}

	/// <summary>
	/// The hint names the opposite action: it offers to decline while unlisted and to allow while
	/// listed.
	/// </summary>
	private void OnTooltip(bool show)
	{
		if (warehouse == null)
		{
			return;
		}
		if (show)
		{
			if (!onList)
			{
				GameTooltip.Show(base.gameObject, resType.TranslatedName, string.Format(ScriptLocalization.Get("menu/wares_blacklist_decline"), resType.TranslatedNamePlural));
			}
			else
			{
				GameTooltip.Show(base.gameObject, resType.TranslatedName, string.Format(ScriptLocalization.Get("menu/wares_blacklist_allow"), resType.TranslatedNamePlural));
			}
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}

	public void ToggleBlacklist()
	{
		if (!onList)
		{
			warehouse.AddToBlackList(resType.entityType);
			SetIsOnBlacklist(true);
		}
		else
		{
			warehouse.RemoveFromBlackList(resType.entityType);
			SetIsOnBlacklist(false);
		}
	}

	/// <summary>
	/// The X sprite and flag change together. Call this alone to sync the initial state without
	/// touching the warehouse.
	/// </summary>
	public void SetIsOnBlacklist(bool oList)
	{
		xSprite.SetActive(oList);
		onList = oList;
	}
}

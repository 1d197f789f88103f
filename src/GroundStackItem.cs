using UnityEngine;

/// <summary>
/// A pile of goods on the ground near the selected transport wagon, listed in the wagon's profile
/// (UnitProfile). A click loads onto the wagon what it can take of the pile.
/// </summary>
public class GroundStackItem : WoodenSlotItem
{
	public ResourceStackBaker stack;

	public TransportWagon wagon;

	/// <summary>
	/// Set by UnitProfile while the pile is within reach; rows left unset are removed.
	/// </summary>
	public bool stillInRange;

	public void Render()
	{
		if (stack == null || stack.type == null)
		{
			RenderBlankWood();
			return;
		}
		RenderSprite(IconSprite, stack.type.SpriteIcon);
		amountBackground.SetActive(true);
		amountLabel.cachedGameObject.SetActive(true);
		amountLabel.text = stack.stackAmount.ToString();
	}

	/// <summary>
	/// Takes only units that no carrier has claimed yet, at most what the wagon has room for, and
	/// drops their pickup jobs. A pile taken whole leaves the ground and its row.
	/// </summary>
	public void LoadOnWagon()
	{
		if (stack == null || wagon == null)
		{
			return;
		}
		GroundResource ground = GroundResources.Instance.ById(stack.id);
		if (ground == null)
		{
			return;
		}
		EntityType type = ground.ResourceType.entityType;
		int amount = Mathf.Min(GameTransports.GetUnOccupiedTransportsByGroundId(ground.groundId), (int)wagon.ResourceAmountCanBeStored(type));
		if (amount <= 0)
		{
			return;
		}
		int groundId = ground.groundId;
		wagon.AddResource(type, amount);
		GroundResources.Instance.TakeResource(groundId, amount);
		GameTransports.RemoveTransportsByGroundId(groundId, amount);
		UnitProfile.Instance.CheckGroundStacks(true);
	}

	void OnClick()
	{
		LoadOnWagon();
	}

	private void OnTooltip(bool show)
	{
		if (stack == null || stack.type == null)
		{
			return;
		}
		if (show)
		{
			GameTooltip.Show(gameObject, stack.type.TranslatedName, string.Empty);
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}
}

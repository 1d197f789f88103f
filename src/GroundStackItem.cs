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
	/// A click takes only units that no carrier has claimed yet, at most what the wagon has room
	/// for, and drops their pickup jobs. A pile taken whole leaves the ground and its row.
	/// </summary>
	void OnClick()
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
		int groundId = ground.groundId;
		int amount = Mathf.Min(GameTransports.GetUnOccupiedTransportsByGroundId(groundId), (int)wagon.ResourceAmountCanBeStored(type));
		if (amount <= 0)
		{
			return;
		}
		wagon.AddResource(type, amount);
		GroundResources.Instance.TakeResource(groundId, amount);
		GameTransports.RemoveTransportsByGroundId(groundId, amount);
		UnitProfile.Instance.CheckGroundStacks(true);
	}
}

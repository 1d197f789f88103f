/*
 * Shows one resource as a wooden slot with its icon, stored amount and buy and sell prices, plus a
 * tooltip with the resource's translated name.
 */
using UnityEngine;

public class WareOverviewItem : WoodenSlotItem 
{
	public ResourceType resType;
	
	//buying/selling prices
	public UILabel buyAmount;
	public UILabel sellAmount;
	
	public void RenderWare()
	{
		RenderBlankWood(resType.SpriteIcon);
		amountBackground.SetActive(true);
		amountLabel.cachedGameObject.SetActive(true);
	}
	
	public void RenderAmount(int amount, int buyPrice, int sellPrice)
	{
		amountLabel.text = amount.ToString();
		buyAmount.text = buyPrice.ToString();
		sellAmount.text = sellPrice.ToString();
	}
	
	private void OnTooltip(bool show)
	{
		// Without a resource type the tooltip is neither shown nor hidden.
		if(resType == null) return;
		
		if(show)
		{
			GameTooltip.Show(gameObject, resType.TranslatedName, string.Empty);
		}
		else 
		{
			GameTooltip.Hide(false);
		}
	}
}

/*
 * A wooden slot that draws blank wood and shows the sell/buy group.
 */
using UnityEngine;

public class SalePickerItem : WoodenSlotItem
{
	public UILabel saleAmount;
	
	public void RenderSaleAmount(string spriteName)
	{
		RenderBlankWood(spriteName);
		sellBuyGroup.SetActive(true);
	}
}

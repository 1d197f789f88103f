/*
 * Base for wooden resource slots. RenderBlankWood resets a slot to a plain wooden background with
 * an optional icon and hides its extras, which subclasses switch back on.
 */
using UnityEngine;

public class WoodenSlotItem : MonoBehaviour 
{
	public UISprite bgSprite;
	public UIButton bgButton;
	public UISprite IconSprite;
	public UISlider AmountSlider;
	public GameObject glassBackground;
	public GameObject amountBackground;
	public UILabel amountLabel;
	public GameObject curtain;
	public GameObject sellBuyGroup;
	public GameObject cargoBox;
	
	[HideInInspector]public bool temporaryBuyResource;
	
	/// <summary>
	/// Glass, slider, sell/buy group and curtain may be unassigned; amount background, label and
	/// cargo box must be set.
	/// </summary>
	public virtual void RenderBlankWood(string spriteName="")
	{
		RenderSprite(IconSprite, spriteName);
		RenderSprite(bgSprite, "icon_bg");
		
		bgButton.normalSprite = "icon_bg";
		if(glassBackground != null)
			glassBackground.SetActive(false);
		if(AmountSlider != null)
			AmountSlider.gameObject.SetActive(false);
		amountBackground.SetActive(false);
		amountLabel.cachedGameObject.SetActive(false);
		if(sellBuyGroup != null)
			sellBuyGroup.SetActive(false);
		cargoBox.SetActive(false);
		if(curtain != null)
			curtain.SetActive(false);
	}
	
	public virtual void SetResourceFromGUI(ResourceType resType, bool buyResource=false)
	{
	}
	
	/// <summary>
	/// An empty name, or one missing from the atlas, disables the sprite. Otherwise the sprite
	/// takes that atlas entry's size and is snapped to whole pixels.
	/// </summary>
	public virtual void RenderSprite(UISprite sprite, string spriteName="")
	{
		if(spriteName.Length == 0)
		{
			sprite.enabled = false;
			return;
		}
		
		UISpriteData sp = sprite.atlas.GetSprite(spriteName);
		if(sp == null) 
		{
			sprite.enabled = false;
			return;
		}
		
		sprite.enabled = true;
		sprite.spriteName = spriteName;
		sprite.width = sp.width;
		sprite.height = sp.height;
		NGUITools.MakePixelPerfect(sprite.transform);
	}
}

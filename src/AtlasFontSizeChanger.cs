/*
 * Picks a font size for a label or, failing that, a popup list on the same object, according to
 * the loaded texture atlas. The size is applied on every enable, and other code can reapply it or
 * read it.
 */
using UnityEngine;

public class AtlasFontSizeChanger : MonoBehaviour
{
	public int sdSize;

	public int hdSize;

	public int sHdSize;

	private UILabel label;

	private UIPopupList popupList;

	private void Awake()
	{
		label = GetComponent<UILabel>();
		popupList = GetComponent<UIPopupList>();
	}

	/// <summary>
	/// Editor reset seeds all three sizes from the current font size, so nothing changes until they
	/// are edited.
	/// </summary>
	private void Reset()
	{
		label = GetComponent<UILabel>();
		popupList = GetComponent<UIPopupList>();
		if (label != null)
		{
			sdSize = label.fontSize;
			hdSize = label.fontSize;
			sHdSize = label.fontSize;
		}
		else if (popupList != null)
		{
			sdSize = popupList.fontSize;
			hdSize = popupList.fontSize;
			sHdSize = popupList.fontSize;
		}
	}

	private void OnEnable()
	{
		RefreshTextureAtlasInfo();
	}

	/// <summary>
	/// SHD uses sHdSize and SD uses sdSize; any other atlas falls back to hdSize. The label wins
	/// when both components exist.
	/// </summary>
	public void RefreshTextureAtlasInfo()
	{
		if (SettingsManager.LoadedTextureAtlas == TextureAtlas.SHD)
		{
			if (label != null)
			{
				label.fontSize = sHdSize;
			}
			else if (popupList != null)
			{
				popupList.fontSize = sHdSize;
			}
		}
		else if (SettingsManager.LoadedTextureAtlas == TextureAtlas.SD)
		{
			if (label != null)
			{
				label.fontSize = sdSize;
			}
			else if (popupList != null)
			{
				popupList.fontSize = sdSize;
			}
		}
		else if (label != null)
		{
			label.fontSize = hdSize;
		}
		else if (popupList != null)
		{
			popupList.fontSize = hdSize;
		}
	}

	/// <summary>
	/// Same atlas mapping as above, but it only returns the size and applies nothing.
	/// </summary>
	public int GetFontSize()
	{
		if (SettingsManager.LoadedTextureAtlas == TextureAtlas.SHD)
		{
			return sHdSize;
		}
		if (SettingsManager.LoadedTextureAtlas == TextureAtlas.SD)
		{
			return sdSize;
		}
		return hdSize;
	}
}

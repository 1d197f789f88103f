/*
 * Controls the visuals of one crop tile. SetTile chooses a border model from the tile's grid
 * position, and SetCropLevel shows one growth model from the set for the tile's crop type.
 * CropField drives both calls, and OnSpawned resets a pooled tile to the middle model.
 */
using UnityEngine;

public class CropFieldTile : MonoBehaviour {		
	
	public CropType cropType = CropType.None;
	public CropTileMap[] cropLevels;

	public GameObject tileTop;
	public GameObject tileTopLeft;
	public GameObject tileTopRight;
	public GameObject tileBottom;
	public GameObject tileBottomLeft;
	public GameObject tileBottomRight;
	public GameObject tileLeft;
	public GameObject tileRight;
	public GameObject tileMiddle;
	
	/// <summary>
	/// Column 0 takes the right-hand pieces and the last column the left-hand pieces; row 0 is top.
	/// An inner tile matches no branch and keeps the middle model set by OnSpawned.
	/// </summary>
	public void SetTile(int width, int height, int maxWidth, int maxHeight)
	{
		maxWidth = maxWidth-1;
		maxHeight = maxHeight-1;
		
		if(width == 0 && height == 0)
			ShowTile(tileTopRight);
		else if(width == 0 && height == maxHeight)
			ShowTile(tileBottomRight);
		else if(width == 0)
			ShowTile(tileRight);
		else if(width == maxWidth && height == 0)
			ShowTile(tileTopLeft);
		else if(width == maxWidth && height == maxHeight)
			ShowTile(tileBottomLeft);
		else if(width == maxWidth)
			ShowTile(tileLeft);
		else if(height == 0)
			ShowTile(tileTop);
		else if(height == maxHeight)
			ShowTile(tileBottom);
	}

	public void ResetCrops()
	{
		// Hides the growth models of every crop type but leaves cropType as it is.
		foreach (var ctm in cropLevels)
		{
			foreach (var t in ctm.cropLevel)
			{
				t.gameObject.SetActive(false);
			}
		}
	}
	
	public void SetCropLevel(int lvl)
	{
		if(cropType == CropType.None)
			return;
		
		// cropLevels is indexed by enum value minus 1, so the first crop type after None uses
		// entry 0; the early return keeps None out of this indexing.
		foreach (var t in cropLevels[(int)cropType-1].cropLevel)
		{
			t.gameObject.SetActive(false);
		}

		if(lvl != 0)
			cropLevels[(int)cropType-1].cropLevel[Mathf.Clamp(lvl-1, 0, 4)].gameObject.SetActive(true);
	}
	
	private void ShowTile(GameObject tile)
	{
		// Hide all tile models
		HideTiles();
		
		tile.SetActive(true);
	}
	
	private void HideTiles()
	{
		tileTop.SetActive(false);
		tileTopLeft.SetActive(false);
		tileTopRight.SetActive(false);
		tileBottom.SetActive(false);
		tileBottomLeft.SetActive(false);
		tileBottomRight.SetActive(false);
		tileLeft.SetActive(false);
		tileRight.SetActive(false);
		tileMiddle.SetActive(false);
	}
	
	private void OnSpawned()
	{
		HideTiles();
		tileMiddle.SetActive(true);
	}
}

[System.Serializable]
public class CropTileMap{
	/// <summary>
	/// Growth models for one crop type, with entry i shown at level i+1.
	/// </summary>
	public Transform[] cropLevel;
}

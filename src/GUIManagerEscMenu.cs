using UnityEngine;

/// <summary>
/// The escape menu's save list (LevelController.AddSaveItem, MapEditorController.AddSaveItem).
/// </summary>
public partial class GUIManager
{
	/// <summary>
	/// A click on an existing save puts its name into the save field, so that saving overwrites it.
	/// </summary>
	public void SelectExistingSaveGame(UILabel label)
	{
		saveGameInput.value = label.text;
	}
}

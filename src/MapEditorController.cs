/*
 * Fills the map editor's escape-menu save and load grids with one entry per .map file under the
 * Maps data folder, subfolders included. Both setups first destroy the grid's current children,
 * then add the items and ask the grid to reposition. A load item plays menu animations and calls
 * LoadMapFromEscMenu with the map name. A save item calls SelectExistingSaveGame with the item's
 * label. SetMenuGUI switches the menu titles and buttons to map wording.
 */
using UnityEngine;
using System.IO;

public class MapEditorController : LevelController
{

	public static void SaveCameraPosition(string saveGameName)
	{
		Debug.Log("hm");
	}

	protected override void SetMenuGUI()
	{
		GUIManager.Instance.saveEscButtonLocalize.SetTerm("menu/save_map", string.Empty);
		GUIManager.Instance.saveEscTitleLocalize.SetTerm("menu/save_map", string.Empty);
		GUIManager.Instance.loadEscButtonLocalize.SetTerm("menu/load_map", string.Empty);
		GUIManager.Instance.loadEscTitleLocalize.SetTerm("menu/load_map", string.Empty);
	}

	public override void SetupLoad()
	{
		// Clearing first keeps repeated opens from stacking duplicate entries.
		foreach (var item in GUIManager.Instance.loadEscGrid.GetChildList())
		{
			GameObject.Destroy(item.gameObject);
		}

		DirectoryInfo dir = new DirectoryInfo(Application.dataPath + "/Maps/");
		FileInfo[] info = dir.GetFiles("*.*", SearchOption.AllDirectories);
		foreach (FileInfo f in info)
		{
			// The comparison is case-sensitive, so a file ending in .MAP is not listed.
			if (f.Extension == ".map")
			{
				// Strips the extension: "harbor.map" gives "harbor".
				string name = f.Name.Substring(0, f.Name.Length - f.Extension.Length);

				GameObject item = NGUITools.AddChild(GUIManager.Instance.loadEscGrid.gameObject, GUIManager.Instance.gridItem);
				item.name = name;
				UILabel label = item.GetComponentInChildren<UILabel>();
				label.text = name;

				// A click runs three animations. The loading screen plays forward, the load view
				// plays back and is then disabled, and the main escape view plays forward and
				// unpauses through the GUI manager when it finishes.
				UIPlayAnimation animation = item.AddComponent<UIPlayAnimation>();
				animation.clipName = "Window - Forward";
				animation.target = GUIManager.Instance.loadingScreenAnimation;
				animation.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;

				UIPlayAnimation animation1 = item.AddComponent<UIPlayAnimation>();
				animation1.clipName = "Window - Back";
				animation1.target = GUIManager.Instance.loadEscViewAnimation;
				animation1.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;

				EventDelegate onFinished = new EventDelegate();
				onFinished.Set(GUIManager.Instance,"UnPauseFromGUIElement");

				UIPlayAnimation animation2 = item.AddComponent<UIPlayAnimation>();
				animation2.clipName = "Window - Forward";
				animation2.target = GUIManager.Instance.mainEscViewAnimation;
				animation2.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
				animation2.onFinished.Add(onFinished);

				EventDelegate eventDelegate = new EventDelegate();
				eventDelegate.Set(GUIManager.Instance, "LoadMapFromEscMenu");
				EventDelegate.Parameter parameter = new EventDelegate.Parameter();
				// The map name, taken from the label text, is the single argument.
				parameter.value = label.text;
				eventDelegate.parameters.SetValue(parameter, 0);

				UIEventTrigger eventTrigger2 = item.AddComponent<UIEventTrigger>();
				eventTrigger2.onClick.Add(eventDelegate);
			}
		}

		// Flags the grid to lay out the newly added children.
		GUIManager.Instance.loadEscGrid.repositionNow = true;
	}

	public override void SetupSave()
	{
		// Prefills the name box with the current map name.
		GUIManager.Instance.saveGameInput.value = mapName;

		foreach (var item in GUIManager.Instance.saveEscGrid.GetChildList())
		{
			GameObject.Destroy(item.gameObject);
		}

		DirectoryInfo dir = new DirectoryInfo(Application.dataPath + "/Maps/");
		FileInfo[] info = dir.GetFiles("*.*", SearchOption.AllDirectories);
		foreach (FileInfo f in info)
		{
			if (f.Extension == ".map")
			{
				string name = f.Name.Substring(0, f.Name.Length - f.Extension.Length);
				AddSaveItem(name);
			}
		}

		GUIManager.Instance.saveEscGrid.repositionNow = true;
	}

	public override void AddSaveItem(string saveName)
	{
		GameObject item = NGUITools.AddChild(GUIManager.Instance.saveEscGrid.gameObject, GUIManager.Instance.gridItem);
		item.name = saveName;
		UILabel label = item.GetComponentInChildren<UILabel>();
		label.text = saveName;
		

		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.Set(GUIManager.Instance, "SelectExistingSaveGame");
		EventDelegate.Parameter parameter = new EventDelegate.Parameter();
		// Unlike the load list, the argument here is the label object itself, not its text.
		parameter.value = label;
		eventDelegate.parameters.SetValue(parameter, 0);

		UIEventTrigger eventTrigger2 = item.AddComponent<UIEventTrigger>();
		eventTrigger2.onClick.Add(eventDelegate);
	}

	public override void ClearMap()
	{
		base.ClearMap();
	}

	protected override void ClearTransportList()
	{

	}
}

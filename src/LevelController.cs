/*
 * Serves as the base level controller: Awake publishes it as Instance, it fills the escape menu's
 * save and load grids from .sav files under the data path's SaveGames folder, and it empties the
 * map of pooled buildings, humans, transports and entities. Each grid rebuild destroys the old
 * items, adds one item per save and repositions the grid.
 */
using UnityEngine;

using PathologicalGames;

using System.IO;

public class LevelController : BaseClass
{
    public Transform cameraMover;

    public CameraController cameraController;

    /// <summary>
    /// Assigned in Awake, so it stays null until a controller wakes and then points at the last one
    /// that woke.
    /// </summary>
    public static LevelController Instance;

    public string mapName = string.Empty;

    public TrainController train;

    void Awake()
    {
        Instance = this;
    }

    public virtual void Load()
    {
        Debug.Log("load lvl");
    }

    /// <summary>
    /// Returns false while the escape in-game menu is active in the hierarchy, meaning it and all
    /// its parents are active.
    /// </summary>
    protected virtual bool CanStart_PauseGame()
    {
        if (GUIManager.Instance.escIngameMenu.activeInHierarchy)
        {
            return false;
        }

        return true;
    }

    public virtual void SetupLoad()
    {
        foreach (var child in GUIManager.Instance.loadEscGrid.GetChildList())
        {
            Destroy(child.gameObject);
        }

        GUIManager.Instance.loadEscGrid.Reposition();

        // Scans SaveGames and every subfolder; if the folder does not exist, GetFiles throws
        // DirectoryNotFoundException.
        var dir = new DirectoryInfo(Application.dataPath + "/SaveGames/");
        var info = dir.GetFiles("*.*", SearchOption.AllDirectories);
        foreach (FileInfo f in info)
        {
            // The check is case-sensitive, so a file ending in .SAV is not listed.
            if (f.Extension == ".sav")
            {
                // Strips the extension from the bare file name: slot1.sav has length 9 minus 4,
                // leaving slot1. Files with one name in two subfolders give two identical items.
                var saveName = f.Name.Substring(0, f.Name.Length - f.Extension.Length);
                GameObject newItem = NGUITools.AddChild(GUIManager.Instance.loadEscGrid.gameObject, GUIManager.Instance.gridItem);
                newItem.name = saveName;

                UILabel saveNameLabel = newItem.GetComponentInChildren<UILabel>();
                saveNameLabel.text = saveName;

                // All three animations hang off one item: the loading screen plays forward, the
                // load view plays back and then disables, and the main escape view plays forward
                // and then calls UnPauseFromGUIElement.
                UIPlayAnimation animation1 = newItem.AddComponent<UIPlayAnimation>();
                animation1.clipName = "Window - Forward";
                animation1.target = GUIManager.Instance.loadingScreenAnimation;
                animation1.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;

                UIPlayAnimation animation2 = newItem.AddComponent<UIPlayAnimation>();
                animation2.clipName = "Window - Back";
                animation2.target = GUIManager.Instance.loadEscViewAnimation;
                animation2.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;

                var onFinish = new EventDelegate();
                onFinish.Set(GUIManager.Instance, "UnPauseFromGUIElement");

                UIPlayAnimation animation3 = newItem.AddComponent<UIPlayAnimation>();
                animation3.clipName = "Window - Forward";
                animation3.target = GUIManager.Instance.mainEscViewAnimation;
                animation3.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
                animation3.onFinished.Add(onFinish);

                // The click passes the save name text as the first argument of
                // GUIManager.LoadGame.
                var clickFunction = new EventDelegate();
                clickFunction.Set(GUIManager.Instance, "LoadGame");
                var slotName = new EventDelegate.Parameter();
                slotName.value = saveNameLabel.text;
                clickFunction.parameters.SetValue(slotName, 0);

                UIEventTrigger trigger = newItem.AddComponent<UIEventTrigger>();
                trigger.onClick.Add(clickFunction);
            }
        }

        GUIManager.Instance.loadEscGrid.Reposition();
    }

    public virtual void SetupSave()
    {
        GUIManager.Instance.saveGameInput.value = this.mapName;

        foreach (var child in GUIManager.Instance.saveEscGrid.GetChildList())
        {
            Destroy(child.gameObject);
        }
        GUIManager.Instance.saveEscGrid.Reposition();

        var dir = new DirectoryInfo(Application.dataPath + "/SaveGames/");
        var info = dir.GetFiles("*.*", SearchOption.AllDirectories);
        foreach (FileInfo f in info)
        {
            if (f.Extension == ".sav")
            {
                var saveName = f.Name.Substring(0, f.Name.Length - f.Extension.Length);
                this.AddSaveItem(saveName);
            }
        }

        GUIManager.Instance.saveEscGrid.Reposition();
    }

    /// <summary>
    /// Adds an item without repositioning the grid, so a caller must call Reposition afterwards, as
    /// SetupSave does.
    /// </summary>
    public virtual void AddSaveItem(string saveName)
    {
        GameObject newItem = NGUITools.AddChild(GUIManager.Instance.saveEscGrid.gameObject, GUIManager.Instance.gridItem);
        newItem.name = saveName;

        UILabel saveNameLabel = newItem.GetComponentInChildren<UILabel>();
        saveNameLabel.text = saveName;

        var onClick = new EventDelegate();
        onClick.Set(GUIManager.Instance, "SelectExistingSaveGame");
        var slotName = new EventDelegate.Parameter();
        // Unlike the load items, the argument here is the UILabel component, not its text.
        slotName.value = saveNameLabel;
        onClick.parameters.SetValue(slotName, 0);

        UIEventTrigger trigger = newItem.AddComponent<UIEventTrigger>();
        trigger.onClick.Add(onClick);

    }
    protected virtual void SetMenuGUI()
    {
        GUIManager.Instance.saveEscButtonLocalize.SetTerm("menu/save_game");
        GUIManager.Instance.saveEscTitleLocalize.SetTerm("menu/save_game");
        GUIManager.Instance.loadEscButtonLocalize.SetTerm("menu/load_game");
        GUIManager.Instance.loadEscTitleLocalize.SetTerm("menu/load_game");
    }

    public virtual void ClearMap()
    {
        // Each building and human goes back to its named pool, and each list is cleared only after
        // its loop ends, so the enumeration is not changed mid-loop.
        foreach (var building in WorldEventHandler.Buildings.Get())
        {
            PoolManager.Pools["Buildings"].Despawn(building.transform);
        }
        WorldEventHandler.Buildings.Get().Clear();

        foreach (var human in WorldEventHandler.Humans.Get())
        {
            PoolManager.Pools["Humans"].Despawn(human.CachedTransform);
        }
        WorldEventHandler.Humans.Get().Clear();

        ClearTransportList();
        GameManager.Entities.Clear();
    }

    /// <summary>
    /// Virtual so a subclass can replace how transports are cleared during ClearMap.
    /// </summary>
    protected virtual void ClearTransportList()
    {
        GameTransports.ClearList();
    }
}

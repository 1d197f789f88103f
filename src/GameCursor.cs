/*
 * Keeps the hardware mouse cursor in step with what the player is pointing at. Update calls
 * CheckCursor every frame, which reads the hover action from InputController and the hovered
 * building and entity from WorldEventHandler, then picks one texture through a chain of checks
 * where the first match wins. While the pointer is over a UI object, CheckCursor leaves the cursor
 * alone. In that case OnCursorHover, registered as the UI camera's hover callback in Awake,
 * switches buttons between the normal and highlight textures. Every change goes through
 * Cursor.SetCursor with the same hotspot.
 */
using System.Linq;
using UnityEngine;

public class GameCursor : MonoBehaviour
{
    public Texture2D cursorNormal;
    public Texture2D cursorHighlight;
    public Texture2D cursorMove;
    public Texture2D cursorAttack;
    public Texture2D cursorAttackMelee;
    public Texture2D cursorAttackGun;
    public Texture2D cursorHunt;
    public Texture2D cursorSkin;
    public Texture2D cursorGatherFish;
    public Texture2D cursorWoodcut;
    public Texture2D cursorPickStone;
    public Texture2D cursorHandcuffs;
    public Texture2D cursorGrab;
    public Texture2D cursorMountHorse;
    public Texture2D cursorUnmountHorse;
    public Texture2D cursorEnterBuildingLadder;
    public Texture2D cursorEnterBuildingTrainSoldier;
    public Texture2D cursorEnterBuildingDoctor;

    /// <summary>
    /// Static reference to the most recently awakened cursor component, set in Awake.
    /// </summary>
    static GameCursor Instance;

    /// <summary>
    /// Pixel offset of the click point from the texture's top-left corner, fixed in Start and
    /// shared by every SetCursor call.
    /// </summary>
    Vector2 cursorHotspot;

    private void Awake()
    {
        Instance = this;

        // The assignment replaces any handler already stored in UICamera.onHover rather than
        // adding to it.
        UICamera.onHover = OnCursorHover;

    }

    void Start()
    {
        cursorHotspot = new Vector2(4, 0);

        Cursor.SetCursor(cursorNormal, cursorHotspot, CursorMode.Auto);
    }

    void Update()
    {
        CheckCursor();
    }

    private void CheckCursor()
    {
        // Skips the update while a UI object other than the main camera's parent is hovered, or
        // while the mouse is flagged as over UI, so the cursor set by OnCursorHover stays in
        // place.
        if ((UICamera.hoveredObject != null && UICamera.hoveredObject.transform != UICamera.mainCamera.transform.parent) || WorldEventHandler.Instance.InputCursorOverUI.Get())
        {
            return;
        }

        PlayerAction _currentSelectedAction = InputController.HoverAction;

        if (_currentSelectedAction == PlayerAction.Move)
        {
            Cursor.SetCursor(cursorMove, cursorHotspot, CursorMode.Auto);
            return;
        }

        // Only three building kinds get a cursor. For any other hovered building, or none, the
        // method returns without calling SetCursor, so the previous frame's cursor stays.
        if (_currentSelectedAction == PlayerAction.EnterBuilding)
        {
            if (WorldEventHandler.Instance.HoveredBuilding.Get() is Watchtower)
            {
                Cursor.SetCursor(cursorEnterBuildingLadder, cursorHotspot, CursorMode.Auto);
                return;
            }

            if (WorldEventHandler.Instance.HoveredBuilding.Get() is Fort)
            {
                Cursor.SetCursor(cursorEnterBuildingTrainSoldier, cursorHotspot, CursorMode.Auto);
                return;
            }

            if (WorldEventHandler.Instance.HoveredBuilding.Get() is Doctor)
            {
                Cursor.SetCursor(cursorEnterBuildingDoctor, cursorHotspot, CursorMode.Auto);
                return;
            }

            return;
        }


        if (_currentSelectedAction == PlayerAction.MountHorse)
        {
            Cursor.SetCursor(cursorMountHorse, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (_currentSelectedAction == PlayerAction.UnmountHorse)
        {
            Cursor.SetCursor(cursorUnmountHorse, cursorHotspot, CursorMode.Auto);
            return;
        }

        // Attack checks are ordered so that a hovered building that is not destroyed wins over any
        // hovered entity.
        if (_currentSelectedAction == PlayerAction.Attack && WorldEventHandler.Instance.HoveredBuilding.Get() != null && !WorldEventHandler.Instance.HoveredBuilding.Get().IsDestroyed)
        {
            Cursor.SetCursor(cursorAttack, cursorHotspot, CursorMode.Auto);
            return;
        }

        // Against an animal, more than one selected unit shows the generic attack cursor. Exactly
        // one selected unit gets gun or melee from its IsArmed flag. With none selected, the
        // cursor is left unchanged.
        if (_currentSelectedAction == PlayerAction.Attack && WorldEventHandler.Instance.HoveredEntity.Get() is Animal)
        {
            if (InputController.SelectedEntities.Count > 1)
            {
                Cursor.SetCursor(cursorAttack, cursorHotspot, CursorMode.Auto);
            }
            else
            if (InputController.SelectedEntities.Count > 0)
            {
                // The cast requires the first selected entity to be a Human.
                if (((Human)InputController.SelectedEntities.First()).IsArmed)
                    Cursor.SetCursor(cursorAttackGun, cursorHotspot, CursorMode.Auto);
                else
                    Cursor.SetCursor(cursorAttackMelee, cursorHotspot, CursorMode.Auto);

                return;
            }

            return;
        }


        if (_currentSelectedAction == PlayerAction.Attack && WorldEventHandler.Instance.HoveredEntity.Get() is Human && InputController.SelectedEntities.Count > 1)
        {
            Cursor.SetCursor(cursorAttack, cursorHotspot, CursorMode.Auto);
            return;
        }

        // A single selected unit hovering over itself fails this test and falls through to the
        // normal cursor at the end.
        if (_currentSelectedAction == PlayerAction.Attack && WorldEventHandler.Instance.HoveredEntity.Get() is Human && InputController.SelectedEntities.Count == 1 && InputController.SelectedEntities.First() != WorldEventHandler.Instance.HoveredEntity.Get())
        {
            if (((Human)InputController.SelectedEntities.First()).IsArmed)
                Cursor.SetCursor(cursorAttackGun, cursorHotspot, CursorMode.Auto);
            else
                Cursor.SetCursor(cursorAttackMelee, cursorHotspot, CursorMode.Auto);
            return;
        }



        if (_currentSelectedAction == PlayerAction.Arrest)
        {
            Cursor.SetCursor(cursorHandcuffs, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (_currentSelectedAction == PlayerAction.CutLog)
        {
            Cursor.SetCursor(cursorWoodcut, cursorHotspot, CursorMode.Auto);
            return;
        }

        // Log gathering, meat gathering and plain grabbing all share the grab texture.
        if (_currentSelectedAction == PlayerAction.GatherLog)
        {
            Cursor.SetCursor(cursorGrab, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (_currentSelectedAction == PlayerAction.GatherMeat)
        {
            Cursor.SetCursor(cursorGrab, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (_currentSelectedAction == PlayerAction.PickStone)
        {
            Cursor.SetCursor(cursorPickStone, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (_currentSelectedAction == PlayerAction.GatherFish)
        {
            Cursor.SetCursor(cursorGatherFish, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (_currentSelectedAction == PlayerAction.Grab)
        {
            Cursor.SetCursor(cursorGrab, cursorHotspot, CursorMode.Auto);
            return;
        }

        // Reached when no action matched, including Attack over nothing attackable.
        Cursor.SetCursor(cursorNormal, cursorHotspot, CursorMode.Auto);
    }

    /// <summary>
    /// Hover callback from the UI camera. A button gets the highlight texture on enter and the
    /// normal one on leave, while any object without a UIButton always resets to normal.
    /// </summary>
    void OnCursorHover(GameObject hoverdGO, bool state)
    {
        UIButton button = hoverdGO.GetComponent<UIButton>();

        if (button == null)
        {
            Cursor.SetCursor(cursorNormal, cursorHotspot, CursorMode.Auto);
            return;
        }

        if (state)
        {
            Cursor.SetCursor(cursorHighlight, cursorHotspot, CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(cursorNormal, cursorHotspot, CursorMode.Auto);
        }
    }


}

/*
 * Gate and handler for moving the selected unit. CanStart_MoveUnit requires the cursor to be off
 * the UI, a Unit to be selected and no entity choice to be active. OnStart_MoveUnit then sends
 * that unit to the current input surface point.
 */
using BehaviorDesigner.Runtime;
using GameUtils;
using UnityEngine;

public class UnitHelper : BaseClass {

    public UnitHelper() {
    }

    protected virtual bool CanStart_MoveUnit() {
        if (this.WorldEventHandler.InputCursorOverUI.Get()) {
            return false;
        }
        if (this.WorldEventHandler.SelectedEntity.Get() == null) {
            return false;
        }
        if (!(this.WorldEventHandler.SelectedEntity.Get() is Unit)) {
            return false;
        }
        if (this.WorldEventHandler.ChooseEntity.Active) {
            return false;
        }
        return true;
    }

    protected virtual void OnStart_MoveUnit() {
        // The cast relies on CanStart_MoveUnit having checked that the selection is a Unit.
        Unit unit = (Unit)this.WorldEventHandler.SelectedEntity.Get();
        unit.MoveTo(this.WorldEventHandler.InputSurfaceVector.Get());
    }

    protected virtual void OnStop_MoveUnit() {
    }
}

/*
 * Turns the camera rig around the vertical axis, using mouse drag while the RotateCamera action is
 * active and keyboard auto-rotate otherwise. The cursor is hidden during the drag.
 */
using UnityEngine;

public class CameraMover : BaseClass
{
    private bool isDragging = false;
    private float targetY;
    private float avgY;

    private void LateUpdate()
    {
        if (isDragging)
        {
            // The yaw goal grows with horizontal mouse movement times 5 and is never wrapped, so
            // it can grow without limit.
            targetY += WorldEventHandler.InputMouseAxis.Get().x * 5;
            avgY = Mathf.Lerp(avgY, targetY, Time.deltaTime * 5);
        }
        else if (WorldEventHandler.AutoRotate.Get())
        {
            // Auto-rotate speed scales with the keyboard rotate sensitivity preference times 32.
            targetY += WorldEventHandler.AutoRotateVector.Get().x * (PlayerPrefs.GetFloat("settings.controls.sensitivities.keyboard.rotate") * 32);
            avgY = Mathf.Lerp(avgY, targetY, Time.deltaTime * 5);
        }

        // Closes 25% of the remaining gap to the goal yaw each frame, so the rotation is tied to
        // the frame rate.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, targetY, 0)), 0.25f);
    }

    protected virtual bool CanStop_RotateCamera()
    {
        return true;
    }

    protected virtual void OnStart_RotateCamera()
    {
        isDragging = true;
        Cursor.visible = false;
    }
    protected virtual void OnStop_RotateCamera()
    {
        isDragging = false;
        Cursor.visible = true;
    }
}

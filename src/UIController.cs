/*
 * Toggles the whole UI with the key bound to settings.controls.hideui and the FPS readout with F5.
 * The hide key is checked first, so when both are pressed in one frame only the UI toggles.
 */
using PathologicalGames;
using UnityEngine;

public class UIController : MonoBehaviour
{
    public UIController()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(SettingsManager.GetKey("settings.controls.hideui")))
        {
            if (UIController.uiShown)
            {
                UIController.HideUI();
                return;
            }
            UIController.ShowUI();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.F5))
        {
            if (this.fps.showFPS)
            {
                this.fps.showFPS = false;
                return;
            }
            this.fps.showFPS = true;
        }
    }

    public static void ShowUI()
    {
        UICamera.mainCamera.enabled = true;
        CameraController.instance.iconCameraTransform.gameObject.SetActive(true);
        Cursor.visible = true;
        UIController.uiShown = true;
    }

    /// <summary>
    /// Hiding also removes the map's mini and big border lines, and ShowUI does not draw them
    /// again.
    /// </summary>
    public static void HideUI()
    {
        UICamera.mainCamera.enabled = false;
        CameraController.instance.iconCameraTransform.gameObject.SetActive(false);
        Cursor.visible = false;
        MapController.Instance.RemoveMiniBorderLines();
        MapController.Instance.RemoveBigBorderLines();
        UIController.uiShown = false;
    }

    public FPSmeter fps;

    /// <summary>
    /// Static and starts true, so the first press of the hide key hides the UI.
    /// </summary>
    public static bool uiShown = true;
}

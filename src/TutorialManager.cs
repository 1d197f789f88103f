/*
 * Shows first-time help pages and chains them: closing camera movement opens settler, closing
 * settler opens buildings, and closing buildings opens character movement. Pages are reached
 * through the static Instance set in Awake. The player preference settings.gameplay.tutorial,
 * which defaults to 1, or the disableTutorial field turns pages off unless a call forces them.
 */
using PathologicalGames;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public TutorialManager()
    {
    }

    private void Awake()
    {
        TutorialManager.Instance = this;
    }

    /// <summary>
    /// The transport wagon page opens without the shared frame, and every other page shows the
    /// frame first. A page matching none of the cases leaves only the frame shown.
    /// </summary>
    public static void ShowTutorial(TutorialPage page, bool force = false)
    {
        if (!force && (TutorialManager.Instance.disableTutorial || PlayerPrefs.GetInt("settings.gameplay.tutorial", 1) == 0))
        {
            return;
        }
        if (page == TutorialPage.TransportWagon)
        {
            TutorialManager.Instance.transportWagonPage.SetActive(true);
            return;
        }
        TutorialManager.Instance.ShowFrame(true);
        if (page == TutorialPage.CameraMovement)
        {
            TutorialManager.Instance.cameraMovementPage.SetActive(true);
            return;
        }
        if (page == TutorialPage.CharacterMovement)
        {
            TutorialManager.Instance.characterMovementPage.SetActive(true);
            return;
        }
        if (page == TutorialPage.Settler)
        {
            TutorialManager.Instance.settlerPage.SetActive(true);
            return;
        }
        if (page == TutorialPage.Buildings)
        {
            TutorialManager.Instance.buildingsPage.SetActive(true);
        }
    }

    public static void HideTutorial()
    {
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.CloseTutorialAll();
        }
    }

    public void CloseTutorialCameraMovement()
    {
        this.ShowFrame(false);
        this.cameraMovementPage.SetActive(false);
        // The next page in the chain is not forced, so the chain stops once tutorials are
        // disabled.
        TutorialManager.ShowTutorial(TutorialPage.Settler, false);
    }

    public void CloseTutorialCharacterMovement()
    {
        this.ShowFrame(false);
        this.characterMovementPage.SetActive(false);
    }

    public void CloseTutorialSettler()
    {
        this.ShowFrame(false);
        this.settlerPage.SetActive(false);
        TutorialManager.ShowTutorial(TutorialPage.Buildings, false);
    }

    public void CloseTutorialBuildings()
    {
        this.ShowFrame(false);
        this.buildingsPage.SetActive(false);
        TutorialManager.ShowTutorial(TutorialPage.CharacterMovement, false);
    }

    /// <summary>
    /// Saves 0, so later calls that are not forced return early; forced calls still show pages.
    /// </summary>
    public void DisableTutorial()
    {
        PlayerPrefs.SetInt("settings.gameplay.tutorial", 0);
        this.CloseTutorialAll();
    }

    /// <summary>
    /// Hides the frame and all five pages, whichever are open.
    /// </summary>
    public void CloseTutorialAll()
    {
        this.ShowFrame(false);
        this.cameraMovementPage.SetActive(false);
        this.buildingsPage.SetActive(false);
        this.settlerPage.SetActive(false);
        this.characterMovementPage.SetActive(false);
        this.transportWagonPage.SetActive(false);
    }

    public void ShowFrame(bool show)
    {
        this.frame.SetActive(show);
    }

    public bool disableTutorial;

    public GameObject frame;

    public GameObject cameraMovementPage;

    public GameObject characterMovementPage;

    public GameObject settlerPage;

    public GameObject buildingsPage;

    public GameObject transportWagonPage;

    public static TutorialManager Instance;
}

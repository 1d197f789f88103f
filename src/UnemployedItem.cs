/*
 * List row for one unemployed person offered for a job; it can select that person or hire them for
 * the job.
 */
using UnityEngine;

public class UnemployedItem : MonoBehaviour
{
    public UILabel nameLabel;

    public UILabel tripToWorkLabel;

    private Human human;

    private HumanJob forJob;

    public void SetHuman (Human h, HumanJob job)
    {
        nameLabel.text = h.humanName;
        human = h;
        forJob = job;
        // The trip label is only cleared when there is no home; otherwise it keeps its previous
        // text.
        if (human.homeBuilding == null) {
            tripToWorkLabel.text = string.Empty;
        }
    }

    public void ShowProfile ()
    {
        // Replaces the whole selection with this person.
        InputController.SelectedEntities.Clear ();
        InputController.SelectedEntities.Add (human);
    }

    public void Hire ()
    {
        human.Hire (forJob);
        // After hiring, the unemployed list is closed and its shown flag is cleared so the profile
        // knows it is gone.
        BuildingProfileUI.Instance.unemployedUI.SetActive (false);
        ProfileItem.unemployedListShown = false;
    }
}

/*
 * List row for one inhabitant. SetHuman writes the name, adding the localized profession when
 * withJob is set, colors the mood circle by band, puts mood out of 100 in the tooltip, and shows
 * the upgrade arrow only when the human can upgrade. ShowProfile clears the selection and selects
 * only this human.
 */
using UnityEngine;
using I2.Loc;

public class InhabitantItem : MonoBehaviour
{

    public UILabel nameLabel;
    public UISprite moodBar;

    public GUILocTooltip tooltip;

    //hide if can not upgrade
    public GameObject upgradeArrow;

    //private references
    private Human human;

    public void SetHuman(Human h, bool withJob = false)
    {
        // The profession key is built from the lowercased Job name.
        nameLabel.text = h.humanName + (withJob ? " (" + ScriptLocalization.Get("human/professions/" + h.Job.ToString().ToLower()) + ")" : string.Empty);
        human = h;
        SetCircleColor(human.Mood);
        // Mood is a fraction scaled to 0 to 100 with no decimals, e.g. Mood 0.734 gives 73.4,
        // shown as "73/100".
        tooltip.topic = ScriptLocalization.Get("human/attributes/mood") + " " + (human.Mood * 100f).ToString("F0") + "/100";
        if (human.CanUpgrade)
        {
            upgradeArrow.SetActive(true);
        }
        else
        {
            upgradeArrow.SetActive(false);
        }
    }

    public void ShowProfile()
    {
        InputController.SelectedEntities.Clear();
        InputController.SelectedEntities.Add(human);
    }

    private void SetCircleColor(float value)
    {
        // Bands include their upper bound: 0.1 is red, 0.25 orange and 0.5 yellow; anything above
        // 0.5 is green.
        if (value <= 0.1f)
            moodBar.color = GameManager.Instance.roundButtonRed;
        else if (value <= 0.25f)
            moodBar.color = GameManager.Instance.roundButtonOrange;
        else if (value <= 0.5f)
            moodBar.color = GameManager.Instance.roundButtonYellow;
        else
            moodBar.color = GameManager.Instance.roundButtonGreen;
    }
}

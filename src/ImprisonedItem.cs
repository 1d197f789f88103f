/*
 * UI row for a jailed human. SetHuman binds the human and caches its wanted level, and Update
 * shows the remaining jail time beside the name while the human is imprisoned. Buttons select the
 * human or flag them for hanging.
 */
using UnityEngine;

public class ImprisonedItem : MonoBehaviour {

    public GameObject gibbetButton;
    public UILabel nameLabel;

    public Human human;

    private WantedLevel cachedWantedLevel;


    public void SetHuman(Human h) {
        nameLabel.text = h.humanName;
        human = h;
        cachedWantedLevel = GameManager.Instance.wantedLevels[human.wantedLevel];
    }

    void Update() {
        if (human.inPrison) {
            nameLabel.text = human.humanName + " (" + GameUtils.TimeUtils.SecondsToCountdown(cachedWantedLevel.jailTime - human.statusTime) + ")";
        }
    }

    public void ShowProfile() {
        InputController.SelectedEntities.Clear();
        InputController.SelectedEntities.Add(human);
    }

    public void Hang() {
        human.Hang = true;
    }

}

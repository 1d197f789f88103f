/*
 * Save-slot row that passes the given label's text to LoadSaveManager as the chosen save.
 */
using UnityEngine;

public class LoadSaveSlotItem : MonoBehaviour
{

    public UILabel nameLabel;
    public UILabel dateLabel;

    public void SelectSaveGame(UILabel label)
    {
        LoadSaveManager.SelectSaveGame(label.text);
    }

}

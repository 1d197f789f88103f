/*
 * Asset describing one influence: an id key, a global flag, a bonus or malus value (default -0.01)
 * and a ring colour. Its Translated properties look up the current-language text for the i18n keys
 * through ScriptLocalization.Get.
 */
using I2.Loc;
using UnityEngine;

public class GameInfluence : ScriptableObject
{
    public enum RingColor
    {
        None,
        Green,
        Yellow,
        Organge,
        Red,
    }

    public string key;

    public bool globalInfluence;

    public string TranslatedName
    {
        get
        {
            return ScriptLocalization.Get(i18nName);
        }
    }
    public string i18nName = string.Empty;

    public string TranslatedDescription
    {
        get
        {
            return ScriptLocalization.Get(i18nDescription);
        }
    }
    public string i18nDescription = string.Empty;

    public string TranslatedMessage
    {
        get
        {
            return ScriptLocalization.Get(i18nMessage);
        }
    }
    public string i18nMessage = string.Empty;    

    public float bonusMalus = -0.01f;

    public RingColor color;

}

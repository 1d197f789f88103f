/*
 * Asset holding one localization key, which ToString returns.
 */
using System;
using UnityEngine;

[Serializable]
public class GameLocalisation :ScriptableObject
{
    public string I18n;

    public override string ToString()
    {
        return I18n;
    }
}

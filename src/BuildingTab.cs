/*
 * ScriptableObject asset holding three strings: a name, an icon and a paper sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildingTab : ScriptableObject
{
    public string Name;
    public string Icon;
    public string PaperSprite;
}

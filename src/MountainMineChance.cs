/*
 * Serializable mine type with a 0 to 100 chance and an ore amount range that defaults to 500 to
 * 1000.
 */
using System;

[Serializable]
public class MountainMineChance {
    public MineType type;
    
    [UnityEngine.Range(0f, 100f)]
    public int chance;

    public int minOreAmount = 500;
    public int maxOreAmount = 1000;
}

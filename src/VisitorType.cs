/*
 * Serializable inspector settings for one kind of visitor, with start amount, rate and extra cap.
 */
using System;
using UnityEngine;

[Serializable]
public class VisitorType
{
    public HumanType humanType;
    public float startAmount;
    [HideInInspector]
    public float currentAmount;
    public float generateAmountPerMinute = 0.1f;
    public int maxExtraVisitors = 2;
}

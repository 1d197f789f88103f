/*
 * Serializable inspector data: two GameObject references and an integer percentage threshold.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildProgressView
{
    public GameObject ViewGameObject;
    public GameObject AdditionalGameObject;
    public int showAfterPercentage;
}

using UnityEngine;
using GameUtils;

/// <summary>
/// A building with no behaviour beyond the base class.
/// </summary>
public class FisherHut : Building {

}

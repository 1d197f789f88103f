using UnityEngine;
using I2.Loc;
using PathologicalGames;

/// <summary>
/// A building with no behaviour beyond the base class.
/// </summary>
public class FoodShop : Building {
}

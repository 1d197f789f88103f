/*
 * An AnimalFarm subclass with no members; all its behaviour comes from AnimalFarm.
 */
using UnityEngine;

public class Cattlefarm : AnimalFarm {

}

/*
 * Warehouse variant whose type check raises default slot quotas from 9 to 18.
 */
using UnityEngine;

public class WarehouseBig: Warehouse
{
}

/*
 * Building subtype holding two flags about taking and storing resources.
 */
using UnityEngine;

public class Storage : Building
{
    public bool takeResourcesImmediately;

    public bool canStoreCityResources = true;
}

/*
 * Trading post that spawns paid transport wagons at its hookup point and drops out of transport
 * routes when destroyed.
 */
using UnityEngine;

public class Tradingpost : Building
{
    public UnityEngine.Transform hookupPoint;

    public override void OnBuildFinished()
    {
        // The transport wagon tutorial shows only on the first build completion.
        if (!BuildUpOnce)
        {
            TutorialManager.ShowTutorial(TutorialPage.TransportWagon, true);
        }
        base.OnBuildFinished();
    }

    public override void DestroyBuilding(bool force = false)
    {
        // Routes drop this post before the base teardown runs.
        TransportRoutes.RemoveTradingPostFromRoutes(this);
        base.DestroyBuilding(force);
    }

    public void BuyTransportWagon()
    {
        UnitType unitTypeByEntityType = GameUnits.GetUnitTypeByEntityType(EntityType.TransportWagon);
        // Spawns the wagon from the template's pool and sets it at the hookup point again. It then
        // calls OnPlaced on its Unit and deducts transportWagonCosts.
        GameObject obj = PathologicalGames.PoolManager.Pools[unitTypeByEntityType.Template.PrefabPoolName].Spawn(unitTypeByEntityType.Template.Prefab, hookupPoint.position, hookupPoint.rotation).gameObject;
        obj.transform.position = hookupPoint.position;
        Unit componentInChildren = obj.GetComponentInChildren<Unit>();
        componentInChildren.OnPlaced();
        GameManager.Money -= GameManager.Instance.transportWagonCosts;
    }
}

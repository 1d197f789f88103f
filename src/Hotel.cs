/*
 * Hotel adds an upgrade level to Building that scales residential rent, and charges the player for
 * each upgrade step.
 */
using UnityEngine;

public class Hotel : Building
{
    public int upgradeLVL;

    public override int BuildingBalance
    {
        get
        {
            // Residential income is rent times (level + 1) times inhabitants. For example, rent 5
            // at level 1 with 3 inhabitants gives 5 * 2 * 3 = 30. Otherwise the balance is a
            // negative running cost.
            if (BuildingType.isResidentialBuilding)
            {
                return BuildingType.dRentTenant.Get() * (upgradeLVL + 1) * NumberOfInhabitants();
            }
            if (IsOutOfService || HasNoAssignedJobSlot())
            {
                return BuildingType.costsOutOfService * -1;
            }
            return BuildingType.costsInOperation * AmountOfAssignedJobSlots() * -1;
        }
    }

    public override void Upgrade()
    {
        // Each call advances one level, 0 to 1 and then 1 to 2, and pays that step's price. At
        // level 2 nothing changes and nothing is charged.
        if (upgradeLVL == 0)
        {
            GameManager.Money -= GameManager.Instance.hotelUpgradePriceSettler;
            upgradeLVL = 1;
        }
        else if (upgradeLVL == 1)
        {
            GameManager.Money -= GameManager.Instance.hotelUpgradePriceMerchant;
            upgradeLVL = 2;
        }
    }

    protected override void OnDespawned()
    {
        // Clears the level so it does not carry over if this object is spawned again.
        upgradeLVL = 0;
        base.OnDespawned();
    }
}

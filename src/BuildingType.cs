/*
 * Serializable per-kind building configuration: construction ticks and costs, production
 * ingredients and results, storage and consumption limits, radii, hit points and many behaviour
 * flags, plus derived display strings. The buildability checks share one shape: a global switch in
 * GameManager bypasses everything, otherwise the population requirement and the money check must
 * both pass, and isUnlocked additionally requires every type in requiredBuildings to exist
 * already. IsProducing and IsNoBuildUpResource classify a resource type by scanning the production
 * and consumption arrays. The string accessors read the assigned localisation and sprite files on
 * each call.
 */
using AdvancedInspector;
using BehaviorDesigner.Runtime;
using System;
using UnityEngine;
using System.Linq;
using I2.Loc;

[System.Serializable]
public class BuildingType : GameEntityType
{
    public bool paintOnMinimap = true;
    public bool spreadFire = true;
    public GameLocalisation titleLocFile;
    public GameSprite spriteIconFile;
    public GameSprite spriteIconSmallFile;
    public GameSprite spritePictureFile;
    public BuildingTab Tab;
    public GameResource[] buildResources;

    #region AdvancedInspectorShow
    
    public bool canPauseBuildUp = true;

    public int buildTicks;
    public int buildTicksOffset;

    public BuildingType nextUpgradeBuilding;

    [TooltipAttribute("Production effectivity per added resource to this building")]
    public float productionEffectivity = 0.25f;

    public SoundItem[] onWorkerInsideSounds;

    public OnPlaceResource[] onPlaceResources;
    public OnPlaceResource[] onSecondPlaceResources;

    public SlotTypeResource[] onBuildingFinishedTransports;

   
    public BuildingProduction[] productionIngredients;
    public BuildingProduction[] productionResults;
    
    public bool canShutDown;
    
    [TooltipAttribute("Worker can only consume when worker inside")]
    public bool onlyConsumeWithWorkerInside = true;

    [TooltipAttribute("Overwrites the maximum storage amount (stack) of an resource type per slot")]
    public GameResource[] storageSlotMaximum;
    [TooltipAttribute("Consumption goods with the maximum storage amount")]
    public ConsumptionResource[] consumptionGoods;
    [TooltipAttribute("You can only receive goods from the storage while the worker is inside the building")]
    public bool onlyGetStorageWhileWorkerIsInside;
    [TooltipAttribute("Workers of the building can receive goods from the storage although no worker is inside the building")]
    public bool getStorageExceptionForWorkers;

    [TooltipAttribute("Wait time after consume.")]
    public float waitTimeAfterConsume = 5f;

    [TooltipAttribute("Setup the occpieRestrictions for every occupieType of this building")]
    public OccupieRestriction[] occupieRestrictions;

    [TooltipAttribute("The required populations to build the building")]
    public BuildingPopulation requiredPopulation;

    [TooltipAttribute("The required buildings to build the building")]
    public BuildingType[] requiredBuildings;

    [TooltipAttribute("Attributes for the human to consume when in this building")]
    public GameAttribute[] consumeAttributes;
    [TooltipAttribute("Needs for the human to consume when in this building")]
    public GameType[] consumeNeeds;

    #region CostsIncome and some flags

    [TooltipAttribute("Action radius")]
    public float cruisingRadius;

    [TooltipAttribute("Min distance to same kind of building")]
    public float minDistanceToSameKind;

    [TooltipAttribute("Costs for build up")]
    public int costsforBuildUp;
    [TooltipAttribute("Costs for in operation")]
    public int costsInOperation;
    [TooltipAttribute("Costs for out of service")]
    public int costsOutOfService;

    [TooltipAttribute("Can instant upgraded")]
    public bool canInstantUpgrade;

    [TooltipAttribute("Player can change the radius of that building?")]
    public bool canChangeCruisingRadius;
    [TooltipAttribute("Show cruising circle on build up?")]
    public bool showCircleOnBuildUp;
    [TooltipAttribute("Show cruising circle directly on building")]
    public bool showFixCircleOnBuilding;

    [TooltipAttribute("True if building has storage capabilities")]
    public bool isStorage;
    [TooltipAttribute("True if building has storage like meat and water without transports (Foodshop,Warehouse etc)")]
    public bool isConsumeBuilding;
    [TooltipAttribute("Set to true if building has inhabitants.")]
    public bool isResidentialBuilding;
    [TooltipAttribute("Calculate groundquality on OnPlace.")]
    public bool calculateGroundQuality;

    [TooltipAttribute("Rent for one tenant (Only when isResidentialBuilding = true)")]
    public int rentTenant;
    public DifficultyInt dRentTenant;
    #endregion



    [TooltipAttribute("Only used by npc's")]
    public bool isNPCBuilding;
    [TooltipAttribute("Like Watchtower")]
    public bool isDefenseBuilding;

    [TooltipAttribute("Additional shooting range of this building if a human is inside. E.g. Watchtower")]
    public float additionalShootingRange;

    [TooltipAttribute("Player can enter the building via click")]
    public bool playerCanEnter;
   
    [TooltipAttribute("For things like watchtower. Port from bottom to top")]
    public bool portInsideFromDoor;

    [TooltipAttribute("Stop animations if worker gets hit")]
    public bool stopAnimsWorkerHit;

    public bool zeroRotationOnBuildSelection;

    [TooltipAttribute("Sets the buildTicks to 100 percent")]
    public bool instantBuildup;

    [TooltipAttribute("Sets the Resources to 1 and buildTicks to 10")]
    public bool debugMode;
    #endregion
    [HideInInspector]
    public float buildTickPerResource;

    [HideInInspector]
    public bool glowedOnce;

    [TooltipAttribute("Can attacked by eg. bandits?")]
    public bool canAttacked = true;

    public bool defaultCircleOnBuilding = true;

    public bool buildUpResLeftCheck = true;

    [TooltipAttribute("Maximum of humans inside. (-1 = infinite)")]
    public int maxHumansInside = -1; 

    [TooltipAttribute("Hit points of that building")]
    public int hitPoints = 500;
    [TooltipAttribute("Max buildings in town. -1 = unlimited")]
    public int maxBuildingsInTown = -1;

    /// <summary>
    /// Looks up the localised title by using the localisation file's string form as the term key,
    /// on every access.
    /// </summary>
    public string TranslatedTitle
    {
        get { return ScriptLocalization.Get(titleLocFile.ToString()); }
    }

    /// <summary>
    /// Hides the base Template with an `as` cast, so a base template that is not a BuildingTemplate
    /// yields null instead of throwing.
    /// </summary>
    public new BuildingTemplate Template
    {
        get { return base.Template as BuildingTemplate; }
    }

    /// <summary>
    /// An unassigned icon file gives an empty string; otherwise the sprite's name is returned.
    /// </summary>
    public string SpriteIcon
    {
        get { if (spriteIconFile == null){ return string.Empty;} return spriteIconFile.spriteName; }
    }

    /// <summary>
    /// Uses the sprite file's string form, not its spriteName field as SpriteIcon and SpritePicture
    /// do.
    /// </summary>
    public string SpriteIconSmall
    {
        get { return spriteIconSmallFile.ToString(); }
    }


    public string SpritePicture
    {
        get { return spritePictureFile.spriteName; }
    }


    /// <summary>
    /// The GameManager requirements switch short-circuits to true; otherwise population and money
    /// must both pass. Unlike isUnlocked, requiredBuildings is not consulted here.
    /// </summary>
    public bool isBuildable()
    {
        if (GameManager.Instance.disableBuildingRequirements)
        {
            return true;
        }

        if (!HasRequiredPopulation)
        {
            return false;
        }
        if (!IsAffordable)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same checks as isBuildable plus every entry of requiredBuildings must already be built; an
    /// empty array adds no restriction.
    /// </summary>
    public bool isUnlocked()
    {
        if (GameManager.Instance.disableBuildingRequirements)
        {
            return true;
        }

        if (!HasRequiredPopulation)
        {
            return false;
        }
        if (!IsAffordable)
        {
            return false;
        }

        // Returns false at the first required type that GameBuildings reports as not yet built.
        foreach (BuildingType type in requiredBuildings)
        {
            if (!GameBuildings.BuildingAlreadyBuilt(type))
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Affordable while the money left after paying costsforBuildUp stays at or above the game-over
    /// threshold. Example: money 1000, threshold 500: cost 300 leaves 700, affordable; cost 600
    /// leaves 400, not affordable; cost 500 leaves exactly 500, affordable.
    /// </summary>
    public bool IsAffordable
    {
        get
        {
            if (GameManager.Money - costsforBuildUp < GameManager.Instance.gameOverMoney)
            {
                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// A missing requirement counts as unmet, so a type without requiredPopulation is never
    /// buildable unless requirements are disabled globally. Otherwise the population's
    /// maxPopulationAmount must reach the required amount; equal values pass, e.g. max 10 against
    /// amount 10 is true, against 11 false.
    /// </summary>
    public bool HasRequiredPopulation {
        get
        {
            if (requiredPopulation == null)
            {
                return false; 
            }

            if (requiredPopulation.population.maxPopulationAmount < requiredPopulation.amount)
            {
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Amounts of 1 or less use the singular translated name, larger ones the plural: amount 3
    /// gives "3 " followed by the plural name.
    /// </summary>
    public string PopulationString
    {
        get { return requiredPopulation.amount + " " + (requiredPopulation.amount <= 1 ? requiredPopulation.population.TranslatedName : requiredPopulation.population.TranslatedNamePlural); }
    }

    /// <summary>
    /// Residential buildings show dRentTenant.Get() times three as income, others costsInOperation
    /// as a negative; each is followed by the localised balance label. Example: rent 5 gives "$15
    /// ", operation cost 20 gives "-$20 ".
    /// </summary>
    public string CostIncomeString
    {
        get { return (isResidentialBuilding ? "$" + (dRentTenant.Get() * 3).ToString() : "-$" + costsInOperation) + " " + ScriptLocalization.Get("menu/buildings/balance"); }
    }

    /// <summary>
    /// Checks every resource of every production result and returns at the first match; ingredients
    /// and consumption goods are not considered.
    /// </summary>
    public bool IsProducing(EntityType type)
    {
        for (int i = 0; i < productionResults.Length; i++)
        {
            for (int k = 0; k < productionResults[i].productionResources.Length; k++)
            {
                if (productionResults[i].productionResources[k].entityType == type)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True if the type appears among production results, production ingredients or consumption
    /// goods. Each break leaves only its innermost loop, so scanning continues through the
    /// remaining groups, but the result is unchanged because b is only ever set to true.
    /// </summary>
    public bool IsNoBuildUpResource(EntityType type)
    {

        bool b = false;

        foreach (BuildingProduction production in productionResults)
        {
            foreach (BuildingProductionResource result in production.productionResources)
            {
                if (result.entityType == type)
                {
                    b = true;
                    break;
                }

            }
        }
        
        foreach (BuildingProduction production in productionIngredients)
        {
            foreach (BuildingProductionResource result in production.productionResources)
            {
                if (result.entityType == type)
                {
                    b = true;
                    break;
                }

            }
        }


        // Consumption goods are matched through the entity type of their resource's ResourceType.
        foreach (ConsumptionResource goods in consumptionGoods)
        {
            if (goods.resource.ResourceType.entityType == type)
            {
                b = true;
                break;
            }
        }




        return b;

    }


}

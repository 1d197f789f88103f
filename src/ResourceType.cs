/*
 * Defines one resource type through inspector fields for icons, localisation keys, transport
 * behaviour, stack layouts, consumption, and market prices and visibility. The inspector-callable
 * methods build stack GameObjects by placing the template prefab at each configured position and
 * rotation, and one of them also bakes the stack into a combined mesh. IsFood asks GameResources,
 * so it needs that component's Awake to have run. SlotTypeResource pairs a resource with a slot
 * type and a priority.
 */
using UnityEngine;
using AdvancedInspector;
using I2.Loc;

[System.Serializable]
[AdvancedInspectorAttribute(true)]
public class ResourceType : GameEntityType
{
    [Inspect]
    public GameSprite icon;
    [Inspect]
    public GameSprite iconSmall;
    [Inspect]
    [Tooltip("Shown in needs instead of normal small icon")]
    public GameSprite iconNeedSmall;
    [Inspect]
    public GameLocalisation nameLocFile;
    [Inspect]
    public GameLocalisation nameLocFilePlural;
    [Inspect]
    public bool NoTransportOnDrop;
    [Inspect]
    public bool GrabbableForConsume;
    [Inspect]
    public int StackAmount;
    [Inspect]
    public int WagonStackAmount;
    [Inspect]
    public WagonType wagonType;
    /// <summary>
    /// Read together with WorkStackRotations by the same index, so that array needs at least as
    /// many entries or spawning throws IndexOutOfRangeException.
    /// </summary>
    [Inspect]
    public Vector3[] WorkStackPositions;
    [Inspect]
    public Vector3[] WorkStackRotations;
    /// <summary>
    /// Paired by index with StorageStackRotations in the same way as the work stack arrays.
    /// </summary>
    [Inspect]
    public Vector3[] StorageStackPositions;
    [Inspect]
    public Vector3[] StorageStackRotations;
    [Inspect]
    [Enum(true)]
    public SlotType defaultSlotType;

    [Inspect]
    [Tooltip("Fill up this attribute while consumption.")]
    public GameAttribute consumptionRefillAttribute;

    [Inspect]
    [Tooltip("Consume resource from storage if needed.")]
    public bool canConsumeFromStorage;

    /// <summary>
    /// The icon properties call ToString on their sprites, so an unset icon throws
    /// NullReferenceException.
    /// </summary>
    public string SpriteIcon { get { return icon.ToString(); } }
    public string SpriteIconSmall { get { return iconSmall.ToString(); } }
    public string SpriteIconNeedSmall { get { return iconNeedSmall.ToString(); } }
    public string TranslatedName { get { return ScriptLocalization.Get(nameLocFile.ToString()); } }
    /// <summary>
    /// Falls back to the singular localisation key when no plural is set.
    /// </summary>
    public string TranslatedNamePlural { get { if (nameLocFilePlural == null) return ScriptLocalization.Get(nameLocFile.ToString()); return ScriptLocalization.Get(nameLocFilePlural.ToString()); } }

    [Inspect]
    public string consumeLocKey = "resource/consume_desc";

    [Inspect]
    public bool IsStackable = true;

    [Inspect]
    [Tooltip("Mostly for food. E.g. fish can be more nutritious than other types of food and it will give you 1.5 ratio.")]
    public float consumptionRatio = 1f;
    [Inspect]
    [Tooltip("Comsumption in 1 sec.")]
    public float consumptionRate = 0.1f;

    [Inspect]
    [Tooltip("Default price on the market for buy")]
    public int price = 10;

    [Inspect]
    [Tooltip("Sell adjustment. The world price minus this is the actually price")]
    public int sellPrice = 5;

    [Inspect]
    [Tooltip("Price adjustment per buy/sell and automatic buy market to reach the default world price")]
    public float priceAdjustment = 0.2f;

    [Inspect]
    [Tooltip("If false the resource will not shown in the picker")]
    public bool showInPicker = true;

    [Inspect]
    [Tooltip("If false the resource will not shown in the warehouse blacklist")]
    public bool showInBlacklist = true;

    [Inspect]
    [Tooltip("If true there will be an out of stock msg")]
    public bool outOfStockMsg = true;

    [Inspect]
    public bool buyable = true;

    /// <summary>
    /// Creates an empty parent at the origin named after the entity type and parents one template
    /// prefab instance to it per position. Because the parent sits at the origin, each local
    /// position equals the configured one, and rotations are Euler angles in degrees.
    /// </summary>
    [Inspect]
    public Transform SpawnWorkStack()
    {
        Transform stack = new GameObject(entityType.ToString() + " WorkStack").transform;

        for (int i = 0; i < WorkStackPositions.Length; i++)
        {
            Vector3 pos = WorkStackPositions[i];
            Vector3 rot = WorkStackRotations[i];

            GameObject go = GameObject.Instantiate(Template.Prefab, pos, Quaternion.Euler(rot));
            go.transform.parent = stack;
        }

        return stack;
    }

    [Inspect]
    public Transform SpawnStorageStack()
    {
        Transform stack = new GameObject(entityType.ToString() + " StorageStack").transform;

        for (int i = 0; i < StorageStackPositions.Length; i++)
        {
            Vector3 pos = StorageStackPositions[i];
            Vector3 rot = StorageStackRotations[i];

            GameObject go = GameObject.Instantiate(Template.Prefab, pos, Quaternion.Euler(rot));
            go.transform.parent = stack;
        }

        return stack;
    }

    /// <summary>
    /// Builds a storage stack, adds a mesh baker and a ResourceStackBaker wired to the same root,
    /// bakes them and then shows an amount of 20.
    /// </summary>
    [Inspect]
    public void SpawnStorageBakedStack()
    {
        GameObject go = SpawnStorageStack().gameObject;
        go.name = "Combined " + entityType.ToString() + " StorageStack";
        MB3_MeshBaker baker = go.AddComponent<MB3_MeshBaker>();

        ResourceStackBaker resourceStackBaker = go.AddComponent<ResourceStackBaker>();
        resourceStackBaker.baker = baker;
        resourceStackBaker.root = go;
        resourceStackBaker.Bake();
        resourceStackBaker.Set(20);
    }

    public override string ToString()
    {
        return entityType.ToString();
    }

    /// <summary>
    /// Reads the shared food array through GameResources.gr on every access.
    /// </summary>
    public bool IsFood
    {
        get
        {
            return GameResources.IsFood(this);
        }
    }
}

/// <summary>
/// The priority is stored as a plain integer next to the resource and slot type.
/// </summary>
[System.Serializable]
public class SlotTypeResource
{
    public GameResource resource;
    [Enum(true)]
    public SlotType slotType;
    public int priority;
}

/*
 * Builds one combined mesh for a stack of resource pieces and shows as many of those pieces as the
 * stack amount needs. Awake spawns a storage or work stack template, bakes its pieces into one
 * mesh, destroys the template, and then adds two navmesh cuts and a disabled box collider sized to
 * the result. Set shows the first pieces by their recorded instance ids and hides the rest.
 * Hovering shows the amount and the name, plus a consume hint or the name of whoever already
 * carries the stack.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;
using DigitalOpus.MB.Core;

public class ResourceStackBaker : MonoBehaviour {

    public ResourceType type;
    [HideInInspector]
    public GameObject root;
    [HideInInspector]
    public MB3_MeshBaker baker;
    [HideInInspector]
    public NMeshCut cut;

    public bool storageStack = true;
    /// <summary>
    /// Instance ids of the baked pieces in bake order; Set shows the first N of them.
    /// </summary>
    public int[] goIds;
    public int stackAmount;
    public bool fromGround;
    /// <summary>
    /// Key for the transport lookups; fromGround decides whether the ground lookups or the source
    /// lookups are used.
    /// </summary>
    public int id;

    Transform cachedTransform;
    public Transform CachedTransform {
        get {
            if (cachedTransform == null) {
                cachedTransform = transform;
            }
            return cachedTransform;
        }
    }

    /// <summary>
    /// Added in Awake and kept disabled there and again on despawn.
    /// </summary>
    public BoxCollider CachedCollider;

    void Awake() {
        gameObject.layer = 28;
        gameObject.tag = "ResourceStack";

        baker = GetComponent<MB3_MeshBaker>();
        // Textures and vertex colors come from the first bake result of the type's template.
        baker.textureBakeResults = type.Template.bakeResults[0].bakeResultFile;
        baker.meshCombiner.doCol = type.Template.bakeResults[0].bakeColors;

        if (storageStack) {
            root = type.SpawnStorageStack().gameObject;
        } else {
            root = type.SpawnWorkStack().gameObject;
        }
        Bake();
        // The spawned template is no longer needed once baked, so root then points at this object.
        Destroy(root);
        root = gameObject;
        Vector2 nmc = new Vector2(0, 0);
        Vector3 nmcCenter;

        // Footprint from the renderer bounds: x is the width and the second component is the z
        // depth.
        nmc = new Vector2(baker.meshCombiner.targetRenderer.bounds.size.x, baker.meshCombiner.targetRenderer.bounds.size.z);
        nmcCenter = baker.meshCombiner.targetRenderer.bounds.center;
        cut = gameObject.AddComponent<NMeshCut>();
        Vector3 zw = nmcCenter;
        // The cut height is a quarter of the depth. For example, bounds of 2 by 3 give a height of
        // 0.75 and a first cut of 2.5 by 3.5 for path mask 1.
        zw.y = nmc.y / 2 / 2;
        cut.center = zw;
        nmc.x = nmc.x + 0.5F;
        nmc.y = nmc.y + 0.5F;
        cut.rectangleSize = nmc;
        cut.useRotationAndScale = true;
        cut.pathBitMask = 1;
        cut.Off();
        NMeshCut cut2 = gameObject.AddComponent<NMeshCut>();
        // This uses the already enlarged depth, so the same example gives a height of 0.875 and a
        // second cut of 5 by 6 for path mask 2.
        zw.y = nmc.y / 2 / 2;
        cut2.center = zw;
        nmc.x = nmc.x + 2.5F;
        nmc.y = nmc.y + 2.5F;
        cut2.rectangleSize = nmc;
        cut2.useRotationAndScale = true;
        cut2.pathBitMask = 2;
        cut2.Off();
        baker.meshCombiner.resultSceneObject.transform.localPosition = Vector3.zero;
        CachedCollider = gameObject.AddComponent<BoxCollider>();
        // Storage stacks get a wider 1.5 footprint and work stacks 1; both are half a unit tall
        // and sit on the ground.
        CachedCollider.size = storageStack ? new Vector3(1.5F, 0.5F, 1.5F) : new Vector3(1F, 0.5F, 1F);
        CachedCollider.center = new Vector3(0F, 0.25F, 0F);
        CachedCollider.enabled = false;
    }

    /// <summary>
    /// Uses the first LOD renderer of each BakerLOD under root as a source, records their instance
    /// ids in child order, bakes them, then destroys the BakerLOD objects and parents the result to
    /// this transform.
    /// </summary>
    public void Bake() {
        List<GameObject> workers = new List<GameObject>();
        List<int> goIds = new List<int>();
        BakerLOD[] bakers = root.GetComponentsInChildren<BakerLOD>();
        for (int i = 0; i < bakers.Length; i++) {
            workers.Add(bakers[i].lodLevels[0].renderer.gameObject);
            goIds.Add(bakers[i].lodLevels[0].renderer.gameObject.GetInstanceID());
        }
        this.goIds = goIds.ToArray();
        baker.AddDeleteGameObjects(workers.ToArray(), null, false);
        baker.Apply();
        for (int i = 0; i < bakers.Length; i++) {
            Destroy(bakers[i].gameObject);
        }
        baker.meshCombiner.resultSceneObject.transform.parent = transform;
    }

    /// <summary>
    /// Clears the transport link and shows exactly the first amount pieces. For example, with 5 ids
    /// and an amount of 3, pieces 0 to 2 are shown and 3 to 4 hidden. An amount above the id count
    /// shows all pieces, and zero or less hides all.
    /// </summary>
    public void Set(int amount) {
        fromGround = false;
        id = 0;
        stackAmount = amount;
        MB3_MeshCombinerSingle combiner = (MB3_MeshCombinerSingle)baker.meshCombiner;
        for (int i = 0; i < goIds.Length; i++) {
            if (i < amount) {
                // The map is keyed by the instance ids that Bake recorded and added to the baker.
                combiner._instance2combined_map[goIds[i]].show = true;
            } else {
                combiner._instance2combined_map[goIds[i]].show = false;
            }
        }
        combiner.ApplyShowHide();
    }

    public virtual void OnHover(bool isOver) {
        if (isOver) {
            OnTooltip(true);
        } else {
            OnTooltip(false);
        }
    }


    /// <summary>
    /// The description starts as the consume hint when grabbing a consumable. Outside grab mode, it
    /// becomes the already-transported text when no free transport is found for this stack.
    /// </summary>
    public void OnTooltip(bool show) {
        if (show) {
            string description = InputController.HoverAction == PlayerAction.Grab && type.GrabbableForConsume ?
                I2.Loc.ScriptLocalization.Get(type.consumeLocKey) : string.Empty;
            if (type.GrabbableForConsume && InputController.HoverAction != PlayerAction.Grab) {
                if ((fromGround && GameTransports.GetUnoccupiedTransportByGroundId(id) == null) ||
                    (!fromGround && GameTransports.GetUnoccupiedTransportByFromId(id, type.entityType) == null)) {

                    string occupied = string.Empty;
                    // Only a single-item stack names the human who occupies its transport.
                    if (stackAmount == 1) {
                        GameTransport gt = !fromGround ? GameTransports.GetTransportByFromId(id) : GameTransports.GetTransportByGroundId(id);
                        if (gt != null) {
                            occupied = gt.OccupiedBy != null && gt.OccupiedBy is Human ? (gt.OccupiedBy as Human).humanName : string.Empty;
                        }
                    }
                    description = I2.Loc.ScriptLocalization.Get("resource/consume_already_transported") + (string.IsNullOrEmpty(occupied) ? string.Empty : " (" + occupied + ")");
                }
            }
            // Two or more use the plural name; for example, 3 gives 3 followed by the plural,
            // while 1 or 0 use the singular.
            GameTooltip.Show(gameObject, stackAmount >= 2 ?
                stackAmount.ToString() + " " + type.TranslatedNamePlural :
                stackAmount.ToString() + " " + type.TranslatedName,
                description
                );
        } else {
            GameTooltip.Hide();
        }
    }
    /// <summary>
    /// Same content as OnTooltip, except that a SmallSoldier type replaces the consume hint with
    /// its own description before the transport check.
    /// </summary>
    protected void OnTooltipUpdate() {
        string description = InputController.HoverAction == PlayerAction.Grab && type.GrabbableForConsume ?
                 I2.Loc.ScriptLocalization.Get(type.consumeLocKey) : string.Empty;
        if (type.entityType == EntityType.SmallSoldier) {
            description = I2.Loc.ScriptLocalization.Get("resource/piratehat_desc");
        }
        if (type.GrabbableForConsume && InputController.HoverAction != PlayerAction.Grab) {
            if ((fromGround && GameTransports.GetUnoccupiedTransportByGroundId(id) == null) ||
                (!fromGround && GameTransports.GetUnoccupiedTransportByFromId(id, type.entityType) == null)) {

                string occupied = string.Empty;
                if (stackAmount == 1) {
                    GameTransport gt = !fromGround ? GameTransports.GetTransportByFromId(id) : GameTransports.GetTransportByGroundId(id);
                    if (gt != null) {
                        occupied = gt.OccupiedBy != null && gt.OccupiedBy is Human ? (gt.OccupiedBy as Human).humanName : string.Empty;
                    }
                }
                description = I2.Loc.ScriptLocalization.Get("resource/consume_already_transported") + (string.IsNullOrEmpty(occupied) ? string.Empty : " (" + occupied + ")");
            }
        }
        GameTooltip.Show(gameObject, stackAmount >= 2 ?
                stackAmount.ToString() + " " + type.TranslatedNamePlural :
                stackAmount.ToString() + " " + type.TranslatedName,
                description
                );
    }

    /// <summary>
    /// Disables the collider when the stack returns to the pool; the null check covers an instance
    /// whose Awake did not add one.
    /// </summary>
    void OnDespawned() {
        if (CachedCollider != null) {
            CachedCollider.enabled = false;
        }
    }
}

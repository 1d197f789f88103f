/*
 * A tree nature object that is cut, falls under physics and stays as a log until used. Fall
 * releases the top's rigidbody and pushes it away from the cutter. When GameTreeTop touches layer
 * 8, IsFallen freezes the top and records its pose, which ES2UserType_GameTree saves along with
 * the cut, fallen and taken flags. OnPlaced restores that state: a used tree goes to Remove, and a
 * fallen one has its top put back. OnDespawned resets everything so a pooled tree starts upright.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class GameTree : Nature
{
    public Transform treeTop;
    Rigidbody rBody;
    MeshBakerLOD[] treeLod;
    /// <summary>
    /// Fetched on first use only; OnPlaced enables each of these LOD components.
    /// </summary>
    public MeshBakerLOD[] CachedTreeLOD {
        get {
            if (treeLod == null) {
                treeLod = GetComponentsInChildren<MeshBakerLOD>();
            }
            return treeLod;
        }
    }
    
    public bool cut = false;
    public bool fallen = false;
    public bool taken = false;
    public Vector3 fallPosition;
    public Quaternion fallRotation;
    Collider treeCollider;
    Collider[] allColliders;
    Collider treeTopCollider;
    GameTreeFallSoundTrigger soundTrigger;
    public int checkFallenCounter;

    /// <summary>
    /// treeTop must be assigned before Awake, because every lookup except the trunk collider goes
    /// through it.
    /// </summary>
    void Awake()
    {
        if (rBody == null)
        {
            rBody = treeTop.GetComponent<Rigidbody>();
        }
        treeCollider = GetComponent<Collider>();
        treeCollider.enabled = true;
        treeTopCollider = treeTop.GetComponent<Collider>();

        soundTrigger = treeTop.GetComponentInChildren<GameTreeFallSoundTrigger>(true);
        // Includes inactive children, so OnPlaced and OnDespawned switch every collider of the
        // tree.
        allColliders = GetComponentsInChildren<Collider>(true);
    }

    public override void OnPlaced() {
        base.OnPlaced();
        foreach (Collider col in allColliders) {
            col.enabled = true;
        }
        for (int i = 0; i < CachedTreeLOD.Length; i++) {
            CachedTreeLOD[i].enabled = true;
        }
        // A tree marked used goes to Remove instead of having its pose restored.
        if (used) {
            Remove();
        } else {
            // Puts the top back where IsFallen saved it and keeps it frozen as a trigger, so it no
            // longer collides or fires the sound trigger.
            if (fallen) {
                treeTop.position = fallPosition;
                treeTop.rotation = fallRotation;
                rBody.isKinematic = true;
                treeTopCollider.isTrigger = true;
                soundTrigger.DisableCollider();
            } else {
                if (treeCollider != null) {
                    treeCollider.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Cancelling the pending Despawn call from Remove keeps it from despawning the reused instance
    /// later.
    /// </summary>
    protected override void OnDespawned() {
        base.OnDespawned();
        checkFallenCounter = 0;
        rBody.isKinematic = true;
        treeTopCollider.isTrigger = false;
        soundTrigger.EnableCollider();
        CancelInvoke("Despawn");
        SetUsed(false);
        cut = false;
        fallen = false;
        taken = false;
        fallPosition = Vector3.zero;
        fallRotation = Quaternion.identity;
        treeTop.localPosition = Vector3.zero;
        treeTop.localRotation = Quaternion.identity;
        treeTop.gameObject.SetActive(true);
        foreach (Collider col in allColliders) {
            col.enabled = false;
        }
    }

    /// <summary>
    /// The push is ten times the vector from the human to the tree. For example, a human 2 units
    /// west of the tree gives a force of 20 toward the east. Disabling the trunk collider lets the
    /// top fall freely.
    /// </summary>
    public void Fall(Vector3 humanPosition) {
        MasterAudio.PlaySound3DAtTransformAndForget("tree_falling", CachedTransform);
        Vector3 dis = transform.position - humanPosition;
        treeCollider.enabled = false;
        rBody.isKinematic = false;
        rBody.AddForce(dis * 10);
        SetUsed(true);
        SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_trees_cut, 1);
    }

    /// <summary>
    /// Runs when the top hits layer 8. It freezes the top where it landed and stores that pose for
    /// saving and for OnPlaced.
    /// </summary>
    public void IsFallen() {
        fallPosition = treeTop.position;
        fallRotation = treeTop.rotation;
        rBody.isKinematic = true;
        treeTopCollider.isTrigger = true;
        soundTrigger.DisableCollider();
        fallen = true;
        cellObject2.ignoreVirtualCellCollider = true;
    }

    /// <summary>
    /// Plays nothing once the tree is fallen or marked used.
    /// </summary>
    public void PlayImpactSound() {
        if (fallen || used) {
            return;
        }
        MasterAudio.PlaySound3DAtTransformAndForget("tree_impact", CachedTransform);
    }

    /// <summary>
    /// Hides the top and despawns the tree 600 seconds later, unless OnDespawned cancels the call
    /// first.
    /// </summary>
    public void Remove() {
        SetUsed(true);
        treeTop.gameObject.SetActive(false);
        treeTopCollider.isTrigger = false;
        Invoke("Despawn", 600);
    }

    public void SetUsed(bool value) {
        used = value;
    }

    public override void Despawn() {
        base.Despawn();
    }

    /// <summary>
    /// The cut and gather actions show their localized action text, keyed by the lowercase action
    /// name; any other action shows the nature name.
    /// </summary>
    public override void OnTooltip(bool show) {
        if (show) {
            if (InputController.HoverAction == PlayerAction.CutLog || 
                InputController.HoverAction == PlayerAction.GatherLog) {
                GameTooltip.Show(gameObject, I2.Loc.ScriptLocalization.Get("playeraction/" + InputController.HoverAction.ToString().ToLower()), string.Empty);
            } else {
                GameTooltip.Show(gameObject, this.NatureType.TranslatedName, string.Empty);
            }
        } else {
            GameTooltip.Hide();
        }
    }
}

/*
 * Moves one wagon of a train along a path through TrainAIPath, following the state of its
 * locomotive lok. Wagons form a chain through frontWagon and backWagon; each frame a wagon halts
 * while it is too close to the neighbour ahead in the direction of travel, and in reverse it moves
 * and faces as if backing up. Position, target, hiding and lookup by index pass down the chain
 * through backWagon. SetWagonType chooses one model variant and its length, which the spacing
 * uses, while SetResourceType and ShowStack show cargo items for an amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class WagonController : TrainAIPath
{
    public TrainController lok;

    public WagonController frontWagon;
    public WagonController backWagon;

    public float wagonLength;

    public WagonTypeInfo[] wagonInfos;

    public WagonController nextWagon;
    private float nextDistance;

    private WagonTypeInfo currentWagonTypeInfo;
    private WagonResourceInfo currentWagonResourceInfo;

    protected override void Start()
    {
        base.Start();
    }

    public override void OnTargetReached()
    {
        // Any wagon reaching its target marks the locomotive's destination as reached.
        lok.destinationReached = true;
    }

    public override void Update()
    {
        // While the locomotive is waiting, the wagons wait too; only the locomotive counts the
        // timer down.
        if(lok.stopTimeBeforeMove > 0)
        {
            return;
        }
        Debug.DrawLine(transform.position + new Vector3(0,1,0), transform.position - new Vector3(wagonLength / 2, -1, 0), Color.blue);
        Debug.DrawLine(transform.position + new Vector3(0,1,0), transform.position + new Vector3(wagonLength / 2,1,0), Color.red);

        // When reversing, the wagon behind is the one ahead in the direction of travel.
        nextWagon = lok.reverse ? backWagon : frontWagon;
        if(nextWagon != null && nextWagon.gameObject.activeInHierarchy)
        {
            nextDistance = Vector3.Distance(nextWagon.transform.position, this.transform.position);
            // The wagon stops while the centres are closer than half of both lengths; e.g. lengths
            // 4 and 6 give 5, so a distance of 4.8 stops it. A missing or inactive neighbour never
            // blocks it.
            if(nextDistance < nextWagon.wagonLength / 2 + wagonLength / 2)
            {
                speed = 0;
            }
            else
            {
                speed = 5;
            }
        }
        else
        {
            speed = 5;
        }

        base.Update();
    }

    protected override Vector3 CalculateVelocity(Vector3 currentPosition, bool reverse = false)
    {
        // The reverse argument is ignored in favour of the locomotive's flag.
        if(lok.reverse)
        {
            return base.CalculateVelocity(currentPosition, true);
        }
        else
        {
            return base.CalculateVelocity(currentPosition, false);
        }
    }

    protected override void RotateTowards(Vector3 dir)
    {
        if(lok.reverse)
        {
            // While reversing, the wagon turns toward the opposite of its movement, keeping the
            // orientation it has when moving forward.
            base.RotateTowards(-dir);
        }
        else
        {
            base.RotateTowards(dir);
        }
    }

    /// <summary>
    /// Moves this wagon and every wagon behind it to one point, and moves the target transform
    /// there as well.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
        target.position = position;
        if(backWagon != null)
        {
            backWagon.SetPosition(position);
        }
    }

    /// <summary>
    /// Gives this wagon and every wagon behind it the same target transform.
    /// </summary>
    public void SetTarget(Transform t)
    {
        target = t;
        if(backWagon != null)
        {
            backWagon.SetTarget(t);
        }
    }

    /// <summary>
    /// Hiding disables every MeshBakerLOD below the wagon and clears its type; showing only
    /// re-enables them. With recursive set, the wagons behind follow.
    /// </summary>
    public void Hide(bool status, bool recursive = false)
    {
        MeshBakerLOD[] meshHook = GetComponentsInChildren<MeshBakerLOD>();
        foreach(MeshBakerLOD meshID in meshHook)
        {
            meshID.enabled = !status;
        }

        if(status == true)
        {
            SetWagonType(WagonType.None);
        }

        if(recursive && backWagon != null)
        {
            backWagon.Hide(status, recursive);
        }
    }

    /// <summary>
    /// Index 0 is this wagon and n walks n links back, e.g. 2 gives backWagon.backWagon; null when
    /// the chain is shorter.
    /// </summary>
    public WagonController GetWagonByPosition(int position)
    {
        if(position == 0)
        {
            return this;
        }
        else if(backWagon != null)
        {
            return backWagon.GetWagonByPosition(position - 1);
        }
        return null;
    }


    public void SetWagonType(WagonType wagonType)
    {
        // A model of a different type is turned off before the new one is looked up.
        if(currentWagonTypeInfo != null && currentWagonTypeInfo.type != wagonType)
        {
            currentWagonTypeInfo.gameobject.SetActive(false);
            currentWagonTypeInfo = null;
        }

        foreach (WagonTypeInfo info in wagonInfos)
        {
            if(wagonType == WagonType.None)
            {
                info.gameobject.SetActive(false);
                break;
            }
            if (info.type == wagonType)
            {
                info.gameobject.SetActive(true);
                // The wagon length comes from the active model, and Update uses it for spacing.
                wagonLength = info.wagonLength;
                currentWagonTypeInfo = info;
            }
        }
    }  

    public void SetResourceType(WagonType wagonType, EntityType resource, float amount)
    {
        // A different cargo hides the old stack; the same cargo keeps it, and only the shown count
        // changes below.
        if(currentWagonResourceInfo != null && currentWagonResourceInfo.Resource != resource)
        {
            ShowStack(currentWagonResourceInfo, false);
            currentWagonResourceInfo = null;
        }
        if(wagonType == WagonType.None)
        {
            return;
        }
        foreach(WagonTypeInfo info in wagonInfos)
        {
            if(info.type == wagonType)
            {
                foreach(WagonResourceInfo resInfo in info.resourceInfos)
                {
                    if(resInfo.Resource == resource)
                    {
                        ShowStack(resInfo, true, amount);
                        currentWagonResourceInfo = resInfo;
                        // Only the inner loop ends here.
                        break;
                    }
                }
            }
        }
    }

    public void ShowStack(WagonResourceInfo resInfo, bool show, float amount = 0)
    {
        // On first use the stack items are filled with the direct children of StackRoot, so later
        // calls reuse them.
        if(resInfo.StackItems.Length == 0)
        {
            List<GameObject> offItems = new List<GameObject>();
            Transform[] t = resInfo.StackRoot.GetComponentsInChildren<Transform>(true);
            foreach(Transform tx in t)
            {
                if(tx.gameObject != resInfo.StackRoot)
                {
                    if(resInfo.StackRoot.transform == tx.parent)
                    {
                        offItems.Add(tx.gameObject);
                    }
                }
            }
            resInfo.StackItems = offItems.ToArray();
        }

        int i = 0;
        foreach(GameObject offItem in resInfo.StackItems)
        {
            // Items with an index below amount are shown; e.g. an amount of 2.5 shows items 0, 1
            // and 2.
            if (show && i < amount)
            {
                offItem.SetActive(true);
            }
            else
            {
                offItem.SetActive(false);
            }
            i++;
        }

        if (show)
        {
            resInfo.StackRoot.SetActive(true);
        }
        else
        {
            resInfo.StackRoot.SetActive(false);
        }
    }
}

/// <summary>
/// One cargo kind's stack of items on a wagon model, with StackItems filled lazily by ShowStack.
/// </summary>
[System.Serializable]
public class WagonResourceInfo
{
    public EntityType Resource;
    public GameObject StackRoot;
    [HideInInspector]
    public GameObject[] StackItems;
}

/// <summary>
/// One model variant of a wagon: its type, object, length used for spacing, and cargo stacks.
/// </summary>
[System.Serializable]
public class WagonTypeInfo
{
    public WagonType type;
    public GameObject gameobject;
    public float wagonLength;
    public WagonResourceInfo[] resourceInfos;
}

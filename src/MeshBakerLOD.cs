/*
 * Adds entity and object-state handling to an MB2_LOD. On enable, only the current level's object
 * is left active with its renderer on. A bake update reselects the hovered entity, removal from a
 * bake raises OnRemoved, and adding to a bake deactivates every non-current level object.
 */
using UnityEngine;

public class MeshBakerLOD : MB2_LOD
{
    private GameEntity entity;
    private int lastLevelIdx = 0;

    public event BakeAction OnRemoved;
    public delegate void BakeAction();

    void Awake()
    {
        entity = GetComponent<GameEntity>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (setupStatus == SwitchDistanceSetup.setup)
        {
            position = transform.position;
        }

        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i].lodObject != null)
            {
                levels[i].lodObject.gameObject.SetActive(false);
            }
        }

        // Clamps to the last level: currentLevelIdx 4 with 3 levels shows level 2. levels must not
        // be empty.
        var n = currentLevelIdx <= levels.Length - 1 ? currentLevelIdx : levels.Length - 1;
        if (levels[n].lodObject != null)
        {
            levels[n].lodObject.GetComponent<Renderer>().enabled = true;
            levels[n].lodObject.gameObject.SetActive(true);
        }
    }

    public override void OnBakeUpdated()
    {
        base.OnBakeUpdated();
        if (entity != null)
        {
            // The entity is selected again only when it is the hovered one.
            if (WorldEventHandler.Instance.HoveredEntity.Get() == entity)
            {
                entity.Select();
            }
        }
    }

    public override void OnBakeRemoved()
    {
        base.OnBakeRemoved();
        if (OnRemoved != null)
        {
            OnRemoved();
        }
    }

    public override void OnBakeAdded()
    {
        base.OnBakeAdded();
        for (var i = 0; i < levels.Length; i++)
        {
            if (i != currentLevelIdx)
            {
                levels[i].lodObject.gameObject.SetActive(false);
            }
        }
    }
}

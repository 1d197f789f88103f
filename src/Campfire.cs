/*
 * Base campfire ground object whose fire light, particles and sound follow whether anyone is using
 * it. OnPlaced turns the cut on, lights the fire, registers with GameObjects and, unless
 * dontDecompose is set, starts a once-a-second CheckDecompose. That check keeps the fire lit while
 * CampfireEmpty is false; otherwise it puts the fire out and calls Decompose, which frees horse
 * positions and returns the campfire to the Objects pool. OnDespawned releases occupants and
 * undoes the placement steps, and subclasses override CampfireEmpty and Decompose.
 */
using UnityEngine;
using PathologicalGames;

public class Campfire : GroundObject
{
    public NMeshCut cut;
    public GameObject fireLight;
    public ParticleSystem[] particles;
    public bool dontDecompose;
    public int townEntityId;

    float unusedTime;
    bool isActive;

    /// <summary>
    /// Returns the first position whose Occupied flag is clear, of any type, or null when all are
    /// taken.
    /// </summary>
    public OccupiePosition GetFreePosition()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (!occupiePositions[i].Occupied)
            {
                return occupiePositions[i];
            }
        }
        return null;
    }

    public override void OnPlaced()
    {
        base.OnPlaced();
        cut.On();
        if (!dontDecompose)
        {
            StartDecompose();
        }
        isActive = true;
        StartFire();
        GameObjects.AddObject(this);
    }

    public void StartDecompose()
    {
        // Runs CheckDecompose immediately and then every second until OnDespawned cancels it.
        InvokeRepeating("CheckDecompose", 0, 1);
    }
    /// <summary>
    /// Human occupants are told to release their position before the flags are cleared on every
    /// position.
    /// </summary>
    public void UnsetAllOccupiePositions()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].OccupiedByEntity != null && occupiePositions[i].OccupiedByEntity is Human)
            {
                ((Human)occupiePositions[i].OccupiedByEntity).UnOccupieOccupiePosition();
            }

            occupiePositions[i].Occupied = false;
            occupiePositions[i].onPoint = false;
        }
    }

    protected override void OnDespawned()
    {
        UnsetAllOccupiePositions();
        StopFire();
        GameObjects.RemoveObject(this);
        cut.Off();
        CancelInvoke("CheckDecompose");
        unusedTime = 0;
        townEntityId = 0;
        base.OnDespawned();
    }

    /// <summary>
    /// isActive keeps StartFire and StopFire from repeating, so the sound starts or stops only when
    /// the state changes. Because the empty branch ends in Decompose, an empty campfire is
    /// despawned on the first check.
    /// </summary>
    protected void CheckDecompose()
    {
        if (CampfireEmpty())
        {
            if (isActive)
            {
                StopFire();
                isActive = false;
            }
            Decompose();
        }else
        {
            if (!isActive)
            {
                StartFire();
                isActive = true;
            }
            unusedTime = 0;
        }
    }

    protected virtual void Decompose()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type == OccupiedType.Horse)
            {
                if (occupiePositions[i].OccupiedWithEntity)
                {
                    if (occupiePositions[i].OccupiedByEntity != null && occupiePositions[i].OccupiedByEntity is Horse)
                    {
                        ((Horse)occupiePositions[i].OccupiedByEntity).UnOccupieStandPosition();
                    }
                }
            }
        }
        PoolManager.Pools["Objects"].Despawn(CachedTransform, string.Empty, true, true);
    }

    /// <summary>
    /// The campfire is not empty while any occupied position is held by a human whose own
    /// occupiePosition points back to that position.
    /// </summary>
    protected virtual bool CampfireEmpty()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].OccupiedWithEntity && ((Human)occupiePositions[i].OccupiedByEntity).occupiePosition == occupiePositions[i])
            {
                return false;
            }
        }
        return true;
    }

    void StartFire()
    {
        fireLight.SetActive(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("campfire", CachedTransform);
    }

    void StopFire()
    {
        fireLight.SetActive(false);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }
        DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(CachedTransform, "campfire");
    }
}

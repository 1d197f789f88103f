using UnityEngine;
using Pathfinding;

public class Sheep : FarmAnimal
{
    #region Variables
    /// <summary>
    /// How much seconds the sheeps pasts to shaved
    /// </summary>
    public float shaveTimer;
    /// <summary>
    /// With this variable you can tell the AI to stop to wait that a BuildingJob will be done with it
    /// </summary>
    public bool stopForShaving;
    /// <summary>
    /// The gameobject which visualizes the fur on it
    /// </summary>
    public GameObject furGO;
    /// <summary>
    /// At which seconds the sheep is ready to being shaved
    /// </summary>
    public float canShavedAtTime = 200f;
    #endregion

    #region Properties
    /// <summary>
    /// Returns if the sheep is ready to be shaved
    /// </summary>
    public bool ReadyToShave
    {
        get {
            // shaveTimer goes up by one per AI tick, not per second, so with one tick per second
            // 200 ticks is about 200 seconds.
            if (shaveTimer >= canShavedAtTime) {
                return true;
            } else {
                return false;
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The AI will be executed here
    /// </summary>
    protected override void ExecuteAI()
    {
        base.ExecuteAI();

        // StopMoving runs after the base AI, so it overrides any move the base AI just ordered.
        if (stopForShaving) {
            StopMoving();
        }

        // The fur is shown only while the sheep is ready to shave and hidden again as soon as the
        // timer is reset.
        shaveTimer++;
        bool furVisible = false;
        if (ReadyToShave) {
            furVisible = true;
        }
        furGO.SetActive(furVisible);
    }

    /// <summary>
    /// Used from animations to tell us that the sheep is shaved
    /// </summary>
    public void Shave()
    {
        shaveTimer = 0;
        furGO.SetActive(false);
    }

    protected override void OnDespawned()
    {
        // Resets the timer so a reused sheep starts with no wool.
        shaveTimer = 0f;
        stopForShaving = false;
        base.OnDespawned();
    }
    #endregion
}

/*
 * A fish swarm nature object whose first fill amount counts the fish left to gather. GetFish
 * lowers that count and despawns the swarm at zero. Update adds one fish per breed interval of
 * in-game time, up to the cell's start fill amount, but only while the cell object has
 * deactivation disabled. ShorePosition finds the nearest river point lazily, with zero meaning not
 * yet found, and despawning clears it so a pooled swarm searches again.
 */
using UnityEngine;

public class FishSwarm : Nature
{
    public Vector3 shorePosition;
    /// <summary>
    /// Returns zero while there is no cell object; otherwise a zero cached value triggers the
    /// nearest-point search before returning.
    /// </summary>
    public Vector3 ShorePosition {
        get {
            if (cellObject2 == null) {
                return Vector3.zero;
            }
            if (shorePosition == Vector3.zero) {
                FindShorePosition();
            }
            return shorePosition;
        }
    }

    float timer;
    void Update() {
        if (!cellObject2.disableDeactivation) {
            return;
        }
        // With an interval of 10 and a timer of 50, a fish is added once in-game time passes 60,
        // and the timer then moves to that time.
        if (timer + GameManager.Instance.fishBreedInterval < GameManager.InGameTimeGone) {
            timer = GameManager.InGameTimeGone;
            if (cellObject2.startFillAmount > fillAmounts[0]) {
                fillAmounts[0] = fillAmounts[0] + 1;
            }
        }
    }

    public override void OnPlaced() {
        base.OnPlaced();
    }

    /// <summary>
    /// Catching from a full swarm restarts the breed timer, so the first refill comes a whole
    /// interval after that catch.
    /// </summary>
    public void GetFish() {
        if (fillAmounts[0] == cellObject2.startFillAmount) {
            timer = GameManager.InGameTimeGone;
        }
        fillAmounts[0] = fillAmounts[0] - 1;
        if (fillAmounts[0] <= 0) {
            Despawn();
        }
    }

    public bool IsEmpty() {
        if (fillAmounts[0] > 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Linear scan that keeps the closest river point; with no points, shorePosition keeps its
    /// previous value.
    /// </summary>
    private void FindShorePosition() {
        float distance = float.MaxValue;
        for (int i = 0; i < GameManager.riverGUS.points.Length; i++) {
            float iDistance = Vector3.Distance(CachedTransform.position, GameManager.riverGUS.points[i]);
            if (iDistance < distance) {
                shorePosition = GameManager.riverGUS.points[i];
                distance = iDistance;
            }
        }
    }

    /// <summary>
    /// The current fish count is the format argument both for the gather action text and for the
    /// nature name text.
    /// </summary>
    public override void OnTooltip(bool show) {
        if (show) {
            if (InputController.HoverAction == PlayerAction.GatherFish) {
                GameTooltip.Show(gameObject, 
                    string.Format(I2.Loc.ScriptLocalization.Get("playeraction/" + InputController.HoverAction.ToString().ToLower()), fillAmounts[0]),
                    string.Empty);
            } else {
                GameTooltip.Show(gameObject, 
                    string.Format(this.NatureType.TranslatedName, fillAmounts[0]),
                    string.Empty);
            }
        } else {
            GameTooltip.Hide();
        }
    }

    protected override void OnDespawned() {
        shorePosition = Vector3.zero;
        base.OnDespawned();
    }

    public override void Despawn() {
        base.Despawn();
    }

}

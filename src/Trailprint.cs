/*
 * Drives a unit's trail particles from a one-second repeating call that OnEnable starts and
 * OnDisable cancels. On each tick, emission is on for all systems only while the unit's status is
 * Moving and its height is at least 9.99. Each tick also sets every system's start rotation to the
 * unit's local yaw.
 */
using UnityEngine;

public class Trailprint : MonoBehaviour {

    public ParticleSystem[] particles;

    public Transform unitTransform;

    public Unit unit;

    public Trailprint() {
    }

    private void UpdateRotation() {
        if (this.unit.status != UnitStatus.Moving || this.unit.CachedTransform.position.y < 9.99f) {
            for (int i = 0; i < this.particles.Length; i++) {
                ParticleSystem.EmissionModule emission = this.particles[i].emission;
                emission.enabled = false;
            }
        } else {
            for (int j = 0; j < this.particles.Length; j++) {
                ParticleSystem.EmissionModule emission = this.particles[j].emission;
                emission.enabled = true;
            }
        }
        for (int k = 0; k < this.particles.Length; k++) {
            ParticleSystem.MainModule main = this.particles[k].main;
            // Euler angles are in degrees but startRotation takes radians; the factor is pi/180,
            // so a yaw of 90 becomes about 1.571.
            main.startRotation = new ParticleSystem.MinMaxCurve(this.unitTransform.localEulerAngles.y * 0.0174532924f);
        }
    }

    private void OnDisable() {
        base.CancelInvoke();
    }

    private void OnEnable() {
        // The first call runs at once and then once a second, so emission and rotation can trail
        // the unit's state by up to a second.
        base.InvokeRepeating("UpdateRotation", 0f, 1f);
    }
}

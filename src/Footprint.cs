/*
 * Runs while enabled, once a second. It turns the parent Human's footprint particles and its
 * horse's foot smoke on or off, and aligns the particles' start rotation with the human's heading.
 */
using UnityEngine;

public class Footprint : MonoBehaviour
{
    ParticleSystem particle;
    Transform humanTransform;
    Human human;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        humanTransform = transform.parent;
        human = humanTransform.GetComponent<Human>();
    }

    void UpdateRotation()
    {
        var emission = particle.emission;
        // Footprints need the human to be moving, not on a horse, and at a y position of at least
        // 9.98. The horse smoke checks only that height.
        if (human.status == HumanStatus.Moving && !human.isOnHorse && human.CachedTransform.position.y >= 9.98f)
        {
            emission.enabled = true;
        }
        else
        {
            emission.enabled = false;
        }
        if (human.horse != null)
        {
            var emissionHorse = human.horse.footSmoke.emission;
            if (human.CachedTransform.position.y < 9.98f)
            {
                emissionHorse.enabled = false;
            }
            else
            {
                emissionHorse.enabled = true;
            }
        }
        var main = particle.main;
        // Converts the parent's local Y angle from degrees to radians for startRotation. For
        // example, 90 degrees becomes about 1.571.
        main.startRotation = humanTransform.localEulerAngles.y * Mathf.Deg2Rad;
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void OnEnable()
    {
        InvokeRepeating("UpdateRotation", 0, 1);
    }
}

/*
 * Collider on the tree top that asks its tree for an impact sound whenever it touches a layer 8
 * object. The tree turns it off once the top has fallen and back on when the tree is reset.
 */
using UnityEngine;

public class GameTreeFallSoundTrigger : MonoBehaviour
{
    public GameTree tree;
    Collider soundCollider;

    void Awake()
    {
        soundCollider = GetComponent<Collider>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == 8)
        {
            tree.PlayImpactSound();
        }
    }

    public void DisableCollider()
    {
        soundCollider.isTrigger = false;
        soundCollider.enabled = false;
    }

    public void EnableCollider()
    {
        soundCollider.isTrigger = true;
        soundCollider.enabled = true;
    }

    /// <summary>
    /// Re-arms the trigger so a pooled instance starts with it enabled.
    /// </summary>
    protected void OnDespawned()
    {
        EnableCollider();
    }
}

/*
 * Office subclass whose Start, OnPlaced and OnEnable overrides only call the Building versions.
 */
using UnityEngine;

public class Office : Building
{
    protected override void Start()
    {
        base.Start();
    }

    public override void OnPlaced()
    {
        base.OnPlaced();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }
}

/*
 * A GameResource that also keeps a list of scene transforms tied to the resource.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameBuildResource : GameResource
{
	public List<Transform> ResourceTransforms = new List<Transform>();
    
    public GameBuildResource(EntityType entityType) : base(entityType) {}
}

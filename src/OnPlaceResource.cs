/*
 * Wraps a single GameResource and shows it as that resource's own text.
 */
using UnityEngine;

[System.Serializable]
public class OnPlaceResource
{
    public GameResource resource;

    public override string ToString()
    {
        return resource.ToString();
    }
}

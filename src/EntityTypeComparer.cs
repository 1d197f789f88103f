/*
 * Compares EntityType values with == and hashes them by their integer value.
 */
using System.Collections.Generic;

public struct EntityTypeComparer : IEqualityComparer<EntityType>
{
    public bool Equals(EntityType x, EntityType y)
    {
        return x == y;
    }

    public int GetHashCode(EntityType obj)
    {
        return (int)obj;
    }
}

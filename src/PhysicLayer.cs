/// <summary>
/// The scene's physics layers that the map generation tests by name; each value is the layer's
/// number, so 1 << (int)layer is its mask.
/// </summary>
public enum PhysicLayer
{
    Nature = 24,
    MapBounds = 29
}

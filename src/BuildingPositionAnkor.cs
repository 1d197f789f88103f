/// <summary>
/// Named anchor points on a building, such as its waiting area and front door.
/// </summary>
public enum BuildingPositionAnkor
{
    WaitingArea,
    Inside,
    ResourceTake,
    ResourceDrop,
    FrontDoor
}

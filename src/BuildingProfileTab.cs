/// <summary>
/// Tabs of a building profile: info, blacklist and slot list.
/// </summary>
public enum BuildingProfileTab
{
	Info,
	Blacklist,
	Slotlist
}

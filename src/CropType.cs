/// <summary>
/// Crops that can be named, with None as the zero value.
/// </summary>
public enum CropType
{
	None,
	Wheat,
	Corn,
	Potatoes
}

/// <summary>
/// Diseases a human can have, with None as the zero value.
/// </summary>
public enum HumanDiseaseType
{
	None,
	Flu,
	Cholera
}

/// <summary>
/// What a contract deals in: a resource or one of four animal kinds.
/// </summary>
public enum ContractType
{
	Resource,
	Horse,
	Pig,
	Sheep,
	Cattle
}

/// <summary>
/// Three levels of contract complexity, from easy through normal to hard.
/// </summary>
public enum ContractComplexity
{
	Easy,
	Normal,
	Hard
}

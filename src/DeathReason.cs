/// <summary>
/// Causes of death, such as wild animals, disease, hunger, bandits or murder.
/// </summary>
public enum DeathReason
{
	None,
	WildAnimal,
	Disease,
	Hunger,
	Thirst,
	Bandit,
	Murder
}

/// <summary>
/// Names the kinds of bandit event, with None as the zero-valued member.
/// </summary>
public enum BanditEventType
{
	None,
	SimpleAttack,
	Theft,
	FreeBandit,
	LookingForPerson,
	MoneyTheft
}

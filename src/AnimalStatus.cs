/// <summary>
/// Lists the states an animal can be in: idle, walking, running or fighting.
/// </summary>
public enum AnimalStatus
{
    Idle,
    Walking,
    Running,
    Fighting
}

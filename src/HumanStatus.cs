/// <summary>
/// Activities of a human; no member has value 5, since Sleeping is 6.
/// </summary>
public enum HumanStatus
{
    Idle,
    Moving,
    Pickup,
    Putdown,
    Working,
    Sleeping = 6,
    Eating = 7,
    Chatting,
    WaitForChatter,
    Fighting,
    Chilling,
    Gathering
}

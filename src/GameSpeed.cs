/// <summary>
/// Game speed settings, from paused through play to fast and faster.
/// </summary>
public enum GameSpeed
{
    Paused,
    Play,
    Fast,
    Faster
}

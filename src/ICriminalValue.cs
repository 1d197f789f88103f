/// <summary>
/// A criminal value with a buffer time, both readable and writable floats.
/// </summary>
public interface ICriminalValue
{
    float BufferTime { get; set; }
    float Value { get; set; }
}

/// <summary>
/// Pairs a message key with a float value, both set by the constructor.
/// </summary>
public class MessageCooldown {
    public string key;
    public float value;
    public MessageCooldown(string forKey, float startValue) {
        key = forKey;
        value = startValue;
    }
}

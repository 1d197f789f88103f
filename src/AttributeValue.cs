/// <summary>
/// A creature's current value of one attribute: a need's value (kept between 0 and 1, with the
/// time it has spent at its limit) whose type is the attribute.
/// </summary>
public class AttributeValue : NeedValue
{
    public GameAttribute gameAttribute
    {
        get
        {
            return (GameAttribute)gameType;
        }
    }

    /// <summary>
    /// A null attribute (a saved key that no longer exists) keeps the value at 0.
    /// </summary>
    public AttributeValue Initialize(string n, GameAttribute attribute)
    {
        name = n;
        gameType = attribute;
        Value = attribute != null ? attribute.startValue : 0f;
        return this;
    }
}

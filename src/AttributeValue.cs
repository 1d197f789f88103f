using GameUtils.ObjectPool;

/// <summary>
/// A creature's current value of one attribute, kept between 0 and 1, with the time it has spent
/// at its limit.
/// </summary>
public class AttributeValue : IPooledObject, ICriminalValue
{
    public string name;
    public GameAttribute gameAttribute;
    private float mValue;
    private float mBufferTime;

    public bool IsReleased { get; set; }

    /// <summary>
    /// Out-of-range values are clamped, e.g. 1.3 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public float Value
    {
        get
        {
            return mValue;
        }
        set
        {
            if (value < 0)
                value = 0;
            else if (value > 1)
                value = 1;
            mValue = value;
        }
    }

    /// <summary>
    /// For attributes that tick down, this is the value itself; otherwise it is 1 minus the value,
    /// so a low result always means the attribute is in want.
    /// </summary>
    public float normalizedValue
    {
        get
        {
            if (gameAttribute.substractTick)
            {
                return Value;
            }
            else
            {
                return 1f - Value;
            }
        }
    }

    public float BufferTime
    {
        get
        {
            return mBufferTime;
        }
        set
        {
            mBufferTime = value;
        }
    }

    /// <summary>
    /// A null attribute (a saved key that no longer exists) keeps the value at 0.
    /// </summary>
    public AttributeValue Initialize(string n, GameAttribute attribute)
    {
        name = n;
        gameAttribute = attribute;
        Value = attribute != null ? attribute.startValue : 0f;
        BufferTime = 0f;
        return this;
    }

    public void OnEnterPool()
    {
        name = null;
        gameAttribute = null;
        Value = 0f;
        BufferTime = 0f;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

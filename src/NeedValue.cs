/*
 * A pooled need value kept between 0 and 1. Initialize starts it at its game type's start value,
 * and entering the pool resets both the value and the buffer time to zero.
 */
using AdvancedInspector;
using GameUtils.ObjectPool;
using UnityEngine;

[AdvancedInspector]
public class NeedValue : IPooledObject, ICriminalValue
{
	public string name;
	private float mValue;
	private float mBufferTime;
	[Inspect]public GameType gameType;  

	public bool IsReleased { get; set;}

    [Inspect]public float Value {
		get {
			return mValue;
		}
		set {
			// Out-of-range assignments are clamped rather than rejected: 1.3 stores 1 and -0.2
			// stores 0.
			if (value < 0)
				value = 0;
			else if (value > 1)
				value = 1;
			mValue = value;
		}
	}

	public float normalizedValue {
		get {
			// With substractTick the raw value is returned; otherwise it is inverted, so 0.25
			// gives 0.75.
			if (gameType.substractTick) {
				return Value;
			}
			else {
				return 1f - Value;
			}
		}
	}
	[Inspect]public float BufferTime {
		get {
			return mBufferTime;
		}
		set {
			mBufferTime = value;
		}
	}

	public NeedValue Initialize(string n, GameType type)
	{
		name = n;
		gameType = type;
		Value = gameType.startValue;
		return this;
	}

	public void OnEnterPool()
	{
		Value = 0.0f;
		BufferTime = 0.0f;
	}

	public override string ToString (){
		return Value.ToString();
	}
}

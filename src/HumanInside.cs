/*
 * Pooled record pairing a Human with a timer; Initialize fills and returns it, and entering the
 * pool clears both.
 */
using GameUtils.ObjectPool;

public class HumanInside : IPooledObject {
	public Human human;
	public float timeIntoHuman;

	public bool IsReleased { get; set; }

	public HumanInside Initialize(Human h) {
		human = h;
		timeIntoHuman = 0;
		return this;
	}

	public void OnEnterPool() {
		human = null;
		timeIntoHuman = 0f;
	}
}

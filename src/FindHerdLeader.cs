/*
 * Action that never finishes and asks the shared animal to find a herd leader. The first call
 * comes after a random delay of up to three seconds, and later calls come every three seconds
 * after that.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Find herd leader in range")]
public class FindHerdLeader : BasicActionTask
{
    public SharedObject animalObject;

    private Animal animal;
	private float randomStart;
	private bool started;
	private float secondsDone = 0f;
	private float secondsLastDone = 0f;

    public override void OnAwake()
    {
        animal = (Animal)animalObject.Value;
		// Random offset spreads animals' first searches across the first three seconds.
		randomStart = (UnityEngine.Random.value * 3f);
    }

    public override TaskStatus TaskUpdate()
    {
		secondsLastDone += Time.deltaTime;
		secondsDone += Time.deltaTime;

		if (!started && secondsDone > randomStart) {
			started = true;
			FindLeader ();
		}

		// Example: randomStart 1.2 gives a first call at 1.2 s, which resets secondsDone. At 3 s,
		// secondsDone is only 1.8. At 4.2 s both timers reach 3, so the task calls again and
		// repeats every 3 s.
		if (secondsDone >= 3f && secondsLastDone >= 3f) {
			secondsLastDone = 0f;
			FindLeader ();
		}

		return TaskStatus.Running;

    }

	void FindLeader ()
	{
		animal.FindLeader ();
		secondsDone = 0f;
	}

}

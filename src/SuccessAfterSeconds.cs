/*
 * Conditional task that counts elapsed seconds and returns Success once the full duration has
 * passed. With randomStart set, it also succeeds once early at a random point within that
 * duration, and otherwise it returns Failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns success after the amount of seconds")]
public class SuccessAfterSeconds : BasicConditionalTask {

	public SharedBool randomStart = true;
    public SharedFloat runAfterSeconds = 1;
    private bool started;
    private float randomStartSeconds;
    private float secondsDone;

    public override void OnAwake() {
    	// For example, runAfterSeconds of 4 and a Random.value of 0.25 give a first success after
    	// 1 second.
    	randomStartSeconds = Random.value * runAfterSeconds.Value;
    }

	public override TaskStatus TaskUpdate ()
	{
        secondsDone += Time.deltaTime;
		if(randomStart.Value && !started && secondsDone > randomStartSeconds){
			started = true;
        	return TaskStatus.Success;
		}
		if(secondsDone >= runAfterSeconds.Value) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
	}
}

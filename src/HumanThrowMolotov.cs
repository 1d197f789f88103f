/*
 * Spawns a ThrownBottle from the "Objects" pool and sets its arc from the human's right hand to
 * the target, peaking at the given height. It then calls Throw with the human and succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Throw molotov")]
public class HumanThrowMolotov : BasicActionTask
{
    public SharedObject humanObject;
    public SharedVector3 target;
    public SharedFloat height;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        var tt = PathologicalGames.PoolManager.Pools["Objects"].Spawn("ThrownBottle");
        var bottle = tt.GetComponent<ThrownBottle>();
        // The hand position is read at spawn time, so the throw starts where the hand is in that
        // frame.
        bottle.startPoint = human.rightHandBone.position;
        bottle.endPoint = target.Value;
        bottle.height = height.Value;
        bottle.Throw(human);
        return TaskStatus.Success;
    }
}

/*
 * Action that makes sure the shared move target exists before the tree runs. On awake it finds or
 * creates a scene-wide parent named Targets. When the shared transform is empty, it then creates a
 * child with a kinematic, gravity-free rigidbody. If the owner has an RVO controller, the child
 * also gets a sphere collider sized to that controller's radius. The update always succeeds, so
 * all the work happens once, in OnAwake.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Get horse speed.")]
public class CreateMoveTargetTransform : BasicActionTask
{
    public SharedTransform moveTargetTransform;

    private Human human;

    /// <summary>
    /// Static, so every instance parents its targets under one object; the lookup runs only while
    /// this reference is null.
    /// </summary>
    private static Transform targetsTransform;

    public override void OnAwake()
    {
        // create or find transform
        if (targetsTransform == null)
        {
            var targetGameObject = GameObject.Find("Targets");
            if (targetGameObject == null)
            {
                targetsTransform = new GameObject("Targets").transform;
            }
            else
            {
                targetsTransform = targetGameObject.transform;       
            }
        }

        // An already assigned target is kept, so tasks bound to the same variable create only one
        // object.
        if (moveTargetTransform.Value == null)
        {
            var targetGameObject = new GameObject();
            targetGameObject.transform.parent = targetsTransform;
            targetGameObject.name = Owner.name + " target new";
            moveTargetTransform.Value = targetGameObject.transform;
            targetGameObject.layer = 12;

            // add rigidbody for collision detection
            var rvo = gameObject.GetComponent<Pathfinding.RVO.RVOController>();
            if (rvo != null)
            {
                var sphereCollider = targetGameObject.AddComponent<SphereCollider>();
                sphereCollider.radius = rvo.radius;
            }
            // Kinematic with gravity off, so physics never moves the target, while the rigidbody
            // still lets its collider take part in collision events.
            var rigidbody = targetGameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        };
    }

    public override TaskStatus TaskUpdate()
    {
        return TaskStatus.Success;
    }
}

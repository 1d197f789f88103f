using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// Ticks the game's behaviour trees itself, by their priority, instead of each tree ticking on
/// its own: High trees every frame, Low trees every lowTickInterval seconds of game time, None
/// trees not at all; a Once... priority ticks in the next frame and then turns into the priority
/// after it. Trees are registered with AddTree and left with RemoveTree.
/// </summary>
public class AITickManager : MonoBehaviour
{
    /// <summary>
    /// Seconds of game time between two ticks of the Low trees.
    /// </summary>
    public float lowTickInterval = 0.5f;

    private static readonly List<AdvancedBehaviorTree> trees = new List<AdvancedBehaviorTree>();
    private static readonly HashSet<AdvancedBehaviorTree> registered = new HashSet<AdvancedBehaviorTree>();
    // Copy of the list that a frame walks, since ticks add and remove trees.
    private static readonly List<AdvancedBehaviorTree> ticking = new List<AdvancedBehaviorTree>();
    private float lowTimer;

    /// <summary>
    /// From now on trees tick only when this manager (or a task through Tick) ticks them.
    /// </summary>
    void Awake()
    {
        Behavior.TickManually = true;
    }

    /// <summary>
    /// Without the manager the trees tick on their own again.
    /// </summary>
    void OnDestroy()
    {
        Behavior.TickManually = false;
    }

    public static void AddTree(AdvancedBehaviorTree tree)
    {
        if (tree != null && registered.Add(tree))
        {
            trees.Add(tree);
        }
    }

    public static void RemoveTree(AdvancedBehaviorTree tree)
    {
        if (tree != null && registered.Remove(tree))
        {
            trees.Remove(tree);
        }
    }

    /// <summary>
    /// Ticks the tree once now, whether registered or not (a task runs its sub-tree this way), and
    /// turns a Once... priority into the one after it.
    /// </summary>
    public static void Tick(AdvancedBehaviorTree tree)
    {
        if (tree == null)
        {
            return;
        }
        tree.Tick();
        switch (tree.priority)
        {
            case TickPriority.OnceThenNone:
                tree.SetPriority(TickPriority.None);
                break;
            case TickPriority.OnceThenLow:
                tree.SetPriority(TickPriority.Low);
                break;
            case TickPriority.OnceThenHigh:
                tree.SetPriority(TickPriority.High);
                break;
        }
    }

    void Update()
    {
        lowTimer += Time.deltaTime;
        bool lowDue = lowTimer >= lowTickInterval;
        if (lowDue)
        {
            lowTimer = 0f;
        }

        ticking.Clear();
        ticking.AddRange(trees);
        for (int i = 0; i < ticking.Count; i++)
        {
            AdvancedBehaviorTree tree = ticking[i];
            // A destroyed tree leaves; one removed by an earlier tick of this frame is skipped.
            if (tree == null)
            {
                registered.Remove(tree);
                trees.Remove(tree);
                continue;
            }
            if (!registered.Contains(tree))
            {
                continue;
            }
            if (tree.priority == TickPriority.None || (tree.priority == TickPriority.Low && !lowDue))
            {
                continue;
            }
            Tick(tree);
        }
    }
}

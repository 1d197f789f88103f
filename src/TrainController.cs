using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The locomotive of a train. It drives to its target as its wagons do, which follow the same
/// target behind it, and holds the train's cargo between the stations. The train's behaviour tree
/// picks the stations (NextTrainHalt), waits for the arrival (MoveTrain) and shows the loaded
/// wagons (RenderWagon, HideWagon, HideTrain).
/// </summary>
public class TrainController : TrainAIPath
{
	/// <summary>
	/// The station the train is heading for; 0 while it goes back to the start rail.
	/// </summary>
	public int currentTrainstationId;

	/// <summary>
	/// Set while the train goes backwards; it and its wagons then drive and face the other way.
	/// </summary>
	public bool reverse;

	/// <summary>
	/// Set when the locomotive or one of its wagons reaches the target; MoveTo clears it.
	/// </summary>
	public bool destinationReached;

	/// <summary>
	/// Seconds the train still waits before it moves; the locomotive counts it down, and its
	/// wagons wait with it.
	/// </summary>
	public float stopTimeBeforeMove;

	/// <summary>
	/// The first wagon behind the locomotive (position 1); the others hang on its backWagon chain.
	/// </summary>
	public WagonController firstWagon;

	public List<GameResource> Cargo = new List<GameResource>();

	/// <summary>
	/// A train without a target gets one of its own, which MoveTo and loading then place.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (target == null)
		{
			target = new GameObject(name + " target").transform;
		}
	}

	protected override void Start()
	{
		base.Start();
		if (firstWagon != null)
		{
			firstWagon.SetTarget(target);
		}
	}

	public override void OnTargetReached()
	{
		destinationReached = true;
	}

	public override void Update()
	{
		if (stopTimeBeforeMove > 0f)
		{
			stopTimeBeforeMove -= Time.deltaTime;
			return;
		}
		base.Update();
	}

	protected override Vector3 CalculateVelocity(Vector3 currentPosition, bool reverse = false)
	{
		return base.CalculateVelocity(currentPosition, this.reverse);
	}

	protected override void RotateTowards(Vector3 dir)
	{
		base.RotateTowards(reverse ? -dir : dir);
	}

	/// <summary>
	/// Sends the train and its wagons to position. The old path is dropped, so PathCalculated is
	/// false until the new one has come back.
	/// </summary>
	public void MoveTo(Vector3 position)
	{
		target.position = position;
		destinationReached = false;
		path = null;
		SearchPath();
		if (firstWagon != null)
		{
			firstWagon.SetTarget(target);
		}
	}

	public bool PathCalculated()
	{
		return path != null;
	}

	/// <summary>
	/// Position 1 is the first wagon behind the locomotive; null for 0 or less and past the end of
	/// the train.
	/// </summary>
	public WagonController GetWagonByPosition(int position)
	{
		if (position < 1 || firstWagon == null)
		{
			return null;
		}
		return firstWagon.GetWagonByPosition(position - 1);
	}

	/// <summary>
	/// Hides or shows the locomotive and every wagon; hidden wagons also drop their load type.
	/// </summary>
	public void HideRecursive(bool hide)
	{
		foreach (MeshBakerLOD lod in GetComponentsInChildren<MeshBakerLOD>())
		{
			lod.enabled = !hide;
		}
		if (firstWagon != null)
		{
			firstWagon.Hide(hide, true);
		}
	}
}

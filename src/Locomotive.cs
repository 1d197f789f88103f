using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The head cart of a train. It plays sound and smoke, halts at stations and despawns the whole
/// train when the track ends.
/// </summary>
public class Locomotive : TrainCart
{
	public Animation wheelAnimation;

	public ParticleSystem smoke;

	/// <summary>
	/// Current Halt Time
	/// </summary>
	public float haltTime;

	/// <summary>
	/// The next halt for the locomotive.
	/// </summary>
	public ZenFulcrum.Track.Track nextHalt;

	/// <summary>
	/// The halt position for the locomotive.
	/// </summary>
	public float nextHaltDistance;

	/// <summary>
	/// The next trainstation for this locomotive
	/// </summary>
	public TrainStation nextStation;

	private float currentHaltTime;

	private float whistleCooldown;

	private TrainStation currentStation;

	private TrainStation cStation;

	/// <summary>
	/// Returns the station whose first or second track is the given track, or null if there is
	/// none.
	/// </summary>
	private TrainStation GetTrainstationByTrack(ZenFulcrum.Track.Track track){
		List<Building> stations = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.TrainStation);
		for (int i = 0; i < stations.Count; i++)
		{
			cStation = (TrainStation)stations[i];
			if (cStation.firstTrack == track || cStation.secondTrack == track)
			{
				return cStation;
			}
		}
		return null;
	}

	/// <summary>
	/// Checks if the train need to halt on its current position.
	/// If a halt is needed a train will be assigned to the current train.
	/// </summary>
	private void CheckHaltPosition()
	{
		// While a halt is pending, the search is skipped, and nextHalt is cleared again only when
		// the halt ends.
		if (nextHalt != null)
		{
			return;
		}
		currentStation = GetTrainstationByTrack(currentTrack);
		ZenFulcrum.Track.Track track = FindNextHalt(currentTrack, currentStation);
		if (track != null)
		{
			nextStation = GetTrainstationByTrack(track);
			nextHalt = track;
			// The stopping distance is taken from whichever of the station's two tracks was
			// chosen.
			nextHaltDistance = ((!(track == nextStation.firstTrack)) ? nextStation.secondTrackDistance : nextStation.firstTrackDistance);
			return;
		}
		nextStation = null;
		nextHalt = null;
	}

	/// <summary>
	/// Finds the next nearest trainstation
	/// </summary>
	/// <param name="cTrack">start track</param>
	/// <param name="cStation">current station</param>
	/// <returns></returns>
	private ZenFulcrum.Track.Track FindNextHalt(ZenFulcrum.Track.Track cTrack, TrainStation cStation)
	{
		// Walks forward track by track and skips unfinished stations and the station the train is
		// on now. It returns null when the track ends before any station is reached.
		List<Building> stations = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.TrainStation);
		while (cTrack != null)
		{
			for (int i = 0; i < stations.Count; i++)
			{
				TrainStation tstation = (TrainStation)stations[i];
				if (tstation.Unfinished)
				{
					continue;
				}
				if (cStation != null && tstation == cStation)
				{
					continue;
				}
				if (cTrack == tstation.firstTrack || cTrack == tstation.secondTrack)
				{
					// Returns the first track if it can be reached from the second track going
					// forward, otherwise the second track. This picks the far end in the direction
					// of travel.
					return (!IsTrackFurtherAway(tstation.secondTrack, tstation.firstTrack)) ? tstation.secondTrack : tstation.firstTrack;
				}
			}
			cTrack = cTrack.NextTrack;
		}
		return null;
	}

	/// <summary>
	/// Checks if the train is on the way to the destination. 
	/// In this case the train need to be moved by default 
	/// because the end of the train will stop first
	/// </summary>
	/// <param name="tStart">T start.</param>
	/// <param name="tFind">T find.</param>
	private bool IsTrackFurtherAway(ZenFulcrum.Track.Track tStart, ZenFulcrum.Track.Track tFind)
	{
		// Reports whether tFind can be reached from tStart by following NextTrack. Only the null
		// check looks at currentTrack.
		bool found = false;
		if (currentTrack == null)
		{
			return false;
		}
		ZenFulcrum.Track.Track nextTrack = tStart.NextTrack;
		while (nextTrack != null)
		{
			if (nextTrack == tFind)
			{
				found = true;
				nextTrack = null;
			}
			else
			{
				nextTrack = nextTrack.NextTrack;
			}
		}
		return found;
	}

	/// <summary>
	/// Update this instance.
	/// If current halt time is reached then start moving again.
	/// </summary>
	protected override void Update()
	{
		// Sounds play only within 60 units of the camera target. Farther away, the driving loop is
		// stopped.
		if(Vector3.Distance(cartTransform.position, CameraController.instance.target.position) <= 60f){
			if(!(this.trainStopped) && !MasterAudio.IsTransformPlayingSoundGroup("train_driving", this.cartTransform))
			{
				MasterAudio.PlaySound3DFollowTransform("train_driving", this.cartTransform, 1.0f, null, 0.0f, null, false, false);
			}

			// After 20 seconds of cooldown there is a 0.1% chance on each frame, so how long a
			// whistle takes to come depends on the frame rate.
			if(this.whistleCooldown >= 20f && UnityEngine.Random.value <= 0.001f)
			{
				MasterAudio.PlaySound3DAtTransformAndForget("train_whistle", this.cartTransform, 1.0f, null, 0.0f, null);
				this.whistleCooldown = 0f;
			}
		}else{
			MasterAudio.StopSoundGroupOfTransform(this.cartTransform, "train_driving");
		}
		this.whistleCooldown += UnityEngine.Time.deltaTime;

		// Reaching the last track despawns the whole train, yet the rest of this frame still runs.
		if (currentTrack.NextTrack == null)
		{
			DespawnTrain();
		}
		// Only the cart with no NextCart runs the halt check. This is the front cart, so the stop
		// happens when the front reaches the halt distance on the halt track.
		if (NextCart == null)
		{
			CheckHaltPosition();
			if (nextHalt != null && nextHalt == currentTrack && !trainStopped && distance >= nextHaltDistance)
			{
				trainStopped = true;
				nextStation.trainHalted = true;
				nextStation.trainUnloaded = false;
			}
		}
		if (trainStopped)
		{
			wheelAnimation.Stop();
			MasterAudio.StopSoundGroupOfTransform(this.cartTransform, "train_driving");
			currentHaltTime += Time.deltaTime;
			// After haltTime seconds the train starts again. nextHalt is cleared so that the next
			// station gets looked up.
			if (currentHaltTime >= haltTime)
			{
				trainStopped = false;
				currentHaltTime = 0f;
				nextHalt = null;
				nextStation.trainHalted = false;
			}
		}
		else
		{
			wheelAnimation.Play();
			if (!smoke.isPlaying)
			{
				smoke.Play();
			}
		}
		base.Update();
	}

	/// <summary>
	/// Despawns the train.
	/// </summary>
	private void DespawnTrain()
	{
		// Walks backwards from this cart through PreviousCart and returns each cart to the
		// "Trains" pool.
		TrainCart trainCart = this;
		while (trainCart != null)
		{
			TrainCart cart = trainCart;
			trainCart = trainCart.PreviousCart;
			PathologicalGames.PoolManager.Pools["Trains"].Despawn(cart.transform);
		}
		MasterAudio.StopSoundGroupOfTransform(this.cartTransform, "train_driving");
	}
}

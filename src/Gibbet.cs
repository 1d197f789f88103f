/*
 * Execution building that takes a human standing at a sheriff station work position, moves them to
 * its second work position, attaches the rope and kills them. Update then plays the drop once,
 * lowers the hall's crime by 0.5, schedules animation resets and sways the body sideways while it
 * hangs. UpdateLoadedGibbet reapplies the rope and door state for a stored human, and despawning
 * stops the rope sound and clears every execution flag.
 */
using UnityEngine;

public class Gibbet : Building {
	/// <summary>
	/// executionInProgress starts the drop in Update, executionDone makes that drop run once, and
	/// executionPlanned is cleared by ResetPlanned and UnsetSling.
	/// </summary>
	public bool
		executionPlanned,
		executionInProgress,
		executionDone;

	public int hungHumanId;
	private Human hungHuman;

	public float ping = 0.1f,
		tping = 2f;

	private float pingPongValue = 0.0003f;

	public Transform openloop, rdyloop, bone1, bone2;

	/// <summary>
	/// The setter keeps hungHumanId equal to the human's EntityId, or 0 when set to null.
	/// </summary>
	public Human HungHuman {
		get {
			return hungHuman;
		}
		set {
			hungHuman = value;
			if (value == null) {
				hungHumanId = 0;
			} else {
				hungHumanId = hungHuman.EntityId;
			}
		}
	}

    /// <summary>
    /// Does nothing when no criminal is found. The body is positioned before SetSling attaches the
    /// rope, and executionInProgress makes the next Update play the drop.
    /// </summary>
    public void HangSomeone()
    {
        Human h = GetCriminal();
        if (h == null)
            return;

        HungHuman = h;
		HungHuman.Hang = true;
		HungHuman.CachedTransform.position = workPositions[1].positionTransform.position;
		HungHuman.CachedTransform.rotation = workPositions[1].positionTransform.rotation;
        SetSling(HungHuman);
        executionInProgress = true;
        HungHuman.CachedAnimator.SetBool("hanging_stay", true);
        HungHuman.UnOccupieWorkPosition();
		HungHuman.SetOutside();
        HungHuman.Die();
    }

	/// <summary>
	/// The first branch runs once per execution because it sets executionDone; the second then
	/// schedules ResetPlanned after 5 seconds, just once thanks to plannedInReset.
	/// </summary>
	public void Update() {
		if (executionInProgress && !executionDone) {
			HungHuman.CachedAnimator.SetBool ("hanging_fall", true);
			buildingAnimations [0].animation.Play (buildingAnimations [0].animationClip);
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget (HungHuman.sex != 0 ? "hanging_f" : "hanging_m", CachedTransform, 1, null);
			Invoke ("ResetHangAnims", 3);
			executionDone = true;
			Hall h = GetHall ();
			if (h != null) {
				h.Crime -= 0.5f;
			}
		} else if (plannedInReset == false && executionDone == true) {
			Invoke ("ResetPlanned", 5);
			plannedInReset = true;
		}




		if (HungHuman != null) {
			if (executionDone == true) {
				StartRopeCracking ();
				Vector3 p = HungHuman.RawCachedTransform.position;
				// PingPong(t * 0.07, 0.1) runs from 0 to 0.1 and back, so after subtracting 0.05
				// the body sways ±0.05 around the work position x; at t = 0.7 the offset is 0.049
				// - 0.05 = -0.001.
				p.x = workPositions [1].positionTransform.position.x + Mathf.PingPong (Time.time * 0.07f, 0.1f) - 0.05f;
				HungHuman.RawCachedTransform.position = p;
			}
		}
	}


	/// <summary>
	/// Records this gibbet's id on the human, swaps the open loop for the ready loop and parents
	/// the rope end to the human's hat bone at a fixed offset, turned 90 degrees about Z.
	/// </summary>
	public void SetSling (Human h) {
		h.gibbetEntityId = EntityId;
		openloop.gameObject.SetActive (false);
		rdyloop.gameObject.SetActive (true);
		bone2.parent = h.hatBone;
		Vector3 pos = new Vector3 (0.002f, 0.386f, -0.035f);
		bone2.localPosition = pos;
		bone2.localRotation = Quaternion.Euler (new Vector3 (0, 0, 90));
	}

	/// <summary>
	/// Returns the rope end to bone1 and clears the human, its id and the planned and done flags;
	/// OnDespawned clears executionInProgress itself.
	/// </summary>
	public void UnsetSling () {
		openloop.gameObject.SetActive (true);
		rdyloop.gameObject.SetActive (false);
		bone2.parent = this.bone1.transform;
		Vector3 pos = new Vector3 (-16f, 0.12f, 0.26f);
		bone2.localPosition = pos;
		bone2.localRotation = Quaternion.identity;
		HungHuman = null;
		hungHumanId = 0;
		executionPlanned = false;
		executionDone = false;
	}

	/// <summary>
	/// A matching animation entry is needed for each branch; when several match, the last one is
	/// played.
	/// </summary>
	public void UpdateLoadedGibbet () {
		// No body ready for hanging and execution
		if (hungHuman == null) {
			Animation doorAnimation = null;
			for (int i = 0; i < buildingAnimations.Length; i++) {
				if (buildingAnimations [i].animationClip.Equals ("gibbet__door_up"))
					doorAnimation = buildingAnimations [i].animation;
			}
			doorAnimation.Play ("gibbet__door_up");

		} else {
			// Set the old body to hang
			SetSling (hungHuman);
			StartRopeCracking ();
			Animation doorAnimation = null;
			for (int i = 0; i < buildingAnimations.Length; i++) {
				if (buildingAnimations [i].animationClip.Equals ("gibbet__door_fall"))
					doorAnimation = buildingAnimations [i].animation;
			}
			doorAnimation.Play ("gibbet__door_fall");
			Invoke ("ResetHangAnims", 3);
		}

	}

    /// <summary>
    /// Scans sheriff stations linked to the same main building, stations first and then work
    /// positions, returning the first occupant that is a Human, not already hanging and within 1
    /// unit of its position; one standing 1.2 units away is skipped.
    /// </summary>
    public Human GetCriminal()
    {
		System.Collections.Generic.List<Building> sheriffStations = GameBuildings.gb.ByEntityType(EntityType.Sheriff, linkedMainBuildingEntityId, false);
			for (int j = 0; j < sheriffStations.Count; j++) {
				for (int i = 0; i < sheriffStations [j].workPositions.Length; i++) {
					if (sheriffStations [j].workPositions [i].OccupiedWithEntity && Vector3.Distance (sheriffStations [j].workPositions [i].occupiedBy.CachedTransform.position, sheriffStations [j].workPositions [i].positionTransform.position) <= 1f && sheriffStations [j].workPositions [i].occupiedBy is Human && ((Human)sheriffStations [j].workPositions [i].occupiedBy).Hang == false) {
						return (Human)sheriffStations [j].workPositions [i].occupiedBy;
					}
				}
			}
		return null;
    }

	bool ropeCrackingSoundPlaying = false;

	/// <summary>
	/// The flag stops the sound from restarting on every Update; only OnDespawned clears it.
	/// </summary>
	private void StartRopeCracking() {
		if (ropeCrackingSoundPlaying == false) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget ("ropecracking", RawCachedTransform, 1, null);
			ropeCrackingSoundPlaying = true;
		}
	}

	/// <summary>
	/// Flags are cleared before UnsetSling, and base.OnDespawned runs last.
	/// </summary>
	override protected void OnDespawned() {
		if (ropeCrackingSoundPlaying == true) {
			DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform (this.RawCachedTransform, "ropecracking");
			ropeCrackingSoundPlaying = false;
		}

		executionDone = false;
		executionInProgress = false;
		executionPlanned = false;
		hungHuman = null;
		UnsetSling ();
		base.OnDespawned();
	}



	/// <summary>
	/// Invoked 3 seconds after the drop; the null check covers a human cleared in the meantime.
	/// </summary>
	private void ResetHangAnims()
	{
		if (HungHuman == null) return;
		HungHuman.CachedAnimator.SetBool("hanging_fall", false);
	}

	bool plannedInReset = false;

	/// <summary>
	/// Clearing plannedInReset lets a later execution schedule its own reset.
	/// </summary>
	private void ResetPlanned()
	{
		pingPongForward = false;
		pingPong = 0f;
		executionPlanned = false;
		plannedInReset = false;
	}

	float pingPong = 0f;
	bool pingPongForward = false;
}

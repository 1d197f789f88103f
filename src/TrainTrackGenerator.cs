/*
 * Lays out a chain of Track pieces across a terrain, starting at a random point on the terrain's
 * left or right edge and facing inward, then extending it by one piece per recursive Generate call
 * until a piece ends outside the terrain. Each step either bends the newest piece by 45 degrees,
 * keeping the net turn within plus or minus 90, or appends a straight piece; the turn threshold
 * rises after each turn and decays back to maxTurnChance. Stretches over low ground are cut off
 * and spanned by a longer bridge piece. FirstTrack followed by trackList forms the whole chain in
 * order, which the static export methods read and LoadTrack rebuilds, all through the single
 * instance set in Awake.
 */
using System;
using System.Collections.Generic;
using ZenFulcrum.Track;
using UnityEngine;

public class TrainTrackGenerator : MonoBehaviour {

	public Transform tracksRoot;

	/// <summary>
	/// Holds every piece made by AddTrack in build order; the first piece, made by CreateTrack, is
	/// kept only in FirstTrack, so the exporters put it at index 0.
	/// </summary>
	public static List<Track> trackList = new List<Track>();

	public Mesh railMesh;
	public Mesh tieMesh;

	public Mesh bridgeRailMesh;
	public Mesh bridgeTieMesh;

	public Material meshMaterial;
	public Material bridgeMeshMaterial;

	public Terrain terrain;
	/// <summary>
	/// Newest piece of the chain; Bend and AddTrack work on it, and null means no chain has been
	/// started.
	/// </summary>
	Track lastTrackPiece = null;

	public float maxTurnChance = 0.7f;

	/// <summary>
	/// Absolute Euler rotation given to the end of the piece being bent; it starts at 90 or 270 on
	/// y and moves in 45 degree steps.
	/// </summary>
	Vector3 bend;
	/// <summary>
	/// Local end offset for new pieces, whose z is the piece length; Generate resets it to 10 every
	/// step, and uLonger adds 50 for bridges.
	/// </summary>
	Vector3 shim = new Vector3(0, 0, 10);

	int trackCounter = 0;
	int count = 0;
	int startTries = 0;

	/// <summary>
	/// A turn happens only when a random value in [0,1] exceeds this, so a higher value means fewer
	/// turns.
	/// </summary>
	float turnChance;

	private Vector3 maxTerrainSize;

	/// <summary>
	/// Describes a relative change to bend or shim; HandleChangeSelection leaves NaN components
	/// untouched.
	/// </summary>
	public class ToggleElement {
		public Action action;
		public Vector3 shim = new Vector3((float)Double.NaN, (float)Double.NaN, (float)Double.NaN);
		public Vector3 bend = new Vector3((float)Double.NaN, (float)Double.NaN, (float)Double.NaN);
	}

	/// <summary>
	/// A negative y turns the bend by -45 degrees, e.g. from 90 to 45.
	/// </summary>
	ToggleElement leftTurn = new ToggleElement() {
		bend = new Vector3((float)Double.NaN, -1, (float)Double.NaN)
	};

	ToggleElement rightTurn = new ToggleElement() {
		bend = new Vector3((float)Double.NaN, 1, (float)Double.NaN)
	};

	ToggleElement longer = new ToggleElement() {
		shim = new Vector3((float)Double.NaN, (float)Double.NaN, 1)
	};

	ToggleElement uLonger = new ToggleElement() {
		shim = new Vector3((float)Double.NaN, (float)Double.NaN, 50)
	};

	/// <summary>
	/// Net turn since the start, +45 per left and -45 per right, kept within [-90, 90] of the
	/// starting heading.
	/// </summary>
	float rotation = 0;

	static TrainTrackGenerator instance;

	void Awake() {
		instance = this;
	}

	void Start () {
		turnChance = maxTurnChance;
	}

	/// <summary>
	/// Returns one flag per piece, FirstTrack first and then trackList order, true when the piece
	/// uses the bridge rail mesh; the order matches both transform exporters, so the three arrays
	/// can go to LoadTrack together.
	/// </summary>
	public static bool[] GetBridgeInformations() {
		List<bool> bridgeInfos = new List<bool>();
		bridgeInfos.Add(((FirstTrack.railMesh == instance.bridgeRailMesh) ? true : false));
		for(int i = 0; i < trackList.Count; i++) {
			bridgeInfos.Add(((trackList[i].railMesh == instance.bridgeRailMesh) ? true : false));
		}
		return bridgeInfos.ToArray();
	}

	public static SimpleTransform[] GetStartTrackTransforms() {
		List<SimpleTransform> transforms = new List<SimpleTransform>();
		transforms.Add(FirstTrack.TrackAbsoluteStart);
		for(int i = 0; i < trackList.Count; i++) {
			transforms.Add(trackList[i].TrackAbsoluteStart);
		}
		return transforms.ToArray();
	}

	public static SimpleTransform[] GetEndTrackTransforms() {
		List<SimpleTransform> transforms = new List<SimpleTransform>();
		transforms.Add(FirstTrack.TrackAbsoluteEnd);
		for(int i = 0; i < trackList.Count; i++) {
			transforms.Add(trackList[i].TrackAbsoluteEnd);
		}
		return transforms.ToArray();
	}

	/// <summary>
	/// Rebuilds a chain from three parallel arrays indexed alike, as the exporters produce them.
	/// The first entry makes a fresh piece only while no piece exists; each later entry is appended
	/// with AddTrack, and the saved start and end poses then replace the shape AddTrack gave it.
	/// </summary>
	public static void LoadTrack(SimpleTransform[] sTransforms, SimpleTransform[] eTransforms, bool[] bridgeInfos) {
		for(int i = 0; i < sTransforms.Length; i++) {
			if(instance.lastTrackPiece == null) {
				instance.lastTrackPiece = instance.CreateTrack(sTransforms[i]);
				instance.lastTrackPiece.TrackAbsoluteStart = sTransforms[i];
				instance.lastTrackPiece.TrackAbsoluteEnd = eTransforms[i];
				FirstTrack = instance.lastTrackPiece;
				if(bridgeInfos[i]) {
					instance.TurnIntoBridge(FirstTrack);
				}
			} else {
				Track track = instance.AddTrack();
				track.TrackAbsoluteStart = sTransforms[i];
				track.TrackAbsoluteEnd = eTransforms[i];
				if(bridgeInfos[i]) {
					instance.TurnIntoBridge(track);
				}
			}
		}
	}

	void Generate() {
		if(lastTrackPiece == null) {
			// Far corner of the terrain in world space; TrackOutOfBounds compares piece ends
			// against it.
			maxTerrainSize = terrain.transform.position + terrain.terrainData.size;
			float xVal = UnityEngine.Random.Range(terrain.transform.position.x, maxTerrainSize.x);
			Vector3 trackRootPos = tracksRoot.transform.position;
			randomPosition = new Vector3(xVal, trackRootPos.y, UnityEngine.Random.Range(terrain.transform.position.z, maxTerrainSize.z));
			randomRot = Quaternion.identity;
			// The start snaps to the nearer x edge: a random x left of the middle moves to the
			// left edge facing +x (yaw 90), otherwise to the right edge facing -x (yaw 270).
			if(randomPosition.x < terrain.transform.position.x + terrain.terrainData.size.x / 2) {
				randomPosition.x = terrain.transform.position.x;
				bend = new Vector3(0, 90, 0);
				randomRot = Quaternion.Euler(bend);
			} else {
				randomPosition.x = maxTerrainSize.x;
				bend = new Vector3(0, 270, 0);
				randomRot = Quaternion.Euler(bend);
			}

			// Tries a new random start while the sampled height is at or below 9.98, treated here
			// as water; after 100 tries the track starts where the last one fell and bridges out.
			if(terrain.SampleHeight(randomPosition) <= 9.98f && startTries++ < 100) {
				Generate();
				return;
			}
		}

		shim = new Vector3(0, 0, 10);

		float randomChance = UnityEngine.Random.value;

		// Turns are skipped right after a bridge, so the piece following a bridge goes straight.
		if(randomChance > turnChance && !LastTrackIsBridge()) {
			// A left turn needs a coin flip and room below +90; otherwise a right turn is tried if
			// there is room above -90, and when neither holds the step still builds without
			// bending.
			if(UnityEngine.Random.value > 0.5f && rotation < 90) {
				// HandleChangeSelection bends the current last piece before Build appends the next
				// one; on the very first step there is no piece yet, so only the bend value
				// changes.
				HandleChangeSelection(leftTurn);
				rotation += 45;
			} else if(rotation > -90) {
				HandleChangeSelection(rightTurn);
				rotation -= 45;
			}
			if(lastTrackPiece == null) {
				lastTrackPiece = CreateTrack(new SimpleTransform(randomPosition, randomRot));
				FirstTrack = lastTrackPiece;
			} else {
				Build();
			}

			// Raising the threshold makes another turn less likely right after this one.
			turnChance += 0.1f;
		} else {
			if(lastTrackPiece == null) {
				lastTrackPiece = CreateTrack(new SimpleTransform(randomPosition, randomRot));
				FirstTrack = lastTrackPiece;
			} else {
				Build();
			}

			// Each straight step lowers it by 0.01 but never below maxTurnChance; e.g. after two
			// turns 0.9 returns to 0.7 after 20 straight steps.
			turnChance -= 0.01f;
			if(turnChance < maxTurnChance) {
				turnChance = maxTurnChance;
			}
		}

		// This is the only exit of the recursion: the piece leaving the terrain is removed after
		// its predecessor has been stretched to the edge.
		if(TrackOutOfBounds(lastTrackPiece)) {
			FixTrackOutOfBounds(lastTrackPiece);
			Unbuild();
			return;
		}

		#region BridgesGen
		// Samples the piece's curve every 0.01 in world space and takes the first point lower than
		// 9.9 as where water starts; Vector3.zero means none was found.
		Vector3 shouldBeBridge = Vector3.zero;
		for(float f = 0; f < 1; f += 0.01f) {
			Vector3 trackPos = (lastTrackPiece.transform * lastTrackPiece.Curve.GetPointAt(f)).position;
			if(terrain.SampleHeight(trackPos) < 9.9f) {
				shouldBeBridge = trackPos;
				break;
			}
		}
		if(shouldBeBridge != Vector3.zero) {
			// The current piece is cut short at the water's edge, and BuildBridge appends a bridge
			// piece there that is lengthened by 50.
			lastTrackPiece.TrackAbsoluteEnd = new SimpleTransform(shouldBeBridge, lastTrackPiece.TrackAbsoluteEnd.rotation);
			BuildBridge();
			Vector3 shouldBeGround = Vector3.zero;
			// The bridge is scanned twice as finely for the first point above 9.95, where it is
			// cut to land on ground.
			for(float f = 0; f < 1; f += 0.005f) {
				Vector3 trackPos = (lastTrackPiece.transform * lastTrackPiece.Curve.GetPointAt(f)).position;
				if(terrain.SampleHeight(trackPos) > 9.95f) {
					shouldBeGround = trackPos;
					break;
				}
			}
			if(shouldBeGround != Vector3.zero) {
				lastTrackPiece.TrackAbsoluteEnd = new SimpleTransform(shouldBeGround, lastTrackPiece.TrackAbsoluteEnd.rotation);
			} else {
				Debug.LogWarning("Train Track Gen: NO END OF WATER FOUND? (" + lastTrackPiece.name + "). Unbuild last track piece");
				// When the bridge never reaches ground it is removed, and a threshold of 0 sends
				// the next step into the turn branch almost surely.
				Unbuild();
				turnChance = 0;
			}
		}
		#endregion

		count++;
		Generate();
	}

	/// <summary>
	/// True when the piece's end leaves the terrain's x-z rectangle; height is ignored, and
	/// maxTerrainSize must already have been set by Generate.
	/// </summary>
	bool TrackOutOfBounds(Track track) {
		Vector3 posEnd = track.TrackAbsoluteEnd.position;

		if(posEnd.x < terrain.transform.position.x) {
			return true;
		}
		if(posEnd.z < terrain.transform.position.z) {
			return true;
		}
		if(posEnd.x > maxTerrainSize.x) {
			return true;
		}
		if(posEnd.z > maxTerrainSize.z) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves the outside end back onto the first crossed edge, checked in the order min x, min z,
	/// max x, max z, and gives that pose to the previous piece, which Unbuild then leaves as the
	/// last one. Example: terrain starting at x 0 and an end at x -3 give an offset of 3, so the
	/// previous piece ends at x 0 with yaw 270, facing out of the terrain.
	/// </summary>
	void FixTrackOutOfBounds(Track track) {
		Vector3 posEnd = track.TrackAbsoluteEnd.position;
		if(posEnd.x < terrain.transform.position.x) {
			Vector3 shimulate = new Vector3(terrain.transform.position.x - track.TrackAbsoluteEnd.position.x, 0, 0);
			track.PrevTrack.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position + shimulate, Quaternion.Euler(new Vector3(0, 270, 0)));
		} else if(posEnd.z < terrain.transform.position.z) {
			Vector3 shimulate = new Vector3(0, 0, terrain.transform.position.z - track.TrackAbsoluteEnd.position.z);
			track.PrevTrack.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position + shimulate, Quaternion.Euler(new Vector3(0, 180, 0)));
		} else if(posEnd.x > maxTerrainSize.x) {
			Vector3 shimulate = new Vector3((track.TrackAbsoluteEnd.position.x - maxTerrainSize.x), 0, 0);
			track.PrevTrack.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position - shimulate, Quaternion.Euler(new Vector3(0, 90, 0)));
		} else if(posEnd.z > maxTerrainSize.z) {
			Vector3 shimulate = new Vector3(0, 0, (track.TrackAbsoluteEnd.position.z - maxTerrainSize.z));
			track.PrevTrack.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position - shimulate, Quaternion.Euler(new Vector3(0, 0, 0)));
		}
	}

	/// <summary>
	/// Appends a bridge piece of local length 1 with the bridge meshes and material, then lengthens
	/// shim.z by 50 and bends the new piece through HandleChangeSelection.
	/// </summary>
	void BuildBridge() {
		Track track = AddTrack();
		track.TrackEnd = new SimpleTransform(new Vector3(0, 0, 1), new Quaternion());
		track.railMesh = bridgeRailMesh;
		track.tieMesh = bridgeTieMesh;
		MeshRenderer mr = track.GetComponent<MeshRenderer>();
		mr.material = bridgeMeshMaterial;

		HandleChangeSelection(uLonger);
	}

	/// <summary>
	/// Bridge pieces are told apart only by their rail mesh.
	/// </summary>
	bool LastTrackIsBridge() {
		if(lastTrackPiece == null) {
			return false;
		}
		if(lastTrackPiece.railMesh == bridgeRailMesh) {
			return true;
		}
		return false;
	}

	public void TurnIntoBridge(Track track) {
		track.railMesh = bridgeRailMesh;
		track.tieMesh = bridgeTieMesh;
		MeshRenderer mr = track.GetComponent<MeshRenderer>();
		mr.material = bridgeMeshMaterial;
	}

	void Build() {
		Track track = AddTrack();
		track.TrackEnd = new SimpleTransform(new Vector3(0, 0, shim.z), new Quaternion());
		track.railMesh = railMesh;
		track.tieMesh = tieMesh;
		MeshRenderer mr = track.GetComponent<MeshRenderer>();
		mr.material = meshMaterial;
	}

	/// <summary>
	/// Makes a piece from scratch, parented to tracksRoot on layer 13, with a mesh filter,
	/// renderer, Track and a convex MeshCollider; its local end is the current shim, and Update
	/// runs right after these settings.
	/// </summary>
	Track CreateTrack(SimpleTransform sTransform) {
		trackCounter++;
		GameObject trackObj = new GameObject("Track" + trackCounter.ToString());
		trackObj.layer = 13;
		trackObj.transform.parent = tracksRoot;
		trackObj.transform.position = sTransform.position;
		trackObj.transform.rotation = sTransform.rotation;
		trackObj.AddComponent<MeshFilter>();
		trackObj.AddComponent<MeshRenderer>();
		trackObj.AddComponent<Track>();
		MeshCollider mc = trackObj.AddComponent<MeshCollider>();
		mc.convex = true;
		trackObj.GetComponent<MeshFilter>().hideFlags = HideFlags.NotEditable;

		Track trackObjTrack = trackObj.GetComponent<Track>();
		trackObjTrack.railMesh = railMesh;
		trackObjTrack.tieMesh = tieMesh;
		trackObjTrack.curveStartStrength = 1;
		trackObjTrack.curveEndStrength = 1;
		trackObjTrack.TrackEnd = new SimpleTransform(shim, Quaternion.identity);
		trackObjTrack.Update();

		MeshRenderer mr = trackObj.GetComponent<MeshRenderer>();
		mr.material = meshMaterial;
		return trackObjTrack;
	}

	/// <summary>
	/// Appends a clone of the last piece placed at that piece's absolute end, links the two both
	/// ways, resets meshes to the ground ones and the local end to the current shim, then makes it
	/// the new last piece and records it in trackList; Build and BuildBridge change its end and
	/// meshes afterwards.
	/// </summary>
	Track AddTrack() {
		Track origTrack = lastTrackPiece;
		SimpleTransform sTransform = origTrack.TrackAbsoluteEnd;
		trackCounter++;
		Track track = Instantiate(origTrack, sTransform.position, sTransform.rotation);
		track.railMesh = railMesh;
		track.tieMesh = tieMesh;
		track.GetComponent<MeshRenderer>().material = meshMaterial;
		track.gameObject.layer = 13;
		track.PrevTrack = origTrack;
		origTrack.NextTrack = track;
		track.transform.parent = origTrack.transform.parent;
		track.transform.localScale = origTrack.transform.localScale;
		track.name = "Track" + trackCounter.ToString();
		track.curveStartStrength = 1;
		track.curveEndStrength = 1;
		track.TrackEnd = new SimpleTransform(shim, Quaternion.identity);
		track.Update();
		track.Dirty = true;
		lastTrackPiece = track;

		trackList.Add(lastTrackPiece);
		return track;
	}

	/// <summary>
	/// Removes the last piece from trackList and from its neighbours' links, steps lastTrackPiece
	/// back to the predecessor and destroys the object at once instead of at frame end, since
	/// generation keeps running in the same call.
	/// </summary>
	void Unbuild() {
		Track toDestroy = lastTrackPiece;
		trackList.Remove(toDestroy);
		if(toDestroy.PrevTrack) {
			toDestroy.PrevTrack.NextTrack = null;
		}
		if(toDestroy.NextTrack) {
			toDestroy.NextTrack.PrevTrack = null;
		}
		lastTrackPiece = toDestroy.PrevTrack;
		DestroyImmediate(toDestroy.gameObject);
	}

	void HandleChangeSelection(ToggleElement el) {
		// Adds add steps of snap to the value and rounds to a multiple of snap, while a NaN add
		// leaves it as is. Example: bend.y 90 with add -1 and snap 45 gives 45; shim.z 10 with add
		// 50 and snap 1 gives 60.
		Func<float, float, float, float> xe = (current, add, snap) => {
			if(!float.IsNaN(add)) {
				current = Mathf.Round((current + add * snap) / snap) * snap;
			}
			return current;
		};
		bend.x = xe(bend.x, el.bend.x * 1, 45);
		bend.y = xe(bend.y, el.bend.y, 45);
		bend.z = xe(bend.z, el.bend.z * 1, 45);

		shim.x = xe(shim.x, el.shim.x, 1);
		shim.y = xe(shim.y, el.shim.y, 1);
		shim.z = xe(shim.z, el.shim.z, 1);
		// Keeps pieces at least 0.5 long.
		if(shim.z < 0.5f) {
			shim.z = 0.5f;
		}
		Bend();
	}

	void Bend() {
		if(!lastTrackPiece)
			return;

		Quaternion q = Quaternion.Euler(bend);

		// The new end lies at the start plus the midpoint of the shim rotated by the start's
		// rotation and by the new bend, so after a 45 degree turn it sits halfway between going
		// straight and going fully in the new direction, while facing the new bend.
		Vector3 ePos = Vector3.Lerp(lastTrackPiece.TrackAbsoluteStart.rotation * shim, (q * shim), 0.5f) + lastTrackPiece.TrackAbsoluteStart.position;
		lastTrackPiece.TrackAbsoluteEnd = new SimpleTransform(ePos, q);
		lastTrackPiece.Update();
		// A following piece's start is moved along so the chain stays joined.
		if(lastTrackPiece.NextTrack) {
			lastTrackPiece.NextTrack.TrackAbsoluteStart = lastTrackPiece.TrackAbsoluteEnd;
			lastTrackPiece.NextTrack.Update();
		}
	}

	public static void ResetTracks() {
		// GetComponentsInChildren includes tracksRoot itself, hence the check below; Destroy is
		// deferred to frame end, but all references to the old chain are cleared, so a following
		// Generate starts a new chain.
		Transform[] tracks = instance.tracksRoot.GetComponentsInChildren<Transform>();
		for(int i = 0; i < tracks.Length; i++) {
			if(tracks[i] != instance.tracksRoot) {
				Destroy(tracks[i].gameObject);
			}
		}
		instance.lastTrackPiece = null;
		FirstTrack = null;
		instance.turnChance = instance.maxTurnChance;
		instance.rotation = 0;
		instance.count = 0;
		instance.shim = new Vector3(0, 0, 10);
		instance.bend = Vector3.zero;
		instance.trackCounter = 0;
		instance.startTries = 0;
		trackList.Clear();
	}

	public static Track FirstTrack;
	/// <summary>
	/// Clears the current chain and state, then generates a new chain in the same call.
	/// </summary>
	public static void GenerateTrack() {
		ResetTracks();
		instance.Generate();
	}
	/// <summary>
	/// Start pose picked by the first Generate call and used for the first piece.
	/// </summary>
	static Vector3 randomPosition;
	static Quaternion randomRot;
}

/*
 * Placement ghost for a station that has to sit over two tracks. Each frame it casts two rays
 * along its negative forward axis from mirrored offsets, against layer mask 8192, and stores the
 * track hit by each ray with the curve fraction at the hit point. Building is allowed only when
 * both tracks were found, and starting the build copies both tracks and fractions onto the new
 * station.
 */
using UnityEngine;
using ZenFulcrum.Track;
using GameUtils;

public class GhostTrainStation : GhostBuilding
{
	public Vector3 rayOffset;
	public float rayLength;

	public ZenFulcrum.Track.Track firstTrack;
	public float firstDistance;

	public ZenFulcrum.Track.Track secondTrack;
	public float secondDistance;

	RaycastHit hit;
	

	/// <summary>
	/// Adds two requirements to the base check: both rays from the last Update must have hit a
	/// track.
	/// </summary>
	protected override bool CanBuild() {
		if (!base.CanBuild())
			return false;
		
		if (secondTrack == null)
			return false;

		if ( firstTrack == null )
			return false;
		
		return true;
	}
	
	protected virtual bool CanStart_Build () {
		if (!CanBuild ()) {
			return false;
		}
		return true;
	}

	protected override void Update()
	{
		base.Update ();

		// The tint is chosen before the fields are cleared and cast again below, so it reflects
		// the tracks found in the previous frame.
		if ( CanBuild() ) 		{
			ToGrantColors();
		} 
		else 		{
			ToDenyColors();
		}
		
		firstTrack = null;
		secondTrack = null;
		firstDistance = 0;
		secondDistance = 0;
		

		
		if (Physics.Raycast(transform.position + transform.rotation * rayOffset, -transform.forward * rayLength, out hit, rayLength, 8192)) {
			ZenFulcrum.Track.Track track = hit.transform.GetComponent<ZenFulcrum.Track.Track>();
			if (track != null) {
				firstTrack = track;	
				firstDistance = track.Curve.GetFraction(track.transform.InverseTransformPoint(hit.point));	

			} 						
		} 
		// Negates x and z to mirror the offset through the ghost's vertical axis, e.g. (1, 0, 2)
		// becomes (-1, 0, -2), so the second ray starts on the opposite side.
		Vector3 rayOffsetB = new Vector3(rayOffset.x * -1, rayOffset.y, rayOffset.z * -1);
		if (Physics.Raycast(transform.position + transform.rotation * rayOffsetB, -transform.forward * rayLength, out hit, rayLength, 8192)) {
			ZenFulcrum.Track.Track track = hit.transform.GetComponent<ZenFulcrum.Track.Track>();

			if (track != null) {
				secondTrack = track;		
				secondDistance = track.Curve.GetFraction(track.transform.InverseTransformPoint(hit.point));
			}
			
		} 
	}

	public override void OnStartBuild (Building newBuilding) {
		base.OnStartBuild (newBuilding);
		
		// The cast requires that newBuilding is a TrainStation; any other type throws here.
		TrainStation trainStation = (TrainStation)newBuilding;
		
		trainStation.firstTrack = firstTrack;
		trainStation.firstTrackDistance = firstDistance;
		trainStation.secondTrack = secondTrack;
		trainStation.secondTrackDistance = secondDistance;
	}
}

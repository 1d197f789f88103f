/*
 * Moves a fishing line end point (pose) along a curve-timed path: ThrowOut casts it from a fixed
 * spot under its parent to a world target, and PullIn draws it back to the pole tip. The two modes
 * share one set of timing fields (start time, origin, speed, end threshold), and Update advances
 * whichever flag is set. While throwOut is set, the pull-in branch does not run. The fish object
 * is shown when a pull-in starts, and a sound plays when a cast lands.
 */
using UnityEngine;

public class FishingPole : MonoBehaviour {
	public AnimationCurve curve;
	public AnimationCurve pullCurve;
	public Transform pose;
	public Transform poleTop;
	public GameObject fish;
	public float speed;

	private Vector3 fromPosition;
	private Vector3 toPosition;
	private bool pullIn;
	private bool throwOut;
	private float startTime;
	private float journeyLength;
	private float overTime;

	void Start() {
	}
	
	void Update() {
		// The cast takes precedence; a pull-in requested mid-cast waits until the cast flag
		// clears.
		if (throwOut) {
			float time = Time.time;
			float distCovered = (time - startTime);
			// The elapsed seconds are divided by the time of the curve's last key, so the curve is
			// sampled as if it spans the whole motion. Past that point Unity's Evaluate applies
			// the curve's wrap mode.
			float curveFactor = curve.Evaluate(distCovered / curve.keys[curve.length - 1].time);
			float newSpeed = speed + curveFactor;
			// The curve value is added to the base speed, so the effective speed changes over the
			// motion. For example, speed 2, curve value 0.5 and 1 s elapsed give a distance of
			// 2.5, which is 0.25 of a 10-unit cast.
			distCovered = (time - startTime) * newSpeed;
			float fracJourney = distCovered / journeyLength;
			pose.position = Vector3.Lerp(fromPosition, toPosition, fracJourney);

			// The end test compares the path fraction with the maxTime value passed to ThrowOut.
			// Vector3.Lerp clamps the fraction at 1, so a threshold above 1 keeps the pose parked
			// on the target until the fraction gets there.
			if (fracJourney >= overTime) {
				throwOut = false;
				pose.position = toPosition;
				DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("fisher3", pose.position);
			}
		} else if (pullIn) {
			float time = Time.time;
			float distCovered = (time - startTime);
			float curveFactor = pullCurve.Evaluate(distCovered / pullCurve.keys[pullCurve.length - 1].time);
			float newSpeed = speed + curveFactor;
			distCovered = (time - startTime) * newSpeed;
			// The distance is measured to poleTop's current position on every frame, so the
			// pull-in follows the pole tip if it moves.
			float fracJourney = distCovered / Vector3.Distance(fromPosition, poleTop.position);
			
			pose.position = Vector3.Lerp(fromPosition, poleTop.position, fracJourney);

			if (fracJourney >= overTime) {
				pullIn = false;
				pose.position = poleTop.position;
			}
		}
	}

	public void ThrowOut(Vector3 posi, float maxTime) {
		overTime = maxTime;
		throwOut = true;
		toPosition = posi;

		// The pose is reset to a fixed local offset and tilt first, so every cast starts from the
		// same place relative to the pole, whatever a previous pull-in left behind.
		pose.localPosition = new Vector3(-.108f, -.011f, 0f);
		pose.localRotation = Quaternion.Euler(new Vector3(20f, 0f, 90f));
		// The origin must be read after the reset above; reading it earlier would start the lerp
		// from the old position.
		fromPosition = pose.position;
		startTime = Time.time;
		journeyLength = Vector3.Distance(fromPosition, toPosition);
	}

	public void PullIn(float maxTime) {
		overTime = maxTime;
		pullIn = true;
		fromPosition = pose.position;

		// Rotation is cleared, but position is left where the cast ended, which becomes the start
		// of the pull-in path.
		pose.localRotation = Quaternion.identity;
		
		startTime = Time.time;
		fish.SetActive(true);
	}

	public void SetFish(bool value) {
		fish.SetActive(value);
	}
}

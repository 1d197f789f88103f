/*
 * Singleton component that defines the visibility circle, 10 units above its transform with a
 * given radius, and drives ClusterManager2. It registers at Start. Every third frame it picks a
 * LOD index from the camera distance and rechecks visibility when the circle has moved.
 */
using UnityEngine;

public class ClusterCamera : MonoBehaviour
{
	public ClusterCell2 currentCluster;
	[HideInInspector]
	public Transform CachedTransform;
	private Camera mainCamera;
	public float radius = 50;
	private Vector3 circleOffset = new Vector3(0, 10, 0);

	public int lodIdx = 0;

	public Vector3 CirclePosition {
		get {
			if(CachedTransform == null) {
				return Vector3.zero;
			}
			return CachedTransform.position + circleOffset;
		}
	}

	void Awake() {
		Instance = this;
		CachedTransform = transform;
		mainCamera = Camera.main;

	}

	void Start() {
		ClusterManager2.Instance.RegisterCamera(this);
	}

	private Vector3 lastPosition;

	/// <summary>
	/// Clearing the last position makes the next Update recheck visibility, unless the circle sits
	/// exactly at the origin.
	/// </summary>
	public static void Reset() {
		Instance.lastPosition = Vector3.zero;
	}

	private static int frame = 0;


	/// <summary>
	/// int.MaxValue fails the frame &lt; 2 test, so the next Update runs its checks at once.
	/// </summary>
	public static void ResetCheck()
	{
		frame = int.MaxValue;
	}
	public static void CheckVisibility()
	{
		ClusterManager2.Instance.CheckVisibility(Instance.CirclePosition, Instance.radius);
	}

	void Update() {
		// The counter runs 0, 1, 2 and the work runs at 2, so checks happen on one frame in three.
		if(frame < 2) {
			frame++;
			return;
		}
		frame = 0;

		// Distance above 80 gives LOD 2, above 64 gives LOD 1, otherwise LOD 0. For example, 70
		// gives 1.
		int newLod = 0;
			 if(CameraController.instance.distance > 80) {
			newLod = 2;
		}
		else if(CameraController.instance.distance > 64) {
			newLod = 1;
		}
		else {
			newLod = 0;
		}
		if(newLod != lodIdx) {
			lodIdx = newLod;
			ClusterManager2.currentLodIdx = lodIdx;
			ClusterManager2.Instance.CheckLod(lodIdx);
		}

		if(lastPosition != CirclePosition) {
			ClusterManager2.Instance.CheckVisibility(CirclePosition, radius);
		}
		lastPosition = CirclePosition;
	}

	public static ClusterCamera Instance;

}

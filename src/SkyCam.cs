/// <summary>
/// Exposes the camera of the last SkyCam to run Awake through a static property, or null before
/// then.
/// </summary>
public class SkyCam : UnityEngine.MonoBehaviour
{
	public static UnityEngine.Camera SkyCamera
	{
		get
		{
			if (Instance == null)
			{
				return null;
			}
			return Instance.cam;
		}
	}

	private void Awake()
	{
		this.cam = base.GetComponent<UnityEngine.Camera>();
		Instance = this;
	}

	private UnityEngine.Camera cam;
	private static SkyCam Instance;
}

using UnityEngine;

/// <summary>
/// Shows lightning strikes: a bolt from lightningPrefab at the struck point, removed again after
/// lightningTime seconds. The weather strikes random points in view; struck humans and buildings
/// strike their own position.
/// </summary>
public class LightningController : MonoBehaviour
{
	public GameObject lightningPrefab;

	public float lightningTime = 1f;

	public static LightningController Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Without a prefab nothing is shown.
	/// </summary>
	public void CreateLightning(Vector3 position)
	{
		if (lightningPrefab == null)
		{
			return;
		}
		GameObject bolt = Instantiate(lightningPrefab, position, Quaternion.identity);
		Destroy(bolt, lightningTime);
	}
}

/// <summary>
/// Counts time from each enable and despawns itself into the "Gui" pool after more than three
/// seconds.
/// </summary>
public class TargetCircle : UnityEngine.MonoBehaviour
{
	private void OnEnable()
	{
		this.timer = 0f;
	}

	private void Update()
	{
		this.timer += UnityEngine.Time.deltaTime;
		if (this.timer > 3f)
		{
			PathologicalGames.PoolManager.Pools["Gui"].Despawn(base.transform, string.Empty, true, true);
		}
	}

	private float timer;
}

/*
 * Pooled blood decal: Decompose starts a once-per-second fade of the "_TintColor" alpha until it
 * reaches zero and the object despawns to the "Objects" pool, while OnSpawned restores the Awake
 * color and registers it in GameManager.bloodSpawns.
 */
using UnityEngine;
using PathologicalGames;

public class Blood : MonoBehaviour
{
	private Transform CachedTransform;
	private Renderer bloodRenderer;
	private Color originalBloodColor;

	void Awake()
	{
		CachedTransform = transform;
		bloodRenderer = GetComponent<Renderer>();
		originalBloodColor = bloodRenderer.material.GetColor("_TintColor");
	}

	public void Decompose()
	{
		InvokeRepeating("ComposeTick", 1f, 1f);
	}

	void ComposeTick()
	{
		Color curBlood = bloodRenderer.material.GetColor("_TintColor");

		// Each tick lowers alpha by 0.01, so an alpha of 0.5 reaches zero after about 50 ticks,
		// roughly 50 seconds.
		if (curBlood.a <= 0f)
			RemoveBlood();
			
		bloodRenderer.material.SetColor("_TintColor", new Color(curBlood.r, curBlood.g, curBlood.b, curBlood.a - 0.01f));
	}

	public void RemoveBlood()
	{
		CancelInvoke("ComposeTick");

		if (PoolManager.Pools["Objects"].IsSpawned(CachedTransform))
			PoolManager.Pools["Objects"].Despawn(CachedTransform, string.Empty, true, true);
	}

	void OnSpawned()
	{
		if (!GameManager.bloodSpawns.Contains(this))
			GameManager.bloodSpawns.Add(this);

		bloodRenderer.material.SetColor("_TintColor", originalBloodColor);
	}
}

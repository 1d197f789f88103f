/*
 * Fades a pooled object's tint alpha over time, then despawns it to the Objects pool.
 */
using UnityEngine;



public class Crap : MonoBehaviour {
	
	/* crap is spawned by human beings */
	public	Human 				fromHuman;
	
	private Transform			CachedTransform;
	private Renderer 			crapRenderer;
	
	private Color				originalCrapColor;
	
	/* Caching */
	private void Awake(){
		CachedTransform = transform;
		crapRenderer = GetComponent<Renderer>();
		// Kept so OnSpawned can undo the fade when the pooled object is reused.
		originalCrapColor = crapRenderer.material.GetColor("_TintColor");
	}
	
	
	/* start disintergretion */
	public void Decompose(){
		// Ticks every 10 seconds, each taking 0.01 off alpha, so an alpha of 0.5 fades out after
		// about 50 ticks.
		InvokeRepeating("ComposeTick", 10F, 10F);
	}
	
	
	
	/* Compose - make it disappear */
	private void ComposeTick(){
		Color newColour = crapRenderer.material.GetColor("_TintColor");
		if(newColour.a <= 0.00F){
			CancelInvoke("ComposeTick");
			RemoveCrap();
		}
		crapRenderer.material.SetColor("_TintColor", new Color(newColour.r, newColour.g, newColour.b, newColour.a - 0.01F));
	}
	
	
	
	/* remove crap */
	private void RemoveCrap(){
		PathologicalGames.PoolManager.Pools["Objects"].Despawn(CachedTransform);
	}
	
	
	
	/* spawned event */
	private void OnSpawned(){
		crapRenderer.material.SetColor("_TintColor", originalCrapColor);
	}
}

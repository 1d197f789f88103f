/*
 * When a collider on layer 24 enters this trigger, looks up that instance in the containing cell,
 * spawns foliage on the ground at its saved position and unregisters it.
 */
using PathologicalGames;
using UnityEngine;

public class NatureDestroyer : MonoBehaviour {

	public void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 24)
		{
			ClusterCell2 cell = ClusterManager2.Instance.GetCellContaining(transform.position);
			
			CellObject2 cellObject2 = cell.FindObjectBySpawnInstance(col.transform);

			// Instances the cell does not track come back null and are left alone.
			if (cellObject2 != null)
			{
				PoolManager.Pools["Objects"].Spawn("foliageonground", cellObject2.SpawnPosition, cellObject2.SpawnRotation);
				cellObject2.UnregisterObject();
				cellObject2 = null;
			}
		}
	}
}

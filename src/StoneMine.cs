/*
 * A nature entity made of stone pieces, with a cut and a collider at the same index as each piece.
 * SetAmounts maps fillAmounts one entry per piece and shows or hides each piece depending on
 * whether it still has stone. OnPlaced links the pieces to this mine. GetStone lowers a piece and
 * its fillAmounts entry together and unregisters the mine once every piece is empty. OnDespawned
 * copies the remaining amounts back and makes all pieces visible again.
 */
using UnityEngine;

public class StoneMine : Nature
{
	public StonePiece[] stonePieces;
	public NMeshCut[] cuts;
	public Collider[] colliders;

	float timer = 0f;

	public override void SetAmounts(int[] fAmounts)
	{
		base.SetAmounts(fAmounts);

		// fillAmounts, cuts and colliders need at least as many entries as stonePieces, because
		// all of them are indexed by i.
		for (int i = 0; i < stonePieces.Length; i++)
		{
			stonePieces[i].amountLeft = fillAmounts[i];

			if (fillAmounts[i] <= 0)
			{
				stonePieces[i].IsEmpty = true;
				stonePieces[i].CachedGameObject.SetActive(false);
				cuts[i].gameObject.SetActive(false);
				stonePieces[i].lod.enabled = false;
				colliders[i].gameObject.SetActive(false);
			}
			else
			{
				stonePieces[i].IsEmpty = false;
				stonePieces[i].CachedGameObject.SetActive(true);
				stonePieces[i].lod.enabled = true;
				cuts[i].gameObject.SetActive(true);
				colliders[i].gameObject.SetActive(true);
			}
		}
	}

	public override void OnPlaced()
	{
		base.OnPlaced();
		// EnableCuts skips pieces flagged IsEmpty, so SetAmounts has to run before placement for
		// empty pieces to keep their cuts off.
		EnableCuts();

		for (int i = 0; i < stonePieces.Length; i++)
		{
			stonePieces[i].mine = this;
			stonePieces[i].OnPlaced();
		}
		GetComponent<BoxCollider>().enabled = false;
	}

	void Update()
	{
		// Runs at most once per 10 units of in-game time. For example, after a run at 50 it skips
		// until the time reaches 60.
		if (timer + 10f > GameManager.InGameTimeGone)
			return;

		timer = GameManager.InGameTimeGone;

		for (int i = 0; i < stonePieces.Length; i++)
		{
			// Only each piece's first position is checked. If it is held by a human who now points
			// at a different position, the stale claim is reset.
			if (stonePieces[i].occupiePositions[0].OccupiedWithEntity && ((Human)stonePieces[i].occupiePositions[0].OccupiedByEntity).occupiePosition != stonePieces[i].occupiePositions[0])
			{
				stonePieces[i].occupiePositions[0].Reset();
			}
		}
	}

	public int AmountLeft()
	{
		int amount = 0;
		for (int i = 0; i < stonePieces.Length; i++)
		{
			amount += stonePieces[i].amountLeft;
		}

		return amount;
	}

	private void EnableCuts()
	{
		for (int i = 0; i < cuts.Length; i++)
		{
			if (!stonePieces[i].IsEmpty)
			{
				cuts[i].enabled = true;
				cuts[i].gameObject.SetActive(true);
				cuts[i].On();
			}
		}
	}

	protected override void OnDespawned()
	{
		base.OnDespawned();

		if (cellObject2 != null)
		{
			for (int i = 0; i < stonePieces.Length; i++)
			{
				// Amounts are written back only when the mine is tied to a saved cell object.
				fillAmounts[i] = stonePieces[i].amountLeft;
			}
		}

		// Every piece, LOD and collider is switched back on, and every cut switched off, whatever
		// amounts were left.
		for (int i = 0; i < stonePieces.Length; i++)
		{
			stonePieces[i].lod.enabled = true;
			stonePieces[i].CachedGameObject.SetActive(true);
			colliders[i].gameObject.SetActive(true);
			
		}
		for (int i = 0; i < cuts.Length; i++)
		{
			cuts[i].Off();
			cuts[i].enabled = false;
			cuts[i].gameObject.SetActive(false);
		}

	}

	public OccupiePosition GetOccupiePosition(Human requestHuman)
	{
		OccupiePosition result = null;
		float resultDistance = -1f;


		for (int i = 0; i < stonePieces.Length; i++)
		{
			if (stonePieces[i].IsEmpty)
				continue;

			for (int a = 0; a < stonePieces[i].occupiePositions.Length; a++)
			{
				if (!stonePieces[i].occupiePositions[a].OccupiedWithEntity)
				{
					float distance = Vector3.Distance(stonePieces[i].occupiePositions[a].PositionTransform.position, requestHuman.CachedTransform.position);

					// The distance test comes before the blocking test, so a blocked nearer
					// position is skipped without ending the search.
					if (result == null || distance < resultDistance)
					{
						// Any collider in the 65536 layer mask within 0.5 units of the position
						// makes it count as taken.
						if (Physics.CheckSphere(stonePieces[i].occupiePositions[a].PositionTransform.position, 0.5f, 65536))
						{
							continue;
						}
						result = stonePieces[i].occupiePositions[a];
						resultDistance = distance;
					}
				}
			}
		}

		return result;
	}

	public void GetStone(OccupiePosition op)
	{
		for (int i = 0; i < stonePieces.Length; i++)
		{            
			for (int a = 0; a < stonePieces[i].occupiePositions.Length; a++)
			{
				if (op == stonePieces[i].occupiePositions[a])
				{
					// Decrease amount
					int index = System.Array.IndexOf(stonePieces, stonePieces[i]);
					stonePieces[index].amountLeft--;
					fillAmounts[index]--;

					// Only an exact count of zero empties the piece; its game object, LOD,
					// collider and cut then switch off together.
					if (stonePieces[index].amountLeft == 0)
					{
						// Destroy stone
						stonePieces[index].IsEmpty = true;
						stonePieces[index].CachedGameObject.SetActive(false);
						stonePieces[index].lod.enabled = false;
						colliders[index].gameObject.SetActive(false);
						cuts[index].enabled = false;
						cuts[index].Off();
						// The break leaves only the inner loop; the outer loop keeps scanning the
						// remaining pieces.
						break;
					}
				}
			}
		}

		bool allStonesDestoyed = true;

		for (int i = 0; i < stonePieces.Length; i++)
		{
			if (!stonePieces[i].IsEmpty)
            {
				allStonesDestoyed = false;
            }
		}

		// Once no piece has stone left, the whole mine unregisters.
		if (allStonesDestoyed)
		{
			Unregister();
		}
	}
}

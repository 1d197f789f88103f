/*
 * A nature entity holding several ore mines whose state is packed into fillAmounts as pairs of
 * mine type and amount. SetAmounts unpacks each pair into the mine at the same position, and
 * TakeOreFromMine keeps the packed amounts in step as ore is taken. OnDespawned writes each mine's
 * remaining amount back into the cell's saved pairs. The mines array must have one entry per pair.
 */
using UnityEngine;

public class Mountain : Nature
{
	public MountainMine[] mines;

	private void Awake()
	{
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders)
		{
			// Only colliders still on the default layer are moved to layer 31 and tagged; any
			// other layer is left as it is.
			if (c.gameObject.layer == 0)
			{
				c.gameObject.layer = 31;
				c.gameObject.tag = "Mountain";
			}
		}
	}

	public override void SetAmounts(int[] fAmounts)
	{
		base.SetAmounts(fAmounts);

		int n = 0;
		for (int i = 0; i < fAmounts.Length; i += 2)
		{
			mines[n].Set((MineType)fAmounts[i], fAmounts[i + 1]);

			n++;
		}
	}

	public void TakeOreFromMine(MountainMine mine, int amount)
	{
		int idx = System.Array.IndexOf(mines, mine);
		// For the mine at index 2, the amount sits at 2*2+1 = 5, right after its type at 4.
		int a = idx * 2 + 1;
		fillAmounts[a] -= amount;
	}

	public override void OnPlaced()
	{
		base.OnPlaced();
		EnableCuts();

		for (int i = 0; i < mines.Length; i++)
		{
			mines[i].mountain = this;
			mines[i].OnPlaced();
		}
	}

	private void EnableCuts()
	{
		NMeshCut[] cuts = GetComponentsInChildren<NMeshCut>();
		for (int i = 0; i < cuts.Length; i++)
		{
			cuts[i].enabled = true;
			cuts[i].gameObject.SetActive(true);
			cuts[i].On();
		}
	}

	protected override void OnDespawned()
	{
		if (cellObject2 != null)
		{
			int n = 0;
			for (int i = 0; i < cellObject2.fillAmounts.Length; i += 2)
			{
				cellObject2.fillAmounts[i + 1] = mines[n].amountLeft;
				n++;
			}
		}
		base.OnDespawned();
	}
}

/*
 * A single ore deposit inside a Mountain that holds its type and remaining amount. When placed
 * with a type other than None, it spawns a pooled icon above itself and links the icon's tooltip
 * back to itself. Despawning returns that icon to the pool. TakeOre lowers its own count and
 * passes the same amount on to the mountain's packed totals, so the mountain link set by
 * Mountain.OnPlaced must exist first.
 */
using I2.Loc;
using UnityEngine;

public class MountainMine : Nature
{
	public Mountain mountain;
	public MineType type;
	public int amountLeft;

	private Transform loreIconTransform;
	public float iconHeight = 13f;

	public override void OnPlaced()
	{
		AddToEntitieList();

		if (type != MineType.None)
		{
			// The pooled prefab name is the type name with "Spawn" appended.
			loreIconTransform = PathologicalGames.PoolManager.Pools["Objects"].Spawn(type.ToString() + "Spawn");
			Vector3 loreIconPosition = this.CachedTransform.position;
			// Only the height is replaced, so the icon floats at iconHeight directly over the
			// mine.
			loreIconPosition.y = iconHeight;
			loreIconTransform.position = loreIconPosition;
			MineIconTooltip mineTooltip = loreIconTransform.GetComponent<MineIconTooltip>();
			mineTooltip.mine = this;
		}
	}

	public void Set(MineType mType, int amount)
	{
		type = mType;
		amountLeft = amount;
	}

	public void TakeOre(int amount)
	{
		amountLeft -= amount;

		mountain.TakeOreFromMine(this, amount);
	}

	public void ShowIcon(bool show)
	{
		if (loreIconTransform != null)
		{
			loreIconTransform.gameObject.SetActive(show);
		}
	}

	protected override void OnDespawned()
	{
		base.OnDespawned();

		if (loreIconTransform != null)
		{
			PathologicalGames.PoolManager.Pools["Objects"].Despawn(loreIconTransform);
			loreIconTransform = null;
		}
	}

	public void OnTooltip(bool show)
	{
		if (show)
		{
			// Coal and Stone each have their own remaining-amount text, and every other type uses
			// the generic ore text, with amountLeft filled into the format.
			GameTooltip.Show(this.gameObject, ScriptLocalization.Get("mine/" + type.ToString().ToLower()), string.Format(type == MineType.Coal ? ScriptLocalization.Get("mine/coal_left") : (type == MineType.Stone ? ScriptLocalization.Get("mine/stone_left") : ScriptLocalization.Get("mine/ore_left")), amountLeft));
		}
		else
		{
			GameTooltip.Hide();
		}
	}

	protected virtual void OnTooltipUpdate()
	{
		GameTooltip.Show(this.gameObject, ScriptLocalization.Get("mine/" + type.ToString().ToLower()), string.Format(type == MineType.Coal ? ScriptLocalization.Get("mine/coal_left") : (type == MineType.Stone ? ScriptLocalization.Get("mine/stone_left") : ScriptLocalization.Get("mine/ore_left")), amountLeft));
	}

}

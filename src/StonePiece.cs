/*
 * A minable stone piece owned by a StoneMine, with occupy positions where humans stand to mine. It
 * can report or pick a free position, skipping any blocked by a collider in the 65536 layer mask
 * within 0.5 units. Its tooltip shows the whole mine's remaining stone rather than this piece's
 * own amount.
 */
using I2.Loc;
using UnityEngine;

public class StonePiece : Nature
{
	public StoneMine mine;

	public BakerLOD lod;
	public bool IsEmpty;
	public int amountLeft;

	public override void OnPlaced()
	{
		// This adds the piece to the entity list only; unlike Nature.OnPlaced, it does not join
		// the world's nature collection.
		AddToEntitieList();
	}

	#region FOR DEBUGGING

	public virtual void OnDrawGizmos()
	{
		for (int n = 0; n < occupiePositions.Length; n++)
		{
			if (occupiePositions[n].PositionTransform == null)
				continue;

			Gizmos.color = Color.green;
			// Draws each position's facing direction in green and its 0.5-unit blocking sphere in
			// red, matching the radius used by the checks below.
			Gizmos.DrawLine(occupiePositions[n].PositionTransform.position, occupiePositions[n].PositionTransform.position + occupiePositions[n].PositionTransform.forward * 1.1611665f);

			Gizmos.color = Color.red;
			Gizmos.DrawSphere(occupiePositions[n].PositionTransform.position, 0.5f);
		}
	}

	#endregion

	public bool HasFreePosition()
	{
		for (int i = 0; i < occupiePositions.Length; i++)
		{
			if (!occupiePositions[i].Occupied)
			{
				// Blocked positions are skipped, and the first position that is unoccupied and
				// unblocked returns true.
				if(Physics.CheckSphere(occupiePositions[i].PositionTransform.position, 0.5f, 65536))
				{
					continue;
				}
				return true;
			}
		}

		return false;
	}

	public OccupiePosition GetOccupiePosition(Human requestHuman)
	{
		OccupiePosition result = null;
		float resultDistance = -1f;
		for (int i = 0; i < occupiePositions.Length; i++)
		{
			if (!occupiePositions[i].OccupiedWithEntity)
			{

				float distance = Vector3.Distance(occupiePositions[i].PositionTransform.position, requestHuman.CachedTransform.position);

				// The nearest free, unblocked position wins; if none exists, the result stays
				// null.
				if (result == null || distance < resultDistance)
				{
					if (Physics.CheckSphere(occupiePositions[i].PositionTransform.position, 0.5f, 65536))
					{
						continue;
					}
					result = occupiePositions[i];
					resultDistance = distance;
				}
			}
		}

		return result;
	}

	public override void OnTooltip(bool show)
	{
		if (show)
		{
			// While hovering with the pick-stone action, the action text is formatted with the
			// mine's total amount; otherwise the mine's type name and amount are shown.
			if (InputController.HoverAction == PlayerAction.PickStone)
				GameTooltip.Show(this.gameObject, string.Format(ScriptLocalization.Get("playeraction/" + InputController.HoverAction.ToString().ToLower()), mine.AmountLeft()), string.Empty);
			else
				GameTooltip.Show(this.gameObject, mine.NatureType.TranslatedName + " (" + ScriptLocalization.Get("menu/amount") + ": " + mine.AmountLeft() + ")", string.Empty);
		}
		else
		{
			GameTooltip.Hide();
		}
	}
}

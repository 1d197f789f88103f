/*
 * Keeps one pooled DiplomacyCard per party in GameParties each time the window opens. Cards whose
 * party no longer exists are despawned, existing cards are refreshed, and parties without a card
 * get a new one. While the window is open, Update rounds the grid position and refreshes every
 * card's mood each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class DiplomacyUI : MonoBehaviour
{
	public UIGrid grid;
	public UIScrollBar scrollBar;
	public List<DiplomacyCard> cards = new List<DiplomacyCard>();
	
	void OnEnable ()
	{
		SetAllCards();
	}

	void Update ()
	{
		GameUtils.VectorUtils.Round ( grid.transform );
		for ( int i = 0 ; i < cards.Count ; i++ )
		{
			cards[i].UpdateParty();
		}
	}

	public void SetAllCards ()
	{
		// Clear parties that havent exist
		List<DiplomacyCard> toRemove = new List<DiplomacyCard> ( cards );
		// Walks a copy because RemoveCard removes from cards.
		for ( int i = 0 ; i < toRemove.Count ; i++ )
		{
			if ( GameParties.PartyExists ( toRemove[i].party ) == false )
			{
				RemoveCard ( toRemove [i] );
			}
		}
		// Add new parties
		for ( int i = 0 ; i < GameParties.Parties.Count ; i++ )
		{
			DiplomacyCard card = PartyCardExists ( GameParties.Parties[i] );
			if ( card == null )
			{
				AddCard ( GameParties.Parties[i] );
			}
			else
			{
				card.UpdateTradingList();
				card.UpdateParty();
			}
		}
		grid.repositionNow = true;
	}

	DiplomacyCard PartyCardExists ( GameParty p )
	{
		for ( int i = 0 ; i < cards.Count ; i++ )
		{
			// Cards are matched to parties by id, not by reference.
			if ( cards[i].party.id == p.id )
			{
				return cards[i];
			}
		}
		return null;
	}
	
	void AddCard ( GameParty p )
	{
		Transform trans = PoolManager.Pools["Gui"].Spawn ( "Diplo_slot" , Vector3.zero , Quaternion.identity , grid.transform );
		DiplomacyCard item = trans.GetComponent<DiplomacyCard>();
		item.SetParty ( p );
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		cards.Add ( item );
	}

	void RemoveCard ( DiplomacyCard card )
	{
		PoolManager.Pools[ "Gui" ].Despawn ( card.transform );
		cards.Remove ( card );
	}
}

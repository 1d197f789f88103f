/*
 * Card for one party in the diplomacy window, showing its name, leader portrait and mood bar.
 * Non-gang parties also get a grid of pooled items showing their warehouse stock. Tribute takes
 * 1000 money, raises mood by 0.1 times the party's tributeMultiplier, and shows a random reply
 * that UpdateParty hides five seconds later. UpdateTradingList despawns the old items before
 * spawning new ones, so repeated calls do not stack them.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using I2.Loc;

public class DiplomacyCard : MonoBehaviour
{
	public GameParty party;
	public UILabel partyNameLabel;
	public ProfileGenerator picGenerator;
	public UIScrollBar moodScrollbar;
	public UILabel messageLabel;
	public GUILocTooltip moneyTooltip;
	public UIGrid tradeGrid;
	public GameObject tradeGO;
	float tributeTextTimer;
	protected List<NeedResourceMiniItem> tradeItemList = new List<NeedResourceMiniItem>();
	
	public void SetParty ( GameParty p )
	{
		party = p;
		partyNameLabel.text = party.partyName;
		picGenerator.SetHuman ( party.Leader );
		moodScrollbar.value = party.Mood;
		moneyTooltip.topic = string.Format ( ScriptLocalization.Get ( "menu/diplomacy/pay_tribute" ) , 1000 );
		messageLabel.gameObject.SetActive ( false );
		if ( party.type == GamePartyType.Gang )
		{
			tradeGO.SetActive ( false );
	
		}
		else
		{
			tradeGO.SetActive ( true );
		}
		UpdateTradingList();
	}
	
	public void UpdateParty ()
	{
		moodScrollbar.value = party.Mood;
		// Hide the tribute message if 5 sec has passed
		if ( tributeTextTimer + 5f <= Time.time )
		{
			messageLabel.gameObject.SetActive ( false );
		}
	}

	public void UpdateTradingList ()
	{
		ClearTradingList();
		ShowTradingList();
	}
	
	public void Tribute ()
	{
		GameManager.Money -= 1000;
		// With a tributeMultiplier of 2, one tribute adds 0.2 to Mood.
		party.Mood += ( 0.1f * party.tributeMultiplier );
		// Random.Range on ints excludes the upper bound, so the key ends in 1 to 6.
		messageLabel.text = "\"" + ScriptLocalization.Get ( "diplomacy/tribute_msg/" + Random.Range ( 1 , 7 ) ) + "\"";
		messageLabel.gameObject.SetActive ( true );
		tributeTextTimer = Time.time;
	}
	
	public void GoTo ()
	{
		CameraController.GoTo ( party.mainEntity.CachedTransform.position );
		GUIWindows.Instance.ToggleDiplomacy ( true );
	}

	void ShowTradingList ()
	{
		// ClearTradingList has already run, so a party that can't trade or has no warehouse ends
		// with an empty grid.
		if ( party.CanTrade == false )
		{
			return;
		}
		Warehouse wh = party.Warehouse;
		if ( wh == null )
		{
			return;
		}
		for ( int i = 0 ; i < wh.storage.Count ; i++ )
		{
			Transform sTrans = PoolManager.Pools[ "Gui" ].Spawn( "NeedResource_big" , tradeGrid.transform );
			sTrans.localScale = Vector3.one;
			sTrans.localPosition = Vector3.zero;
			NeedResourceMiniItem item = sTrans.GetComponent<NeedResourceMiniItem>();
			item.SetResource ( wh.storage[i].ResourceType.entityType , wh.storage[i].Amount );
			tradeItemList.Add ( item );
		}
		// The grid lays out the new items on its next update rather than immediately.
		tradeGrid.repositionNow = true;
	}

	void ClearTradingList ()
	{
		// Clear resources
		for ( int i = 0 ; i < tradeItemList.Count ; i++ )
		{
			PoolManager.Pools[ "Gui" ].Despawn ( tradeItemList[i].transform );
		}
		tradeItemList.Clear();
	}
	
	protected void OnDespawn ()
	{
		ClearTradingList();
	}
}

/*
 * Drives the contracts window for the city in the static CityId, keeping two pooled row lists in
 * step with GameContracts: unaccepted contracts appear as ContractSlot offers and accepted ones as
 * OrderSlot orders. Enabling the window spawns rows and disabling it despawns them all. While the
 * window is open, Update refreshes rows every 50 seconds and adds new contracts every 30.
 * Accepting moves a contract from offers to orders by despawning its row and letting AddContracts
 * respawn it. Delivering in steps of 10 or 100 pays out and removes the contract once it is fully
 * delivered.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class ContractsUI : MonoBehaviour
{
	public UIScrollView contractScrollView;
	public UIGrid contractGrid;
	public UIScrollView orderScrollView;
	public UIGrid orderGrid;
	public List<ContractSlot> contractSlots = new List<ContractSlot>();
	public List<OrderSlot> orderSlots = new List<OrderSlot>();
	List<ContractSlot> contractSlotsToRemove = new List<ContractSlot>();
	List<OrderSlot> orderSlotsToRemove = new List<OrderSlot>();
	float timer;
	float timer2;
	public static int CityId;
	public static ContractsUI Instance;

	public void Awake ()
	{
		// The static RefreshContracts and Reset reach the window only through this reference, so
		// they do nothing before Awake has run.
		Instance = this;
		// Whenever a drag ends or scrolling stops, rows are laid out again and their positions
		// rounded.
		contractScrollView.verticalScrollBar.onDragFinished += MakeContractsPixelPerfect;
		contractScrollView.onStoppedMoving += MakeContractsPixelPerfect;
		orderScrollView.verticalScrollBar.onDragFinished += MakeOrdersPixelPerfect;
		orderScrollView.onStoppedMoving += MakeOrdersPixelPerfect;
	}

	public static void RefreshContracts ()
	{
		if ( Instance == null )
		{
			return;
		}
		// Skips a hidden window, since OnEnable rebuilds the rows when it opens.
		if ( Instance.gameObject.activeSelf == false )
		{
			return;
		}
		Instance.UpdateContracts();
	}

	void OnEnable ()
	{
		AddContracts();
	}
	void OnDisable ()
	{
		RemoveContracts ();
		RemoveOrders();
	}
	
	void Update ()
	{
		// With timer2 at 120, the next refresh runs once Time.time passes 170; the add check below
		// uses a 30-second gap in the same way.
		if ( timer2 + 50f < Time.time )
		{
			timer2 = Time.time;
			UpdateContracts();
			UpdateOrders();
		}
		if ( timer + 30f < Time.time )
		{
			timer = Time.time;
			AddContracts();
		}
	}

	public static void Reset ()
	{
		if ( Instance == null )
		{
			return;
		}
		Instance.RemoveContracts();
		Instance.RemoveOrders();
	}

	public void AcceptContract ( ContractSlot slot )
	{
		if ( slot.forContract == null )
		{
			RemoveContractSlot ( slot );
			return;
		}
		slot.forContract.Accept();
		RemoveContractSlot ( slot );
		// The accepted contract no longer matches the offer branch there, so AddContracts spawns
		// an order row for it.
		AddContracts();
	}

	public void Deliver10 ( OrderSlot slot )
	{
		if ( slot.forContract == null )
		{
			RemoveOrderSlot ( slot );
			return;
		}
		// After time runs out the button does nothing; the row stays until UpdateOrders finds the
		// contract no longer in GameContracts.
		if ( slot.forContract.IsOutOfTime() )
		{
			return;
		}
		// Deliver may take less than 10 if the city holds less or less is owed. Payment happens
		// only when the total reaches amount: for amount 25, clicks deliver 10, 10, 5, and the
		// third one pays.
		slot.forContract.Deliver ( 10 );
		if ( slot.forContract.IsDone() )
		{
			GameManager.Money += slot.forContract.payment;
			GameContracts.RemoveContract ( slot.forContract );
			RemoveOrderSlot ( slot );
			MasterAudio.PlaySound ( "chingching" );
		}
		else
		{
			slot.UpdateContract();
		}
	}

	/// <summary>
	/// Same flow as Deliver10 with a step of 100.
	/// </summary>
	public void Deliver100 ( OrderSlot slot )
	{
		if ( slot.forContract == null )
		{
			RemoveOrderSlot ( slot );
			return;
		}
		if ( slot.forContract.IsOutOfTime() )
		{
			return;
		}
		slot.forContract.Deliver ( 100 );
		if ( slot.forContract.IsDone() )
		{
			GameManager.Money += slot.forContract.payment;
			GameContracts.RemoveContract ( slot.forContract );
			RemoveOrderSlot ( slot );
			MasterAudio.PlaySound ( "chingching" );
		}
		else
		{
			slot.UpdateContract();
		}
	}

	void AddContracts ()
	{
		// Add contracts
		for ( int i = 0 ; i < GameContracts.Instance.contractList.Count ; i++ )
		{
			// IsInContractList and IsInOrderList compare by reference against spawned rows, so
			// repeated calls add only contracts not yet shown.
			if ( GameContracts.Instance.contractList[i].accepted == false && GameContracts.Instance.contractList[i].forCityId == CityId && IsInContractList ( GameContracts.Instance.contractList[i] ) == false )
			{
				// Spawn a new contract slot
				Transform sTrans = PoolManager.Pools[ "Gui" ].Spawn( "Contract_slot" , contractGrid.transform );
				// Scale and position are reset after spawning so the grid lays each row out from
				// the origin at unit scale.
				sTrans.localScale = Vector3.one;
				sTrans.localPosition = Vector3.zero;
				ContractSlot slot = sTrans.GetComponent<ContractSlot>();
				slot.SetContract ( GameContracts.Instance.contractList[i] );
				contractSlots.Add ( slot );
			}
			else if ( GameContracts.Instance.contractList[i].accepted == true && GameContracts.Instance.contractList[i].forCityId == CityId && IsInOrderList ( GameContracts.Instance.contractList[i] ) == false )
			{
				Transform sTrans = PoolManager.Pools[ "Gui" ].Spawn( "Order_slot" , orderGrid.transform );
				sTrans.localScale = Vector3.one;
				sTrans.localPosition = Vector3.zero;
				OrderSlot slot = sTrans.GetComponent<OrderSlot>();
				slot.SetContract ( GameContracts.Instance.contractList[i] );
				orderSlots.Add ( slot );
			}
		}
		MakeContractsPixelPerfect();
		MakeOrdersPixelPerfect();
	}
	
	void UpdateContracts ()
	{
		// Rows to drop are collected first and removed after the loop, because RemoveContractSlot
		// edits contractSlots while it is being walked.
		contractSlotsToRemove.Clear();
		for ( int i = 0 ; i < contractSlots.Count ; i++ )
		{
			if ( contractSlots[i].forContract == null || GameContracts.ContractExist ( contractSlots[i].forContract ) == false )
			{
				contractSlotsToRemove.Add ( contractSlots[i] );
			}
			else
			{
				contractSlots[i].UpdateContract();
			}
		}
		for ( int i = 0 ; i < contractSlotsToRemove.Count ; i++ )
		{
			RemoveContractSlot ( contractSlotsToRemove [i] );
		}
	}

	void UpdateOrders ()
	{
		orderSlotsToRemove.Clear ();
		for ( int i = 0 ; i < orderSlots.Count ; i++ )
		{
			if ( orderSlots[i].forContract == null || GameContracts.ContractExist ( orderSlots[i].forContract ) == false )
			{
				orderSlotsToRemove.Add ( orderSlots[i] );
			}
			else
			{
				orderSlots[i].UpdateContract();
			}
		}
		for ( int i = 0 ; i < orderSlotsToRemove.Count ; i++ )
		{
			RemoveOrderSlot ( orderSlotsToRemove[i] );
		}
	}

	void RemoveContractSlot ( ContractSlot slot )
	{
		PoolManager.Pools[ "Gui" ].Despawn ( slot.transform );
		contractSlots.Remove ( slot );
	}

	void RemoveOrderSlot ( OrderSlot slot )
	{
		PoolManager.Pools[ "Gui" ].Despawn ( slot.transform );
		orderSlots.Remove ( slot );
	}

	void RemoveContracts ()
	{
		// Iterates a copy for the same reason, since each removal shrinks contractSlots.
		contractSlotsToRemove = new List<ContractSlot> ( contractSlots );
		for ( int i = 0 ; i < contractSlotsToRemove.Count ; i++ )
		{
			RemoveContractSlot ( contractSlotsToRemove [i] );
		}
	}

	void RemoveOrders ()
	{
		orderSlotsToRemove = new List<OrderSlot> ( orderSlots );
		for ( int i = 0 ; i < orderSlotsToRemove.Count ; i++ )
		{
			RemoveOrderSlot ( orderSlotsToRemove[i] );
		}
	}

	void MakeContractsPixelPerfect ()
	{
		contractGrid.Reposition();
		for ( int i = 0 ; i < contractSlots.Count ; i++ )
		{
			// Positions are passed to GameUtils.VectorUtils.Round only after Reposition has placed
			// the rows.
			GameUtils.VectorUtils.Round ( contractSlots[i].transform );
		}
		GameUtils.VectorUtils.Round ( contractScrollView.transform );
		GameUtils.VectorUtils.Round ( contractGrid.transform );
		// Mouse-wheel scrolling is on only with more than 4 rows; with 4 or fewer the factor is 0.
		if ( contractSlots.Count > 4 )
		{
			contractScrollView.scrollWheelFactor = 1;
		}
		else
		{
			contractScrollView.scrollWheelFactor = 0;
		}
		contractScrollView.UpdateScrollbars();
	}

	void MakeOrdersPixelPerfect ()
	{
		orderGrid.Reposition();
		for ( int i = 0 ; i < orderSlots.Count ; i++ )
		{
			GameUtils.VectorUtils.Round ( orderSlots[i].transform );
		}
		GameUtils.VectorUtils.Round ( orderScrollView.transform );
		GameUtils.VectorUtils.Round ( orderGrid.transform );
		if ( orderSlots.Count > 4 )
		{
			orderScrollView.scrollWheelFactor = 1;
		}
		else
		{
			orderScrollView.scrollWheelFactor = 0;
		}
		orderScrollView.UpdateScrollbars();
	}

	bool IsInContractList ( Contract c )
	{
		for ( int i = 0 ; i < contractSlots.Count ; i++ )
		{
			if ( c == contractSlots[i].forContract )
			{
				return true;
			}
		}
		return false;
	}

	bool IsInOrderList ( Contract c )
	{
		for ( int i = 0 ; i < orderSlots.Count ; i++ )
		{
			if ( c == orderSlots[i].forContract )
			{
				return true;
			}
		}
		return false;
	}
}

/*
 * Holds one delivery contract for a city: which good and how much, what it pays or costs, and its
 * timing in game hours. The offer window counts from createdAtHour and the completion window from
 * acceptedAtHour, both measured against GameWeather's HoursInGame. Because of this, Accept must
 * run before GetTimeLeft and IsOutOfTime give meaningful values. Deliver pulls goods out of the
 * target city and adds only what was actually taken to amountDelivered, and IsDone compares that
 * total with amount.
 */
using UnityEngine;
public enum ContractType { Item , Horse , Pig , Sheep , Cattle }
[System.Serializable]
public class Contract
{
	public ContractType type;
	public ContractComplexity complexity;
	public int forCityId;
	public int companyIdx;
	public ResourceType resType;
	public int amount;
	public int amountDelivered;
	public int payment;
	public int penalty;
	public int hoursToComplete;
	public int hoursOfferEnds;
	public int createdAtHour;
	public int acceptedAtHour;
	public bool accepted;
	Hall tmpHall;
	
	public Contract ( ContractType cType , ContractComplexity cComplexity , int city )
	{
		type = cType;
		complexity = cComplexity;
		forCityId = city;
	}

	/// <summary>
	/// Looks the hall up by forCityId and caches it, but returns null whenever it is missing,
	/// destroyed or despawned, so callers must null-check.
	/// </summary>
	public Hall City
	{
		get
		{
			if ( tmpHall == null )
			{
				tmpHall = GameBuildings.GetHallById ( forCityId );
			}
			if ( tmpHall == null || tmpHall.IsDestroyed || tmpHall.IsDespawned )
			{
				return null;
			}
			return tmpHall;
		}
	}

	public bool CanAccept ()
	{
		// The offer can still be accepted at zero hours left; it closes only once the count goes
		// negative.
		if ( GetOfferEndsTime() < 0 )
		{
			return false;
		}
		return true;
	}

	public void Accept ()
	{
		accepted = true;
		acceptedAtHour = GameWeather.Instance.HoursInGame;
	}

	// Gets delivered from the city and add to amdountDelivered
	public void Deliver ( int a )
	{
		if ( City == null )
		{
			return;
		}
		// Caps the request at what is still owed: with amount 50 and 45 delivered, a call with 10
		// asks the city for only 5.
		if ( a > amount - amountDelivered )
		{
			a = amount - amountDelivered;
		}
		if ( type == ContractType.Item )
		{
			int c = (int)City.TakeAmountFromCity ( a , 0f , resType );
			amountDelivered += c;
		}
		else if ( type == ContractType.Horse )
		{
			int h = City.TakeHorseFromCityStables ( a );
			amountDelivered += h;
		}
		else if ( type == ContractType.Pig )
		{
			int g = City.TakePigsFromCity ( a );
			amountDelivered += g;
		}
		else if ( type == ContractType.Sheep )
		{
			int s = City.TakeSheepFromCity ( a );
			amountDelivered += s;
		}
		else if ( type == ContractType.Cattle )
		{
			int c = City.TakeCattleFromCity ( a );
			amountDelivered += c;
		}
	}

	public int GetOfferEndsTime ()
	{
		// Hours left on the offer, e.g. hoursOfferEnds 24, created at hour 100 and now hour 110
		// gives 14.
		return ( hoursOfferEnds - ( GameWeather.Instance.HoursInGame - createdAtHour ) );
	}
	
	public int GetContractTime ()
	{
		return ( hoursToComplete );
	}

	// Gets time left if the contract is accepted by player
	public int GetTimeLeft ()
	{
		// Counts from acceptedAtHour, which only Accept sets; before that it holds the int default
		// of 0.
		return ( hoursToComplete - ( GameWeather.Instance.HoursInGame - acceptedAtHour ) );
	}

	public bool IsOutOfTime ()
	{
		if ( GetTimeLeft() < 0 )
		{
			return true;
		}
		return false;
	}

	public bool IsDone ()
	{
		if ( amountDelivered >= amount )
		{
			return true;
		}
		return false;
	}
}

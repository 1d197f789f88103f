/*
 * Fills one pooled UI row from a Contract: company name, payment and penalty, amount, completion
 * time, remaining offer time, and an icon and tooltip chosen by contract type. UpdateContract
 * refreshes only the two time labels and the object name. AcceptContract hands the slot to
 * ContractsUI.Instance, which accepts the contract and despawns this row.
 */
using UnityEngine;
using I2.Loc;
using PathologicalGames;

public class ContractSlot : MonoBehaviour
{
	public UILabel companyNameLabel;
	public UILabel penaltyLabel;
	public UILabel paymentLabel;
	public UILabel goodAmountLabel;
	public UISprite goodIcon;
	public GUILocTooltip goodTooltip;
	public UILabel timeLabel;
	public UILabel offerEndsLabel;
	public Contract forContract;
	const string horseIconName = "icon_horse";
	const string pigIconName = "res_icon_pig";
	const string sheepIconName = "res_icon_sheep";
	const string cattleIconName = "res_icon_cattle";
	
	public void SetContract ( Contract contract )
	{
		forContract = contract;
		companyNameLabel.text = GameContracts.GetCompanyName ( contract.companyIdx );
		penaltyLabel.text = "$" + contract.penalty.ToString();
		paymentLabel.text = "$" + contract.payment.ToString();
		goodAmountLabel.text = contract.amount.ToString();
		timeLabel.text = GetFormatedTimeString ( contract.hoursToComplete );
		offerEndsLabel.text = GetFormatedTimeString ( contract.GetOfferEndsTime() );
		
		// Item contracts take their icon and name from the resource type; each animal type uses a
		// fixed sprite name and localization key.
		if ( contract.type == ContractType.Item )
		{
			goodIcon.spriteName = contract.resType.SpriteIcon;
			goodTooltip.topic = contract.resType.TranslatedName;
		}
		else if ( contract.type == ContractType.Horse )
		{
			goodIcon.spriteName = horseIconName; 
			goodTooltip.topic = LocalizationManager.GetTranslation ( "animal/horse" );
		}
		else if ( contract.type == ContractType.Pig )
		{
			goodIcon.spriteName = pigIconName; 
			goodTooltip.topic = LocalizationManager.GetTranslation ( "animal/pig" );
		}
		else if ( contract.type == ContractType.Sheep )
		{
			goodIcon.spriteName = sheepIconName;
			goodTooltip.topic = LocalizationManager.GetTranslation ( "animal/sheep" );
		}
		else if ( contract.type == ContractType.Cattle )
		{
			goodIcon.spriteName = cattleIconName;
			goodTooltip.topic = LocalizationManager.GetTranslation ( "animal/cattle" );
		}
		// The slot is named by its offer time zero-padded to 10 digits, e.g. 5 becomes
		// "0000000005", so that names sort by time left.
		name = forContract.GetOfferEndsTime().ToString ( "D10" );
	}

	public void UpdateContract ()
	{
		// Shows the fixed hoursToComplete, so between calls only the offer label and the sort name
		// change.
		timeLabel.text = GetFormatedTimeString ( forContract.hoursToComplete );
		offerEndsLabel.text = GetFormatedTimeString ( forContract.GetOfferEndsTime() );
		// Renamed together with the label so the row keeps the same time-based name that
		// SetContract gives it.
		name = forContract.GetOfferEndsTime().ToString ( "D10" );
	}

	public void AcceptContract ()
	{
		ContractsUI.Instance.AcceptContract ( this );
	}

	/// <summary>
	/// Zero or fewer hours gives the "soon" text, 24 or more gives whole days by integer division
	/// (50 hours becomes 2), and anything else gives the hour count.
	/// </summary>
	string GetFormatedTimeString ( int hours )
	{
		if ( hours <= 0 )
		{
			return LocalizationManager.GetTranslation ( "menu/contracts/soon" );
		}
		else if ( hours >= 24 )
		{
			return string.Format ( LocalizationManager.GetTranslation ( "menu/contracts/time_days" ) , ( hours / 24 ).ToString() );
		}
		else
		{
			return string.Format ( LocalizationManager.GetTranslation ( "menu/contracts/time_hours" ) , hours.ToString() );
		}
	}
}

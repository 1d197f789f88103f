/*
 * Grid row for one delivery contract. SetContract fills in the company, money, amounts, time left,
 * and the good's icon and tooltip by contract type. UpdateContract later refreshes only the time
 * left and the delivered amount. Both rename the object to the zero-padded hours left, so a
 * name-sorted grid lists the soonest contracts first. The deliver buttons hand this slot to
 * ContractsUI.
 */
using UnityEngine;
using I2.Loc;

public class OrderSlot : MonoBehaviour {
    public UILabel companyNameLabel;
    public UILabel penaltyLabel;
    public UILabel paymentLabel;

    public UILabel goodAmountToDeliverLabel;
    public UILabel goodAmountDeliveredLabel;

    public UISprite goodIcon;

    public GUILocTooltip goodTooltip;

    public UILabel timeLeftLabel;

    //linked to this contract
    public Contract forContract;

    //icons
    private const string horseIconName = "icon_horse";
    private const string pigIconName = "res_icon_pig";
    private const string sheepIconName = "res_icon_sheep";
    private const string cattleIconName = "res_icon_cattle";

    //set this contract
    public void SetContract(Contract contract)
    {
        forContract = contract;

        // The company name is looked up by index through GameContracts.
        companyNameLabel.text = GameContracts.GetCompanyName(contract.companyIdx);

        // Money is shown as a dollar sign plus the default number text, with no thousands
        // separators.
        penaltyLabel.text = "$" + contract.penalty.ToString();
        paymentLabel.text = "$" + contract.payment.ToString();

        goodAmountToDeliverLabel.text = contract.amount.ToString();
        goodAmountDeliveredLabel.text = contract.amountDelivered.ToString();

        timeLeftLabel.text = GetFormatedTimeString(contract.GetTimeLeft());

        //set good icon and tooltip
        if (contract.type == ContractType.Item)
        {
            goodIcon.spriteName = contract.resType.SpriteIcon;
            goodTooltip.topic = contract.resType.TranslatedName;
        }
        else if (contract.type == ContractType.Horse)
        {
            goodIcon.spriteName = horseIconName;
            goodTooltip.topic = ScriptLocalization.Get("animal/horse");
        }
        else if (contract.type == ContractType.Pig)
        {
            goodIcon.spriteName = pigIconName;
            goodTooltip.topic = ScriptLocalization.Get("animal/pig");
        }
        else if (contract.type == ContractType.Sheep)
        {
            goodIcon.spriteName = sheepIconName;
            goodTooltip.topic = ScriptLocalization.Get("animal/sheep");
        }
        else if (contract.type == ContractType.Cattle)
        {
            goodIcon.spriteName = cattleIconName;
            goodTooltip.topic = ScriptLocalization.Get("animal/cattle");
        }

        //make sure the grid is rearanged because of the 'closest contract' order
        name = forContract.GetTimeLeft().ToString("D10");
    }

    public void UpdateContract()
    {
        timeLeftLabel.text = GetFormatedTimeString(forContract.GetTimeLeft());
        goodAmountDeliveredLabel.text = forContract.amountDelivered.ToString();
        // Renaming on each refresh keeps the order current as time passes.
        name = forContract.GetTimeLeft().ToString("D10");
    }

    public void Deliver10()
    {
        ContractsUI.Instance.Deliver10(this);
    }

    public void Deliver100()
    {
        ContractsUI.Instance.Deliver100(this);
    }

    private string GetFormatedTimeString(int hours)
    {
        // Zero or negative hours show the localized "soon" text.
        if (hours <= 0)
            return LocalizationManager.GetTranslation("menu/contracts/soon");

        if (hours >= 24)
        {
            //formated into days (24h/day)
            return string.Format(LocalizationManager.GetTranslation("menu/contracts/time_days"), (hours / 24).ToString());
        }
        else
        {
            return string.Format(LocalizationManager.GetTranslation("menu/contracts/time_hours"), hours.ToString());
        }
    }
}
